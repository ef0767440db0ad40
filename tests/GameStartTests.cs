/*
 * Plays the Logo scene's sound and fade, and checks that it leaves for name setting or the title
 * depending on whether a user name is saved. Plays the GameStart story, whose first king's line
 * depends on the difficulty, and checks that a touch starts the battle with a player.
 */
using UnityEngine;
using Xunit;

/// <summary>G1 logo, G2 story: the scenes before the battle, from the start's Logo and GameStart.</summary>
public class GameStartTests
{
    [Theory]
    [InlineData("", "Scene_UserNameSetting")]
    [InlineData("ゆうしゃ", "Scene_Title")]
    public void LogoCallsFadesInAndAtFrame120GoesToNameSettingOrTitle(string userName, string next)
    {
        Dungeon.Load("Logo", "UserName=" + userName);
        Assert.True(bsWindow.FindObject("Sound/LogoCall").GetComponent<AudioSource>().isPlaying);
        SpriteRenderer screen = bsWindow.FindGuiObject("ScreenSprite").GetComponent<SpriteRenderer>();

        // Counting the load's first frame, alpha is 0 at frame 60 and 0.5 at frame 75, and the
        // scene is still Logo at frame 119.
        Assert.True(Player.Frames(59));
        Assert.Equal(0f, screen.color.a, 3);
        Assert.True(Player.Frames(15));
        Assert.Equal(0.5f, screen.color.a, 3);
        Assert.True(Player.Frames(44));
        Assert.Equal("Logo", Engine.LoadedScene);
        Assert.Null(Engine.MissingScene);

        // Frame 120 asks for the next scene, which appears in MissingScene, and Frames returns
        // false.
        Assert.False(Player.Frames(1));
        Assert.Equal(next, Engine.MissingScene);
        Play.NoErrors();
    }

    [Theory]
    [InlineData(1, "「よくぞまいった、でんせつのゆうしゃよ」")]
    [InlineData(2, "「ひさしぶりだな、でんせつのゆうしゃよ」")]
    public void StoryShowsTheKingsLinesForTheDifficultyAndATouchStartsTheBattle(int difficulty, string firstLine)
    {
        Dungeon.Load("GameStart", "difficulty=" + difficulty);
        Assert.True(bsWindow.FindObject("Sound/Bgm").GetComponent<AudioSource>().isPlaying);

        // Seen(40) gathers the lines shown over 40 frames; the first one depends on the
        // difficulty.
        Assert.Contains(firstLine, Dungeon.Seen(40));

        Assert.True(Player.TouchAt(500, 100));
        Assert.Equal("Scene_Battle", Engine.LoadedScene);
        Assert.NotNull(BattlePlayerScript.player);
        Play.NoErrors();
    }
}

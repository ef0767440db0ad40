/*
 * Drives the battle scene to the last boss's defeat and checks the clear: the clear flag, the
 * defeat lines, the GameClear sound, and the touches that lead to Scene_GameClear. On that scene
 * change the turn count is posted to the difficulty's leaderboard and written to PlayerPrefs.
 * UserData and NomalClear are already updated when the last boss falls. The ending tests load
 * Scene_GameClear directly with a name and a difficulty, then check its background and story
 * lines.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>G12: the clear (score, records, the clear scene); G13: the ending lines (GameClearMainScript).</summary>
public class ClearTests
{
    [Fact]
    public void DefeatingTheLastBossSendsTheTurnsAndRecordsTheClear()
    {
        // Difficulty 1 is the one posted as LEADERBOARD_ID_NORMAL and the one that sets
        // NomalClear.
        BattlePlay.Start(1);
        // Emptied so that the later equality sees only this clear's post.
        MyGooglePlayGamesScript.Scores.Clear();
        BattlePlay.Strong(29);
        // With bosses 1 to 3 already beaten, the boss placed at (2, 3) is the last one, and a
        // single walk Right ends the game.
        for (int id = 1; id <= 3; id++) { Dungeon.Hero.EnemyKill(BattlePlay.Boss(6, 1, id)); }
        BattlePlay.Boss(2, 3, 4);

        BattlePlay.Walk(BattleKeyType.Right);
        Assert.True(BattleMainScript.isGameClear);
        Assert.True(BattlePlay.Until(() => BattlePlay.Shows("マオウゼルガード を たおした！"), 60));
        Assert.True(BattlePlay.Until(() => !BattleMainScript.Sound.GetSound("GameClear").isPlaying, 60));
        // The first touch still leaves the battle scene loaded and moves on to the boss's last
        // line; only the second touch changes scene.
        Assert.True(Player.TouchAt(320, 300));
        Assert.Equal("Scene_Battle", Engine.LoadedScene);
        Assert.True(BattlePlay.Until(() => BattlePlay.Shows("ばかな……　このわしが　にんげんごときに……"), 100));

        Assert.True(Player.TouchAt(320, 300));
        Assert.Equal("Scene_GameClear", Engine.LoadedScene);
        Assert.Equal(new[] { new KeyValuePair<string, int>("LEADERBOARD_ID_NORMAL", 1) }, MyGooglePlayGamesScript.Scores);
        Assert.Equal(1, PlayerPrefs.GetInt("LEADERBOARD_ID_NORMAL"));
        Assert.Equal(1, UserData.ClearCount);
        // One walk is one turn, so 1 is both the posted score and the kept best.
        Assert.Equal(1, UserData.GameTurnScore);
        Assert.Equal(1, PlayerPrefs.GetInt("NomalClear"));
        Play.NoErrors();
    }

    /// <summary>
    /// The cases trace the records from a prior best of 5. Easy with 7 turns keeps the best at 5
    /// but posts 7. Normal and hard with 3 turns lower it to 3. Only normal sets NomalClear.
    /// </summary>
    [Theory]
    [InlineData(0, 7, 5, "LEADERBOARD_ID_EASY", 0)]
    [InlineData(1, 3, 3, "LEADERBOARD_ID_NORMAL", 1)]
    [InlineData(2, 3, 3, "LEADERBOARD_ID_HARD", 0)]
    public void ClearKeepsFewestTurnsCountsAndScoresOnItsDifficultysBoard(int difficulty, int turns, int best, string board, int normalClear)
    {
        BattlePlay.Start(difficulty);
        MyGooglePlayGamesScript.Scores.Clear();
        UserData.ClearCount = 2;
        UserData.GameTurnScore = 5;
        BattlePlay.Strong(29);
        for (int id = 1; id < BattlePlayerScript.LastBossNum; id++) { Dungeon.Hero.EnemyKill(BattlePlay.Boss(6, 1, id)); }
        // Set just before the last kill, because the clear takes this count.
        Dungeon.Hero.BattleTurnCount = turns;
        Dungeon.Hero.EnemyKill(BattlePlay.Boss(6, 1, BattlePlayerScript.LastBossNum));
        // ClearCount goes from 2 to 3 at the kill itself, before any touch or scene change.
        Assert.Equal(3, UserData.ClearCount);
        Assert.Equal(best, UserData.GameTurnScore);
        Assert.Equal(normalClear, PlayerPrefs.GetInt("NomalClear"));

        BattleMainScript.TextWindow.InitText();
        Assert.True(Player.TouchAt(320, 300));
        // Nothing is posted yet; the score is sent only when the scene becomes Scene_GameClear.
        Assert.Empty(MyGooglePlayGamesScript.Scores);
        Assert.True(BattlePlay.Until(() => !BattleMainScript.Sound.GetSound("GameClear").isPlaying, 70));
        Assert.True(Player.TouchAt(320, 300));
        Assert.Equal("Scene_GameClear", Engine.LoadedScene);
        Assert.Equal(new[] { new KeyValuePair<string, int>(board, turns) }, MyGooglePlayGamesScript.Scores);
        Assert.Equal(turns, PlayerPrefs.GetInt(board));
        Play.NoErrors();
    }

    [Fact]
    public void EndingTellsTheHardStoryWithTheNameThenATouchGoesToTheEnding()
    {
        // On hard, the first frame shows Background1 and no "「ゆうしゃよ" line.
        Ending(2);
        Assert.False(BattlePlay.Shows("「ゆうしゃよ"));
        Assert.True(bsWindow.FindGuiObject("Background1").activeSelf);
        Assert.False(bsWindow.FindGuiObject("Background0").activeSelf);
        // An early touch keeps the clear scene loaded.
        Assert.True(Player.TouchAt(320, 480));
        Assert.Equal("Scene_GameClear", Engine.LoadedScene);

        Assert.True(BattlePlay.Until(() => BattlePlay.Shows("「じつはな、ひめがおまえにほれているようだ・・・」"), 300));
        Assert.True(BattlePlay.Until(() => BattlePlay.Shows("しかしユウはいいました。"), 300));
        // After the last line, a touch asks for Scene_Ending, which shows up in MissingScene, and
        // TouchAt returns false.
        Assert.False(Player.TouchAt(320, 480));
        Assert.Equal("Scene_Ending", Engine.MissingScene);
        Play.NoErrors();
    }

    [Fact]
    public void EndingOnNormalTellsTheOtherStoryOnTheFirstBackground()
    {
        Ending(1);
        Assert.True(bsWindow.FindGuiObject("Background0").activeSelf);
        Assert.False(bsWindow.FindGuiObject("Background1").activeSelf);
        Assert.True(BattlePlay.Until(() => BattlePlay.Shows("「これでこのくにもすくわれた。こころかられいをもうすぞ」"), 300));
        Assert.True(BattlePlay.Until(() => BattlePlay.Shows("しかしユウはいいました。"), 300));
        Play.NoErrors();
    }

    /// <summary>The clear scene for a player named ユウ on a difficulty, in its first frame.</summary>
    static void Ending(int difficulty)
    {
        Dungeon.Load("Scene_GameClear", "UserName=ユウ", "difficulty=" + difficulty);
    }
}

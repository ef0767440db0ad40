/*
 * Brings the hero to 0 HP in battle and checks the game over window. The window opens with the
 * death line and three items. Item 0 restarts the battle with HP 50, turn count 0 and PlayCount 2.
 * The menu wraps with Up and Down, and a touch selects an item. Item 1 requests Scene_Title, and
 * item 2 leaves the window open.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>G11: the game over window: its menu, the retry and the way to the title.</summary>
public class GameOverTests
{
    /// <summary>
    /// Item objects are this path plus the index, such as Menu + 2.
    /// </summary>
    const string Menu = "GameOverWindow/Window/Menu";

    [Fact]
    public void HeroFallsAndRetryStartsTheBattleAgain()
    {
        BattlePlay.Start(1);
        Dungeon.Enemy(2, 3, 3);
        // At 1 HP, the enemy's answer to the hero's move and attack ends the hero.
        Dungeon.Hero.Hp = 1;
        Assert.False(BattlePlay.Shows("もういちど"));
        Assert.True(Dungeon.Key(BattleKeyType.Right));
        Assert.True(Dungeon.Key(BattleKeyType.ButtonA));
        Assert.True(BattlePlay.Until(() => BattleGameOverScript.isOpen, 40));
        Assert.True(BattlePlay.Until(() => BattlePlay.Shows("ユウ は しんでしまった"), 60));
        Assert.True(new[] { "もういちど", "タイトルへ", "おわる" }.All(BattlePlay.Shows));

        // The selection starts at item 0, the retry.
        Assert.True(Dungeon.Key(BattleKeyType.ButtonA));
        Assert.True(Player.Frames(1));
        Assert.Equal("Scene_Battle", Engine.LoadedScene);
        Assert.False(BattleGameOverScript.isOpen);
        Assert.False(BattleMainScript.GameOver);
        Assert.Equal(50, Dungeon.Hero.Hp);
        Assert.Equal(0, Dungeon.Hero.BattleTurnCount);
        // The retry counts as a second play, and no clear is recorded.
        Assert.Equal(2, UserData.PlayCount);
        Assert.Equal(0, UserData.ClearCount);
        Play.NoErrors();
    }

    [Fact]
    public void MenuWrapsTouchSelectsAndOnlyTheFirstTwoItemsLeave()
    {
        BattlePlay.Start(1);
        Dungeon.Hero.Hp = 0;
        Assert.True(Player.Frames(1));
        BattleGameOverScript menu = bsWindow.FindGuiObject("GameOverWindow").GetComponent<BattleGameOverScript>();
        GameObject frame = bsWindow.FindGuiObject("GameOverWindow/Window/Select");

        // Up from item 0 wraps to item 2, and the Select frame moves to that item's height.
        Assert.True(Dungeon.Key(BattleKeyType.Up));
        Assert.Equal(2, menu.SelectIndex);
        Assert.Equal(bsWindow.FindGuiObject(Menu + 2).transform.position.y, frame.transform.position.y, 3);
        Assert.True(Dungeon.Key(BattleKeyType.ButtonA));
        Assert.True(Player.Frames(30));
        Assert.True(BattleGameOverScript.isOpen);

        // Down from item 2 wraps to item 0.
        Assert.True(Dungeon.Key(BattleKeyType.Down));
        Assert.Equal(0, menu.SelectIndex);
        Assert.True(Player.Touch(Menu + 1));
        Assert.Equal(1, menu.SelectIndex);
        // Item 1 asks for Scene_Title, which is reported in MissingScene, and the key press
        // returns false.
        Assert.False(Dungeon.Key(BattleKeyType.ButtonA));
        Assert.Equal("Scene_Title", Engine.MissingScene);
        Play.NoErrors();
    }
}

using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>G10: bosses come by their conditions, speak, walk toward the hero; the last boss ends the game.</summary>
public class BossTests
{
    [Fact]
    public void BossComesAtHisLevelSpeaksAndWalksToTheHeroEveryOtherTurn()
    {
        BattlePlay.Start(1);
        BattlePlay.Strong(5);

        // The boss appears on the cell the hero has just left.
        BattlePlay.Walk(BattleKeyType.Right);
        BattleEnemyScript boss = BattlePlay.BossAt(1, 3);
        Assert.Equal(1, boss.isBoss);
        Assert.True(BattlePlay.Until(() => BattlePlay.Shows("グハハ！　ここから　さきへは　いかせんぞ！"), 200));
        Assert.True(BattlePlay.Shows("オーガキングがあらわれた"));

        // The boss walks every other turn: it stays on this turn and steps toward the hero on the
        // next.
        BattlePlay.Walk(BattleKeyType.Right);
        Assert.Equal(new[] { 1, 3 }, new[] { boss.MapX, boss.MapY });
        BattlePlay.Walk(BattleKeyType.Down);
        Assert.Equal(new[] { 2, 3 }, new[] { boss.MapX, boss.MapY });
        Play.NoErrors();
    }

    [Fact]
    public void NextBossComesAtItsLevelEvenWhileTheLastOneStands()
    {
        BattlePlay.Start(1);
        // Level 4 brings no boss; level 5 brings the first.
        BattlePlay.Strong(4);
        BattlePlay.Walk(BattleKeyType.Right);
        Assert.Empty(BattlePlay.Bosses());

        Dungeon.Hero.Lv = 5;
        BattlePlay.Walk(BattleKeyType.Right);
        Assert.Equal(new[] { 1 }, BattlePlay.Bosses());
        BattlePlay.Walk(BattleKeyType.Down);
        Assert.Equal(new[] { 1 }, BattlePlay.Bosses());

        // At level 10 the second boss comes while the first still stands.
        Dungeon.Hero.Lv = 10;
        BattlePlay.Walk(BattleKeyType.Right);
        Assert.Equal(new[] { 1, 2 }, BattlePlay.Bosses());
        Assert.Equal(2, BattlePlay.BossAt(3, 4).isBoss);
        Play.NoErrors();
    }

    [Fact]
    public void FourthBossComesWhenTheFirstThreeAreAllDefeated()
    {
        BattlePlay.Start(1);
        BattlePlay.Strong(29);
        BattleEnemyScript[] bosses = { BattlePlay.Boss(6, 1, 1), BattlePlay.Boss(6, 5, 2), BattlePlay.Boss(5, 1, 3) };
        // With bosses 1 and 2 gone and 3 still standing, no fourth boss comes.
        Dungeon.Hero.EnemyKill(bosses[0]);
        Dungeon.Hero.EnemyKill(bosses[1]);
        BattlePlay.Walk(BattleKeyType.Right);
        Assert.Equal(new[] { 3 }, BattlePlay.Bosses());

        Dungeon.Hero.EnemyKill(bosses[2]);
        BattlePlay.Walk(BattleKeyType.Right);
        // Once the first three are gone the fourth comes, and the bgm is switched to the bgm_last
        // clip.
        Assert.Equal(4, BattlePlay.BossAt(2, 3).isBoss);
        Assert.Same(BattleMainScript.Sound.GetSound("bgm_last").clip, BattleMainScript.Sound.GetSound("bgm").clip);
        Play.NoErrors();
    }

    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    public void TheLastBossIsTheFourthOrOnHardTheFifthThatComesByItself(int difficulty)
    {
        BattlePlay.Start(difficulty);
        BattlePlay.Strong(29);
        // Bosses are made and killed directly; on difficulty 0 the fourth ends the game, on 2 it
        // does not.
        for (int id = 1; id <= 4; id++) { Dungeon.Hero.EnemyKill(BattlePlay.Boss(3, 1, id)); }
        Assert.True(Player.Frames(1));
        Assert.Equal(difficulty != 2, BattleMainScript.isGameClear);
        if (difficulty == 2)
        {
            BattlePlay.Walk(BattleKeyType.Right);
            BattleEnemyScript last = BattlePlay.BossAt(1, 3);
            Assert.Equal(5, last.isBoss);
            Dungeon.Hero.EnemyKill(last);
            Assert.True(BattleMainScript.isGameClear);
        }
        Play.NoErrors();
    }
}

/// <summary>Test helper for the bosses and the end of the battle, beside BattleTests' Dungeon.</summary>
public static class BattlePlay
{
    /// <summary>A fresh player named ユウ on the given difficulty, in the battle's first frame.</summary>
    public static void Start(int difficulty)
    {
        Dungeon.Load("Scene_Battle", "UserName=ユウ", "difficulty=" + difficulty);
    }

    /// <summary>The hero at a level, with HP that no fight here takes away.</summary>
    public static void Strong(int lv)
    {
        Dungeon.Hero.Lv = lv;
        Dungeon.Hero.HpMax = 999;
        Dungeon.Hero.Hp = 999;
    }

    /// <summary>Once the keys answer (no one walking, a boss's lines all shown), turns the hero and walks one cell.</summary>
    public static void Walk(BattleKeyType way)
    {
        // Keys are only pressed once nothing is walking and the text window is done; 600 frames
        // bound the wait for a boss's lines.
        Assert.True(Until(() => !Dungeon.Hero.isMove && !BattleEnemyScript.isBossMove
            && (BattleMainScript.TextWindow.isTextDrawAll || BattleMainScript.TextWindow.AutoTextEnd), 600));
        int turn = Dungeon.Hero.BattleTurnCount;
        Assert.True(Dungeon.Key(way));
        Assert.True(Dungeon.Key(BattleKeyType.ButtonA));
        // Waits until the turn has counted and every walk has ended, so the next call starts from
        // rest.
        Assert.True(Until(() => Dungeon.Hero.BattleTurnCount > turn && !Dungeon.Hero.isMove && !BattleEnemyScript.isBossMove, 40));
        Assert.True(Player.Frames(1));
    }

    /// <summary>A boss made alone on a cell; it comes forward (and speaks) in the next frame.</summary>
    public static BattleEnemyScript Boss(int x, int y, int id)
    {
        Dungeon.Clear(x, y);
        BattleEnemyScript boss = BattleEnemyScript.CreateEnemy(x, y, -1, id, true);
        Assert.True(Player.Frames(1));
        return boss;
    }

    /// <summary>The bosses on the map (their numbers, in order).</summary>
    public static int[] Bosses()
    {
        // Sorted so callers can compare with an ordered array whatever the list's order.
        return BattleEnemyScript.EnemyList.Where(e => e.CharacterObject != null && e.isBoss > 0).Select(e => e.isBoss).OrderBy(i => i).ToArray();
    }

    /// <summary>The boss standing at a cell, or null.</summary>
    public static BattleEnemyScript BossAt(int x, int y)
    {
        BattleEnemyScript enemy = BattleMap.GetEnemy(x, y);
        return enemy != null && enemy.isBoss > 0 ? enemy : null;
    }

    /// <summary>Runs frames until the condition holds (true) or max frames passed (false).</summary>
    public static bool Until(Func<bool> condition, int max)
    {
        // Stops early if a frame can't run; the condition is checked once more on return, so one
        // met on the last frame counts, and with max 0 no frame is run.
        for (int i = 0; i < max && !condition(); i++)
        {
            if (!Player.Frames(1)) { break; }
        }
        return condition();
    }

    /// <summary>Some text on screen holds this.</summary>
    public static bool Shows(string text)
    {
        return Dungeon.Shown().Any(t => t.Contains(text));
    }
}

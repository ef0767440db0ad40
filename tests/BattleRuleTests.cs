/*
 * Checks the battle's rules by loading Scene_Battle through Dungeon.Load, setting hero fields
 * directly, and then reading HP, level, score, item counts and on-screen texts once frames have
 * passed. It covers the damage of a fight and the kill or game over that follows, the experience
 * each level needs and the cap at level 30, item boxes and how often they are traps, the trap and
 * swamp effects, the effect and turn cost of every item and skill, and how the item window's
 * cursor moves between its two columns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules under G5-G7: damage, levels, item boxes and traps, items, skills, the item window's cursor.</summary>
public class BattleRuleTests
{
    /// <summary>
    /// Reads Dungeon.Hero on each access, so it always gives the hero of the scene loaded most
    /// recently.
    /// </summary>
    static BattlePlayerScript Hero { get { return Dungeon.Hero; } }

    /// <summary>
    /// Each case is traced from 50 HP. Hero 2 against enemy 1 loses 1, 3 against 3 loses 5, and 1
    /// against 4 loses 30. In every case the enemy is removed and gives score enemyLv*10 and exp
    /// enemyLv, which stays below the 7 that level 1 needs.
    /// </summary>
    [Theory]
    [InlineData(2, 1, 1)]
    [InlineData(3, 3, 5)]
    [InlineData(1, 4, 30)]
    public void DamageGrowsWithTheEnemysLeadInLevelAndTheEnemyDies(int heroLv, int enemyLv, int damage)
    {
        Dungeon.Load("Scene_Battle");
        Hero.Lv = heroLv;
        BattleEnemyScript enemy = Dungeon.Enemy(2, 3, enemyLv);

        Hero.SetDamage(enemy);
        // One frame lets the kill take effect before EnemyList is checked.
        Assert.True(Player.Frames(1));

        Assert.Equal(50 - damage, Hero.Hp);
        Assert.DoesNotContain(enemy, BattleEnemyScript.EnemyList);
        Assert.Equal(new[] { enemyLv * 10, enemyLv }, new[] { Hero.GameScore, Hero.Exp });
        Play.NoErrors();
    }

    [Fact]
    public void HpZeroEndsTheGameWithoutAKill()
    {
        Dungeon.Load("Scene_Battle", "UserName=ゆうしゃ");
        // With only 5 HP, the fight leaves HP at 0, not below. The game-over state and sound
        // follow, and since the hero died, no score or exp is given for the enemy.
        Hero.Hp = 5;
        BattleEnemyScript enemy = Dungeon.Enemy(2, 3, 1);

        Hero.SetDamage(enemy);
        // Collecting texts over 30 frames catches the death message while it is on screen.
        HashSet<string> seen = Dungeon.Seen(30);

        Assert.Equal(0, Hero.Hp);
        Assert.True(BattleMainScript.GameOver);
        Assert.True(BattleGameOverScript.isOpen);
        Assert.True(BattleMainScript.Sound.GetSound("GameOver").isPlaying);
        Assert.False(BattleMainScript.Sound.GetSound("bgm").isPlaying);
        Assert.DoesNotContain(enemy, BattleEnemyScript.EnemyList);
        Assert.Equal(new[] { 0, 0 }, new[] { Hero.GameScore, Hero.Exp });
        Assert.Contains("ゆうしゃ は しんでしまった", seen);
        Play.NoErrors();
    }

    [Theory]
    [InlineData(1, 7)]
    [InlineData(2, 8)]
    public void ANewLevelTakesLevelTimesSevenExpOrEightOnHard(int difficulty, int perLevel)
    {
        Dungeon.Load("Scene_Battle", "difficulty=" + difficulty);

        // Worked for perLevel 7: 6 exp keeps level 1. Adding 1+14 makes 21, which pays 7 for level
        // 2 and 14 for level 3 and leaves 0. The exp text then shows 21, level 3's requirement,
        // with HpMax 70 and SpMax 20. On hard every number uses 8.
        Hero.Exp = perLevel - 1;
        Assert.Equal(1, Hero.Lv);
        Hero.Exp += 1 + 2 * perLevel;
        Assert.Equal(new[] { 3, 0, 70, 20 }, new[] { Hero.Lv, Hero.Exp, Hero.HpMax, Hero.SpMax });
        Assert.Equal((3 * perLevel).ToString(), Dungeon.Text("PlayerStatus/PlayerExp/Text"));
        Play.NoErrors();
    }

    [Fact]
    public void TheLevelStopsAt30EvenWithAGrowthNut()
    {
        Dungeon.Load("Scene_Battle");
        // 29*7 = 203 is exactly what level 29 needs, so setting it takes the hero to 30 and the
        // PlayerExp object no longer exists. Item 5, which raises the level in
        // EachItemHasItsEffectAndTakesATurn, is still used up and still costs a turn, but the
        // level stays 30.
        Hero.Lv = 29;
        Hero.Exp = 29 * 7;
        Assert.Equal(30, Hero.Lv);
        Assert.Null(GameObject.Find("PlayerExp"));

        UserItemData.AddItemCount(5, 1);
        Hero.UseItem(5);

        Assert.Equal(30, Hero.Lv);
        Assert.Equal("30", Dungeon.Text("PlayerStatus/PlayerLvText"));
        Assert.Equal(new[] { 0, 1 }, new[] { UserItemData.GetItemCount(5), Hero.BattleTurnCount });
        Play.NoErrors();
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void ItemBoxesAreTrapsAtTheDifficultysRateElseItemsByTheDropTable(int difficulty)
    {
        Dungeon.Load("Scene_Battle", "difficulty=" + difficulty);
        // The trap rate is 10 percent on difficulty 0 and 20 on difficulty 1. Together with the
        // nine drop weights from GetDrop it must come to exactly 100.
        int trapRate = difficulty == 0 ? 10 : 20;
        Assert.Equal(100, trapRate + Enumerable.Range(0, 9).Sum(BattleItemData.GetDrop));

        List<BattleItemBoxScript> boxes = new List<BattleItemBoxScript>();
        // A thousand boxes are made on the same cleared cell. The trap count must land within 50
        // of trapRate*10, for example between 50 and 150 at 10 percent.
        for (int i = 0; i < 1000; i++)
        {
            Dungeon.Clear(2, 3);
            boxes.Add(BattleItemBoxScript.CreateItemBox(2, 3));
        }
        List<BattleItemBoxScript> traps = boxes.Where(b => b.isTrap).ToList();
        Assert.InRange(traps.Count, trapRate * 10 - 50, trapRate * 10 + 50);
        // Traps are only id 0 on difficulty 0, and ids 0 to 3 on difficulty 1. All nine item ids
        // appear among the other boxes, and each box has the type that the inline table gives for
        // its item id.
        Assert.Equal(difficulty == 0 ? new[] { 0 } : new[] { 0, 1, 2, 3 }, traps.Select(b => b.ItemID).Distinct().OrderBy(id => id));
        Assert.Equal(Enumerable.Range(0, 9), boxes.Where(b => !b.isTrap).Select(b => b.ItemID).Distinct().OrderBy(id => id));
        Assert.All(boxes.Where(b => !b.isTrap), b => Assert.Equal(new[] { 1, 0, 2, 0, 0, 4, 3, 0, 0 }[b.ItemID], b.BoxType));
        Play.NoErrors();
    }

    [Fact]
    public void TrapsBlindPoisonCurseAndBomb()
    {
        Dungeon.Load("Scene_Battle", "difficulty=1");
        // The hero stands at (1,4) with trap ids 0 to 3 on (2,4) through (5,4), and each Step
        // moves it right onto the next trap. The asserts in turn find Eye at 3 with the eye sprite
        // shown, poison with its icon, the level dropped from 2 to 1, and HP at 25. By the end Eye
        // is back at 0 and the hero stands at (5,4).
        Dungeon.Clear(1, 4);
        Hero.SetPosition(1, 4);
        Hero.Lv = 2;
        for (int i = 0; i < 4; i++) { Dungeon.Box(2 + i, 4, true, i); }
        HashSet<string> seen = new HashSet<string>();

        Dungeon.Step(BattleKeyType.Right);
        seen.UnionWith(Dungeon.Seen(40));
        Assert.Equal(3, Hero.Eye);
        Assert.True(bsWindow.MainCamera.Find("EyeSprite").activeSelf);
        Dungeon.Step(BattleKeyType.Right);
        seen.UnionWith(Dungeon.Seen(40));
        Assert.True(Hero.Poison);
        Assert.True(bsWindow.FindGuiObject("PlayerStatus/PoisonIcon").activeSelf);
        Dungeon.Step(BattleKeyType.Right);
        seen.UnionWith(Dungeon.Seen(80));
        Assert.Equal(1, Hero.Lv);
        Dungeon.Step(BattleKeyType.Right);
        seen.UnionWith(Dungeon.Seen(80));
        Assert.Equal(25, Hero.Hp);

        Assert.Equal(0, Hero.Eye);
        Assert.Equal(new[] { 5, 4 }, new[] { Hero.MapX, Hero.MapY });
        Assert.Superset(new HashSet<string> { "めつぶし トラップだ！", "どくにおかされた！", "のろいをかけられた！", "LVが１さがった", "たからばこがばくはつした！", "25ダメージをうけた" }, seen);
        Play.NoErrors();
    }

    [Fact]
    public void AFullInventoryLeavesTheBoxAndTheShieldBlocksSomeTraps()
    {
        Dungeon.Load("Scene_Battle", "Tate=1");
        // The hero already holds one of item 0, so adding nine makes 10. Stepping onto an item-1
        // box then shows the full message, leaves both counts unchanged and leaves the same box on
        // (2,3).
        UserItemData.AddItemCount(0, 9);
        BattleItemBoxScript full = Dungeon.Box(2, 3, false, 1);
        Dungeon.Step(BattleKeyType.Right);
        Assert.Contains("しかし、アイテムが いっぱいだ ", Dungeon.Seen(40));
        Assert.Equal(new[] { 10, 0 }, new[] { UserItemData.GetItemCount(0), UserItemData.GetItemCount(1) });
        Assert.Same(full, BattleMap.GetItemBox(2, 3));

        // Tate=1 is set at load. Over 30 steps the hero goes back and forth between (1,3) and
        // (2,3), and before each step a fresh id-0 blinding trap is placed on the target cell and
        // Eye is reset to 0. A step that leaves Eye at 0 counts as blocked, and at least one of
        // each outcome is required.
        int blocked = 0, hit = 0;
        for (int i = 0; i < 30; i++)
        {
            Dungeon.Box(1 + i % 2, 3, true, 0);
            Hero.Eye = 0;
            Dungeon.Step(i % 2 == 0 ? BattleKeyType.Left : BattleKeyType.Right);
            if (Hero.Eye == 0) { blocked++; } else { hit++; }
        }
        Assert.True(blocked > 0 && hit > 0, blocked + " blocked, " + hit + " hit");
        Play.NoErrors();
    }

    [Fact]
    public void ThePoisonSwampTakesTenAndPoisonOneAStep()
    {
        Dungeon.Load("Scene_Battle");
        // The three cells on the path are cleared. The step down to (5,5) shows the swamp message
        // and takes HP from 50 to 40. With poison set, the step left to (4,5) takes 1 more,
        // leaving 39.
        Dungeon.Clear(5, 4);
        Hero.SetPosition(5, 4);
        Dungeon.Clear(5, 5);
        Dungeon.Clear(4, 5);

        Dungeon.Step(BattleKeyType.Down);
        HashSet<string> seen = Dungeon.Seen(30);
        Assert.Equal(40, Hero.Hp);
        Hero.Poison = true;
        Dungeon.Step(BattleKeyType.Left);
        seen.UnionWith(Dungeon.Seen(30));

        Assert.Equal(new[] { 4, 5, 39 }, new[] { Hero.MapX, Hero.MapY, Hero.Hp });
        Assert.Contains("どくのぬまで 10 ダメージを うけた", seen);
        Assert.Contains("どくにより1 ダメージを うけた", seen);
        Play.NoErrors();
    }

    [Fact]
    public void EachItemHasItsEffectAndTakesATurn()
    {
        Dungeon.Load("Scene_Battle");
        // Facing right aims the attack items at the enemies placed to the right. HpMax 300 lets
        // the heals show in full.
        Hero.Way = BattleCharacterScript.CharacterWay.Right;
        Hero.HpMax = 300;
        Hero.Hp = 10;
        Hero.SpMax = 100;
        // Emptying the inventory first means each of the nine ids ends up holding exactly one.
        UserItemData.InitItemCount();
        for (int id = 0; id < 9; id++) { UserItemData.AddItemCount(id, 1); }

        // Item 0 heals 50 (10 to 60), item 1 heals 150 (to 210), item 2 clears both blindness and
        // poison, item 4 brings SP from 0 to 51, and item 5 adds a level.
        Hero.UseItem(0);
        Assert.Equal(60, Hero.Hp);
        Hero.UseItem(1);
        Assert.Equal(210, Hero.Hp);
        Hero.Eye = 3;
        Hero.Poison = true;
        Hero.UseItem(2);
        Assert.True(Hero.Eye == 0 && !Hero.Poison);
        Hero.Sp = 0;
        Hero.UseItem(4);
        Assert.Equal(51, Hero.Sp);
        Hero.UseItem(5);
        Assert.Equal(2, Hero.Lv);

        BattleEnemyScript strong = Dungeon.Enemy(2, 3, 9);
        BattleEnemyScript weak = Dungeon.Enemy(3, 3, 1);
        // Item 6 lowers the level-9 enemy to 8, removes the level-1 one (score 10), and after 60
        // frames leaves Fire inactive. GetEnemy(3,3) is still non-null afterwards. Item 7 then
        // lowers the strong enemy to 7, and its Flash has alpha 0 after 31 frames.
        Hero.UseItem(6);
        Assert.True(Player.Frames(60));
        Assert.Equal(8, strong.Lv);
        Assert.DoesNotContain(weak, BattleEnemyScript.EnemyList);
        Assert.NotNull(BattleMap.GetEnemy(3, 3));
        Assert.Equal(10, Hero.GameScore);
        Assert.False(BattleMap.MapObject.Find("Fire").activeSelf);

        Hero.UseItem(7);
        Assert.True(Player.Frames(31));
        Assert.Equal(7, strong.Lv);
        Assert.Equal(0f, bsWindow.MainCamera.Find("Flash").GetComponent<SpriteRenderer>().color.a);
        int hp = Hero.Hp;
        // Item 8 takes HpMax from 300 to 341 and raises HP. Item 3 is used last, which makes nine
        // uses, one turn each, after which every count is 0.
        Hero.UseItem(8);
        Assert.Equal(341, Hero.HpMax);
        Assert.True(Hero.Hp > hp);
        Hero.UseItem(3);
        Assert.True(Player.Frames(60));

        Assert.Equal(9, Hero.BattleTurnCount);
        Assert.All(Enumerable.Range(0, 9), id => Assert.Equal(0, UserItemData.GetItemCount(id)));
        Play.NoErrors();
    }

    [Fact]
    public void EachSkillCostsItsSpAndHasItsEffect()
    {
        Dungeon.Load("Scene_Battle");
        Hero.Way = BattleCharacterScript.CharacterWay.Right;
        Hero.HpMax = 300;
        Hero.Hp = 10;
        Hero.SpMax = 200;
        Hero.Sp = 200;
        BattleEnemyScript front = Dungeon.Enemy(2, 3, 25);
        // The SP costs of skills 0 to 6 add up to 95.
        int[] cost = { 4, 6, 8, 12, 15, 20, 30 };
        Assert.Equal(cost, Enumerable.Range(0, 7).Select(BattleSkillData.GetCostSP));

        // The first use of skill 0 leaves SP at 200 and the turn count at 0. The second, with
        // poison set, cures it. Skills 1, 3, 4 and 6 lower the level-25 enemy to 24, 23, 18 and 8,
        // and skills 2 and 5 heal 50 and 150. Final SP is 200-95+7 = 112, which matches one SP for
        // each of the seven turns counted.
        Hero.UseSkill(0);
        Assert.Equal(new[] { 200, 0 }, new[] { Hero.Sp, Hero.BattleTurnCount });
        Hero.Poison = true;
        Hero.UseSkill(0);
        Assert.False(Hero.Poison);
        Hero.UseSkill(1);
        Assert.True(Player.Frames(60));
        Assert.Equal(24, front.Lv);
        Hero.UseSkill(2);
        Assert.Equal(60, Hero.Hp);
        Hero.UseSkill(3);
        Assert.True(Player.Frames(31));
        Assert.Equal(23, front.Lv);
        Hero.UseSkill(4);
        Assert.Equal(18, front.Lv);
        Hero.UseSkill(5);
        Assert.Equal(210, Hero.Hp);
        Hero.UseSkill(6);
        Assert.Equal(8, front.Lv);
        Assert.Equal(new[] { 200 - cost.Sum() + 7, 7 }, new[] { Hero.Sp, Hero.BattleTurnCount });

        // With 29 SP, skill 5 (cost 20) shows its SP in white and skill 6 (cost 30) in gray.
        // Choosing skill 6 shows the shortage message and changes neither SP, the enemy's level
        // nor the turn count.
        Hero.Sp = 29;
        Assert.True(Dungeon.Key(BattleKeyType.ButtonB));
        Assert.Equal(Color.white, bsWindow.FindGuiObject("ItemWindow/Window/Skill5/SP").GetComponent<TextMesh>().color);
        Assert.Equal(Color.gray, bsWindow.FindGuiObject("ItemWindow/Window/Skill6/SP").GetComponent<TextMesh>().color);
        Assert.True(Player.Touch("ItemWindow/Window/Skill6"));
        Assert.True(Dungeon.Key(BattleKeyType.ButtonA));
        Assert.Contains("SPがたりない！", Dungeon.Seen(20));
        Assert.Equal(new[] { 29, 8, 7 }, new[] { Hero.Sp, front.Lv, Hero.BattleTurnCount });
        Play.NoErrors();
    }

    [Fact]
    public void ItemWindowCursorWrapsAndLeftRightSwitchColumns()
    {
        Dungeon.Load("Scene_Battle");
        // The window may open on either column, so Left is pressed if the cursor starts at x 350.
        // The left column's rows run from y 65 to 145, and Up on the first row wraps to the last
        // while Down wraps back. Right moves to (350,105), where the rows run 40 apart down to 345
        // and wrap the same way. Left returns to (30,65).
        UserItemData.AddItemCount(4, 2);
        bsSprite cursor = new bsSprite();
        cursor.gameObject = bsWindow.FindGuiObject("ItemWindow/Window/Select");
        Assert.True(Dungeon.Key(BattleKeyType.ButtonB));
        if (cursor.x == 350) { Assert.True(Dungeon.Key(BattleKeyType.Left)); }

        Assert.Equal(new Vector2(30, 65), cursor.xy);
        Assert.True(Dungeon.Key(BattleKeyType.Up));
        Assert.Equal(new Vector2(30, 145), cursor.xy);
        Assert.True(Dungeon.Key(BattleKeyType.Down));
        Assert.Equal(new Vector2(30, 65), cursor.xy);
        Assert.True(Dungeon.Key(BattleKeyType.Right));
        Assert.Equal(new Vector2(350, 105), cursor.xy);
        Assert.True(Dungeon.Key(BattleKeyType.Up));
        Assert.Equal(new Vector2(350, 345), cursor.xy);
        Assert.True(Dungeon.Key(BattleKeyType.Down));
        Assert.Equal(new Vector2(350, 105), cursor.xy);
        Assert.True(Dungeon.Key(BattleKeyType.Left));
        Assert.Equal(new Vector2(30, 65), cursor.xy);
        // Touching a row moves the cursor onto it and shows that item's description.
        Assert.True(Player.Touch("ItemWindow/Window/Item2"));
        Assert.Equal(new Vector2(30, 145), cursor.xy);
        Assert.Contains("SPを　50　かいふくする", Dungeon.Seen(20));

        Assert.True(Dungeon.Key(BattleKeyType.ButtonB));
        // The window is closed, the inventory is emptied, and the window is reopened. With no
        // items, the cursor now opens in the skill column at (350,105).
        UserItemData.InitItemCount();
        Assert.True(Dungeon.Key(BattleKeyType.ButtonB));
        Assert.Equal(new Vector2(350, 105), cursor.xy);
        Play.NoErrors();
    }
}

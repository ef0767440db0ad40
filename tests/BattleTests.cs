/*
 * Drives the battle scene as a player does. Dungeon reloads the game through Play and Engine with
 * chosen saved records, empties cells or fills them with a single enemy or item box, taps
 * on-screen keys, and gathers the texts shown over a run of frames. BattleTests uses it to check
 * the starting map and HUD, turning and walking, fights and level-ups, item pickups, the item and
 * select windows, and a sound toggle that survives a reload. Every helper asserts as it goes, so a
 * state it cannot reach fails the test inside the helper.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Test helper for the game's scenes: load one with saved records set, arrange the dungeon, play.</summary>
public static class Dungeon
{
    /// <summary>A fresh player whose saved records hold only the given "key=value" pairs, on the named scene.</summary>
    public static void Load(string scene, params string[] prefs)
    {
        // Prefs are written only after this reset and Engine.Reset, so that the clearing does not
        // wipe them. Only then is the requested scene loaded, which reads them.
        Play.Scene("Framework"); // the start's scenes registered, saved records cleared
        Engine.Reset();
        foreach (string pref in prefs)
        {
            // Every pref must contain '='. A value that parses as an int, such as "difficulty=1",
            // is saved with SetInt, and anything else, such as a name, with SetString.
            string[] kv = pref.Split('=');
            int number;
            if (int.TryParse(kv[1], out number)) { PlayerPrefs.SetInt(kv[0], number); }
            else { PlayerPrefs.SetString(kv[0], kv[1]); }
        }
        Assert.True(Engine.LoadScene(scene));
        bsFps.FpsValue = 100000; // no waiting for real time between frames
        // The fps is raised only after the load, and one frame runs before the caller inspects the
        // scene.
        Assert.True(Player.Frames(1));
    }

    /// <summary>
    /// Read on every access, so it follows each new load.
    /// </summary>
    public static BattlePlayerScript Hero { get { return BattlePlayerScript.player; } }

    /// <summary>Empties a cell of its enemy and item box.</summary>
    public static void Clear(int x, int y)
    {
        // Each loop repeats until the cell yields nothing, relying on a destroyed object no longer
        // being returned for that cell. DestroyImmediate acts at once instead of at the end of the
        // frame.
        BattleEnemyScript enemy;
        while ((enemy = BattleMap.GetEnemy(x, y)) != null) { Object.DestroyImmediate(enemy.gameObject); }
        BattleItemBoxScript box;
        while ((box = BattleMap.GetItemBox(x, y)) != null) { Object.DestroyImmediate(box.gameObject); }
    }

    /// <summary>An enemy of the given level alone on a cell (started, so it has its name).</summary>
    public static BattleEnemyScript Enemy(int x, int y, int lv)
    {
        Clear(x, y);
        // The level is written after creation, replacing the one the object was made with. One
        // frame then lets the enemy start before it is returned.
        BattleEnemyScript enemy = BattleEnemyScript.CreateEnemy(x, y, 1);
        enemy.Lv = lv;
        Assert.True(Player.Frames(1));
        return enemy;
    }

    /// <summary>An item box of the given kind alone on a cell (boxes are random: made until one is of that kind).</summary>
    public static BattleItemBoxScript Box(int x, int y, bool trap, int id)
    {
        // Boxes are made and thrown away on the cleared cell up to 5000 times, until one has the
        // wanted trap flag and id. If none matches, the cell is left empty and the test fails. The
        // return after Assert.Fail is never reached, because Assert.Fail throws.
        for (int i = 0; i < 5000; i++)
        {
            Clear(x, y);
            BattleItemBoxScript box = BattleItemBoxScript.CreateItemBox(x, y);
            if (box.isTrap == trap && box.ItemID == id)
            {
                Assert.True(Player.Frames(1));
                return box;
            }
        }
        Clear(x, y);
        Assert.Fail("no item box of kind " + trap + "/" + id);
        return null;
    }

    /// <summary>Turns the hero with a direction key and presses A, then lets the step end.</summary>
    public static void Step(BattleKeyType way)
    {
        // A direction key alone only turns the hero and A makes the move, as
        // DirectionKeysTurnTheHeroAndAWalksOneCellUnlessAWallBlocks shows. The key's path is its
        // enum name under ButtomStatus/Key0, and 20 frames let the move and its effects finish.
        Assert.True(Player.Touch("ButtomStatus/Key0/" + way));
        Assert.True(Player.Touch("ButtomStatus/Key0/ButtonA"));
        Assert.True(Player.Frames(20));
    }

    /// <summary>A tap on one of the battle's keys.</summary>
    public static bool Key(BattleKeyType key)
    {
        // Returns whether the tap found and hit the key, so callers can assert on it.
        return Player.Touch("ButtomStatus/Key0/" + key);
    }

    /// <summary>Every text the player saw on screen (without its place) over the next frames.</summary>
    public static HashSet<string> Seen(int frames)
    {
        // Starts from what is on screen now and adds each following frame, so a text that shows
        // only briefly is still caught. Repeats collapse into one entry.
        HashSet<string> seen = new HashSet<string>(Shown());
        for (int i = 0; i < frames; i++)
        {
            Assert.True(Player.Frames(1));
            seen.UnionWith(Shown());
        }
        return seen;
    }

    /// <summary>The texts on screen now, without their places.</summary>
    public static List<string> Shown()
    {
        // Screen texts look like "x,y text", for example "320,480 …", so the place is cut off at
        // the first space. A text without a space is kept whole, since IndexOf gives -1.
        return Player.ScreenText().Select(t => t.Substring(t.IndexOf(' ') + 1)).ToList();
    }

    /// <summary>The text of a font sprite under gui.</summary>
    public static string Text(string guiPath)
    {
        // The gui object must exist and carry a TextMesh.
        return bsWindow.FindGuiObject(guiPath).GetComponent<TextMesh>().text;
    }
}

/// <summary>G3-G9: the battle as the player plays it, from the start's Scene_Battle.</summary>
public class BattleTests
{
    [Fact]
    public void BattleStartsOnMapWithEnemiesEverywhereFreeAndTheHud()
    {
        Dungeon.Load("Scene_Battle", "UserName=ゆうしゃ", "difficulty=1");

        // The map is 8 by 7 and the hero starts on (1,3). Every open cell other than the hero's
        // holds exactly one enemy or item box, wall cells hold none, and on difficulty 1 every
        // enemy is level 1 to 4.
        Assert.Equal("はじまりのどうくつ", BattleMap.MapName);
        Assert.Equal(8, BattleMap.MapWidth);
        Assert.Equal(7, BattleMap.MapHeight);
        Assert.True(BattleMap.GetMapHitFlag(0, 0) && BattleMap.GetMapHitFlag(4, 2) && BattleMap.GetMapHitFlag(7, 6));
        Assert.Equal(new[] { 1, 3 }, new[] { Dungeon.Hero.MapX, Dungeon.Hero.MapY });
        for (int x = 0; x < 8; x++)
        {
            for (int y = 0; y < 7; y++)
            {
                int things = (BattleMap.GetEnemy(x, y) != null ? 1 : 0) + (BattleMap.GetItemBox(x, y) != null ? 1 : 0);
                Assert.Equal(BattleMap.GetMapHitFlag(x, y) || (x == 1 && y == 3) ? 0 : 1, things);
            }
        }
        Assert.All(BattleEnemyScript.EnemyList, e => Assert.InRange(e.Lv, 1, 4));

        // The HUD starts at level 1, HP 50/50, SP 0/10, turn 0 and score 000000. The exp text
        // shows 7, the amount level 1 needs, and both gauges match those numbers.
        Assert.Equal("1", Dungeon.Text("PlayerStatus/PlayerLvText"));
        Assert.Equal("50/50", Dungeon.Text("PlayerStatus/PlayerHp/Text"));
        Assert.Equal("0/10", Dungeon.Text("PlayerStatus/PlayerSp/Text"));
        Assert.Equal("0ターンめ", Dungeon.Text("PlayerStatus/TurnCountText"));
        Assert.Equal("000000", Dungeon.Text("PlayerStatus/ScoreText"));
        Assert.Equal("7", Dungeon.Text("PlayerStatus/PlayerExp/Text"));
        bsGaugeSpriteScript hp = bsWindow.FindGuiObject("PlayerStatus/PlayerHp/Gauge").GetComponent<bsGaugeSpriteScript>();
        bsGaugeSpriteScript sp = bsWindow.FindGuiObject("PlayerStatus/PlayerSp/Gauge").GetComponent<bsGaugeSpriteScript>();
        Assert.Equal(new[] { 50, 50, 0, 10 }, new[] { hp.GaugeValue, hp.GaugeValueMax, sp.GaugeValue, sp.GaugeValueMax });
        Assert.Contains("ゆうしゃ", Dungeon.Shown());
        Assert.True(BattleMainScript.Sound.GetSound("bgm").isPlaying);
        // The fresh load counts as the first play.
        Assert.Equal(1, UserData.PlayCount);
        Play.NoErrors();
    }

    [Fact]
    public void DirectionKeysTurnTheHeroAndAWalksOneCellUnlessAWallBlocks()
    {
        Dungeon.Load("Scene_Battle");
        // The left step meets a wall, so the hero turns left but stays on (1,3), and no turn
        // passes and no SP is gained. The right step reaches the cleared (2,3), counts one turn
        // and gains 1 SP. The cell just left then holds exactly one enemy or box (the XOR).
        Dungeon.Clear(2, 3);

        Dungeon.Step(BattleKeyType.Left);
        Assert.Equal(BattleCharacterScript.CharacterWay.Left, Dungeon.Hero.Way);
        Assert.Equal(new[] { 1, 3, 0, 0 }, new[] { Dungeon.Hero.MapX, Dungeon.Hero.MapY, Dungeon.Hero.BattleTurnCount, Dungeon.Hero.Sp });

        Dungeon.Step(BattleKeyType.Right);
        Assert.Equal(BattleCharacterScript.CharacterWay.Right, Dungeon.Hero.Way);
        Assert.Equal(new[] { 2, 3, 1, 1 }, new[] { Dungeon.Hero.MapX, Dungeon.Hero.MapY, Dungeon.Hero.BattleTurnCount, Dungeon.Hero.Sp });
        Assert.Equal("1ターンめ", Dungeon.Text("PlayerStatus/TurnCountText"));
        Assert.True(BattleMap.GetEnemy(1, 3) != null ^ BattleMap.GetItemBox(1, 3) != null);
        Play.NoErrors();
    }

    [Fact]
    public void SteppingOnAnEnemyFightsItAndItsExpRaisesTheLevel()
    {
        Dungeon.Load("Scene_Battle", "UserName=ゆうしゃ", "difficulty=1");
        // With exp 6, one short of level 1's 7, the kill raises the hero to level 2 with exp 0,
        // HpMax 60 and SpMax 15. HP ends at 55 and SP at 1 from the turn. The Lvup sound plays
        // while the bgm stops, the score becomes 10, and the exp text shows 14 for level 2.
        BattleEnemyScript enemy = Dungeon.Enemy(2, 3, 1);
        Dungeon.Hero.Exp = 6;

        Dungeon.Step(BattleKeyType.Right);
        Assert.True(BattleMainScript.Sound.GetSound("Lvup").isPlaying);
        Assert.False(BattleMainScript.Sound.GetSound("bgm").isPlaying);
        HashSet<string> seen = Dungeon.Seen(120);

        Assert.Equal(new[] { 2, 3 }, new[] { Dungeon.Hero.MapX, Dungeon.Hero.MapY });
        Assert.DoesNotContain(enemy, BattleEnemyScript.EnemyList);
        Assert.Equal(new[] { 2, 0, 60, 55, 15, 1 }, new[] { Dungeon.Hero.Lv, Dungeon.Hero.Exp, Dungeon.Hero.HpMax, Dungeon.Hero.Hp, Dungeon.Hero.SpMax, Dungeon.Hero.Sp });
        Assert.Equal("000010", Dungeon.Text("PlayerStatus/ScoreText"));
        Assert.Equal("14", Dungeon.Text("PlayerStatus/PlayerExp/Text"));
        Assert.Equal("55/60", Dungeon.Text("PlayerStatus/PlayerHp/Text"));
        Assert.Contains(enemy.EnemyName + " を たおした！", seen);
        Assert.Contains("ゆうしゃの LVが 2に上がった！", seen);
        Play.NoErrors();
    }

    [Fact]
    public void SteppingOnAnItemBoxPutsItsItemInTheInventory()
    {
        Dungeon.Load("Scene_Battle", "difficulty=1");
        // Difficulty 1 is used so that a non-trap box holding item 4 can be waited for on (2,3).
        Dungeon.Box(2, 3, false, 4);

        Dungeon.Step(BattleKeyType.Right);
        Assert.True(BattleMainScript.Sound.GetSound("ItemGet").isPlaying);
        HashSet<string> seen = Dungeon.Seen(40);

        // Stepping onto the box adds one of item 4 and removes the box from the cell.
        Assert.Equal(1, UserItemData.GetItemCount(4));
        Assert.Null(BattleMap.GetItemBox(2, 3));
        Assert.Contains("てんしのスポイト を てにいれた", seen);
        Play.NoErrors();
    }

    [Fact]
    public void ItemWindowListsItemsAndSkillsAndAUsesTheSelectedOne()
    {
        Dungeon.Load("Scene_Battle");
        // HpMax 100 keeps the 50-point heal from being cut off by the maximum.
        Dungeon.Hero.HpMax = 100;
        Dungeon.Hero.Hp = 10;

        // B opens the item window. The single starting medicine is listed once, the skills are
        // listed by name and cost, and skill 0's name is gray because SP is 0.
        Assert.True(Dungeon.Key(BattleKeyType.ButtonB));
        Assert.True(BattleItemWindowScript.isOpen);
        List<string> shown = Dungeon.Shown();
        Assert.Single(shown, "くすり");
        Assert.Contains("リカバリー", shown);
        Assert.Contains("メガフレイム", shown);
        Assert.Contains(" 30", shown);
        Assert.Equal(Color.gray, bsWindow.FindGuiObject("ItemWindow/Window/Skill0/Name").GetComponent<TextMesh>().color);

        // Touching a row shows its description. A then uses the row touched last, item 0: HP goes
        // from 10 to 60, the count drops to 0, one turn passes, the window closes, and the hero
        // does not move.
        Assert.True(Player.Touch("ItemWindow/Window/Skill2"));
        Assert.Contains("HPを　50　かいふくする", Dungeon.Seen(20));
        Assert.True(Player.Touch("ItemWindow/Window/Item0"));
        Assert.Contains("ふつうの　くすり", Dungeon.Seen(20));
        Assert.True(Dungeon.Key(BattleKeyType.ButtonA));
        HashSet<string> seen = Dungeon.Seen(40);

        Assert.False(BattleItemWindowScript.isOpen);
        Assert.Equal(new[] { 60, 0, 1 }, new[] { Dungeon.Hero.Hp, UserItemData.GetItemCount(0), Dungeon.Hero.BattleTurnCount });
        Assert.Contains("くすりを つかった！", seen);
        Assert.Contains("HPが 50 かいふく", seen);
        Assert.Equal(new[] { 1, 3 }, new[] { Dungeon.Hero.MapX, Dungeon.Hero.MapY });
        Play.NoErrors();
    }

    [Fact]
    public void SelectOpensAndClosesItsWindowAndTheHeroStaysWhileItIsOpen()
    {
        Dungeon.Load("Scene_Battle");
        // The cell below is cleared so that the final step down can succeed.
        Dungeon.Clear(1, 4);

        Assert.True(Dungeon.Key(BattleKeyType.Select));
        Assert.True(BattleSelectWindowScript.isOpen);
        Assert.True(bsWindow.FindGuiObject("SelectWindow/Window").activeSelf);
        // While the select window is open, the right step neither moves nor turns the hero, who
        // still faces Down, and B does not open the item window. No turn passes.
        Dungeon.Step(BattleKeyType.Right);
        Assert.True(Dungeon.Key(BattleKeyType.ButtonB));
        Assert.Equal(new[] { 1, 3, 0 }, new[] { Dungeon.Hero.MapX, Dungeon.Hero.MapY, Dungeon.Hero.BattleTurnCount });
        Assert.Equal(BattleCharacterScript.CharacterWay.Down, Dungeon.Hero.Way);
        Assert.False(BattleItemWindowScript.isOpen);

        // Once Select closes the window, a step down to (1,4) works and counts a turn.
        Assert.True(Dungeon.Key(BattleKeyType.Select));
        Assert.False(BattleSelectWindowScript.isOpen);
        Dungeon.Step(BattleKeyType.Down);
        Assert.Equal(new[] { 1, 4, 1 }, new[] { Dungeon.Hero.MapX, Dungeon.Hero.MapY, Dungeon.Hero.BattleTurnCount });
        Play.NoErrors();
    }

    [Fact]
    public void SoundKeysToggleMuteAndTheChoiceIsKept()
    {
        Dungeon.Load("Scene_Battle");
        GameObject on = bsWindow.FindGuiObject("ButtomStatus/Key0/SoundOn");
        GameObject off = bsWindow.FindGuiObject("ButtomStatus/Key0/SoundOff");
        // The SoundOn key is shown first. Tapping it sets UserData.Sound true, mutes the bgm and
        // swaps the visible key, and SoundOff undoes all three.
        Assert.True(on.activeSelf && !off.activeSelf);

        Assert.True(Dungeon.Key(BattleKeyType.SoundOn));
        Assert.True(UserData.Sound);
        Assert.True(BattleMainScript.Sound.GetSound("bgm").mute);
        Assert.True(!on.activeSelf && off.activeSelf);

        Assert.True(Dungeon.Key(BattleKeyType.SoundOff));
        Assert.False(UserData.Sound);
        Assert.False(BattleMainScript.Sound.GetSound("bgm").mute);
        Assert.True(on.activeSelf && !off.activeSelf);

        // After muting again, the scene is reloaded without resetting the saved records. The bgm
        // is still muted and the SoundOff key is shown, so the choice persists.
        Assert.True(Dungeon.Key(BattleKeyType.SoundOn));
        Assert.True(Engine.LoadScene("Scene_Battle"));
        Assert.True(Player.Frames(1));
        Assert.True(BattleMainScript.Sound.GetSound("bgm").mute);
        Assert.True(bsWindow.FindGuiObject("ButtomStatus/Key0/SoundOff").activeSelf);
        Play.NoErrors();
    }
}

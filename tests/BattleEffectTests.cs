/*
 * Checks three battle effects by starting a fresh battle with BattlePlay.Start, running frames
 * with Player.Frames and reading sprite and screen state. The light sprite around the hero grows
 * or shrinks toward its target and turns the dark overlay off when there is no light. A floating
 * message appears, slides left and is removed. A next-map tile lies on its cell with a texture
 * named after its type.
 */
using UnityEngine;
using Xunit;

/// <summary>G14: the light around the hero; G15: the floating message; G16: the next-map tile.</summary>
public class BattleEffectTests
{
    [Fact]
    public void LightGrowsToTheMapsWidthAndFollowsTheHero()
    {
        BattlePlay.Start(1);
        // The light is found by name among world objects and wrapped in a bsSprite so its width,
        // height and position can be read on each frame.
        bsSprite light = new bsSprite { gameObject = bsWindow.FindWorldObject("Light") };
        // The first frame shows the light 32 wide. After 15 frames LightWidth reads 250 while the
        // sprite is 400 square, so the sprite size and LightWidth are separate numbers.
        Assert.Equal(32, light.width);
        Assert.True(Player.Frames(15));
        Assert.Equal(250, BattleMap.LightWidth);
        Assert.Equal(400, light.width);
        Assert.Equal(400, light.height);
        Assert.True(bsWindow.MainCamera.Find("DarkSprite").activeSelf);

        // After the hero walks right onto the enemy's cell (2,3), the light's position is the
        // hero's position on that cell with 40 subtracted from y.
        Dungeon.Enemy(2, 3, 1);
        BattlePlay.Walk(BattleKeyType.Right);
        Assert.Equal(Dungeon.Hero.CharacterObject.xy - new Vector2(0, 40), light.xy);
        Assert.Equal(new Vector2(BattleMap.GetMapPositionX(2, 3), BattleMap.GetMapPositionY(2, 3) - 40), light.xy);
        Play.NoErrors();
    }

    [Fact]
    public void LightShrinksStepByStepAndNoLightMeansNoDark()
    {
        BattlePlay.Start(1);
        bsSprite light = new bsSprite { gameObject = bsWindow.FindWorldObject("Light") };
        Assert.True(Player.Frames(15));
        // Lowering LightWidth to 100 shrinks the sprite gradually rather than at once. One frame
        // takes it from 400 to 368, and 15 more leave it resting at 160.
        BattleMap.LightWidth = 100;
        Assert.True(Player.Frames(1));
        Assert.Equal(368, light.width);
        Assert.True(Player.Frames(15));
        Assert.Equal(160, light.width);

        // A negative LightWidth takes the sprite to width 0 within one frame and deactivates
        // DarkSprite.
        BattleMap.LightWidth = -1;
        Assert.True(Player.Frames(1));
        Assert.Equal(0, light.width);
        Assert.False(bsWindow.MainCamera.Find("DarkSprite").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void MessageShowsSlidesAwayAndIsGone()
    {
        BattlePlay.Start(1);
        // The message is first drawn at x 320, y 480. Twenty frames later it is still at y 480
        // with x below 320, and ten frames after that its "msg" gui object and its text are gone.
        BattleMessageScript.CreateMessage("てきが あらわれた");
        Assert.True(Player.Frames(1));
        Assert.Contains("320,480 てきが あらわれた", Player.ScreenText());
        Assert.True(Player.Frames(20));
        Assert.Contains(Player.ScreenText(), t => t.EndsWith(",480 てきが あらわれた") && int.Parse(t.Split(',')[0]) < 320);
        Assert.True(Player.Frames(10));
        Assert.Null(bsWindow.FindGuiObject("msg"));
        Assert.DoesNotContain(Player.ScreenText(), t => t.Contains("てきが あらわれた"));
        Play.NoErrors();
    }

    [Fact]
    public void NextMapTileLiesOnItsCellWithTheTypesTexture()
    {
        BattlePlay.Start(1);
        // The tile made for cell (3,1) with type "2" joins MoveMapList, sits at that cell's map
        // position and uses the object named "NextMap2". After Delete and one frame, the list is
        // empty.
        BattleMoveMapScript tile = BattleMoveMapScript.CreateMoveMap(3, 1, "2", 1, 1, 2);
        Assert.True(Player.Frames(1));
        Assert.Contains(tile, BattleMoveMapScript.MoveMapList);
        Assert.Equal(new Vector2(BattleMap.GetMapPositionX(3, 1), BattleMap.GetMapPositionY(3, 1)), tile.CharacterObject.xy);
        Assert.Equal("NextMap2", tile.sprite.SettingScript.gameObject.name);

        tile.Delete();
        Assert.True(Player.Frames(1));
        Assert.Empty(BattleMoveMapScript.MoveMapList);
        Play.NoErrors();
    }
}

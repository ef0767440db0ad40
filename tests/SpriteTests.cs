using UnityEngine;
using Xunit;

/// <summary>F2 bsSprite/bsSpriteScript, F11 bsAnimation, F12 bsSpriteAutoAnimationScript, F19 bsColorChanger.</summary>
public class SpriteTests
{
    /// <summary>
    /// A named texture of the given size; these sizes set every expected width, cell and rect
    /// below.
    /// </summary>
    static Texture2D Blank(string name, int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.name = name;
        return texture;
    }

    static SpriteRenderer Renderer(bsSprite sprite) { return sprite.gameObject.GetComponent<SpriteRenderer>(); }

    [Fact]
    public void SpriteTakesTextureSizeCellColourPivotShaderAndIsDeleted()
    {
        Play.Scene("Framework");
        bsSprite sprite = new bsSprite();
        sprite.CreateSprite(bsWindow.gui, Blank("dots", 64, 32));
        Assert.Same(bsWindow.gui, sprite.parent);
        // A sprite made under gui is put on layer 5.
        Assert.Equal(5, sprite.gameObject.layer);
        Assert.Equal(new Vector2(64, 32), new Vector2(sprite.width, sprite.height));

        // A 64x32 texture in a 2x1 grid gives 32x32 cells, so the width drops from 64 to the cell
        // width of 32.
        sprite.SetTexture(new bsTexture(Blank("cells", 64, 32), 2, 1));
        Assert.Equal(32, sprite.width);
        sprite.SetSize(100, 50);
        // Cell index 1 is the second cell, so the shown rect starts at x 32.
        sprite.SetUV(1);
        sprite.xy = new Vector2(200, 300);
        sprite.TexturePivot = new Vector2(0, 0);
        sprite.color = new Color(1, 0, 0, 1);
        sprite.ShaderType = bsShaderType.MaskIn;

        Assert.Equal(new Vector2(100, 50), new Vector2(sprite.width, sprite.height));
        Assert.Equal(new Rect(32, 0, 32, 32), Renderer(sprite).sprite.rect);
        // Pixels become units at 100 px a unit, with y flipped: (200,300) px is (2,-3) and 100x50
        // px is 1x0.5. With pivot (0,0), the top left of the bounds sits on xy.
        Bounds b = Renderer(sprite).bounds;
        Assert.Equal(new Vector3(2.0f, -3.0f, 0), new Vector3(b.min.x, b.max.y, 0));   // top left at (200,300) px
        Assert.Equal(new Vector3(1.0f, 0.5f, 0), b.size);
        Assert.Equal(new Color(1, 0, 0, 1), Renderer(sprite).color);
        Assert.Equal("bsSpriteMaterialMaskIn", Renderer(sprite).sharedMaterial.name);

        GameObject obj = sprite.gameObject;
        sprite.Delete();
        // Delete's removal shows only after a frame has run, so the checks wait one frame.
        Assert.True(Player.Frames(1));
        Assert.False(sprite.isCreate);
        Assert.Null(bsWindow.gui.transform.Find(obj.name));
        Play.NoErrors();
    }

    /// <summary>SetUV's three forms: cell (tu,tv) clamped to the grid, cell index counted along rows,
    /// and a free rectangle from the texture's top left or from the current cell's top left.</summary>
    [Fact]
    public void SetUVFormsPickCellsAndFreeRectangles()
    {
        Play.Scene("Framework");
        bsSprite sprite = new bsSprite();
        // A 90x60 texture in a 3x2 grid gives 30x30 cells. Rects count from the bottom left, but
        // cell rows count from the top, so row 1 is y 0 and row 0 is y 30.
        sprite.CreateSprite(bsWindow.gui, new bsTexture(Blank("grid", 90, 60), 3, 2));

        sprite.SetUV(2, 1);
        Assert.Equal(new Rect(60, 0, 30, 30), Renderer(sprite).sprite.rect);   // bottom right cell
        sprite.SetUV(9, -4);
        Assert.Equal(new Rect(60, 30, 30, 30), Renderer(sprite).sprite.rect);   // clamped to (2,0)
        // With 3 cells a row, index 4 is column 4 % 3 = 1 and row 4 / 3 = 1.
        sprite.SetUV(4);
        Assert.Equal(new Rect(30, 0, 30, 30), Renderer(sprite).sprite.rect);    // index 4 = (1,1)
        // Measured from the texture's top left, y from the bottom is 60 - 5 - 10 = 45.
        sprite.SetUV(10, 5, 20, 10, false);
        Assert.Equal(new Rect(10, 45, 20, 10), Renderer(sprite).sprite.rect);   // 5 px below the top edge
        sprite.SetUV(4);
        // Cell (1,1) starts at (30,30) from the texture's top. Adding (10,5) gives (40,35), so y
        // from the bottom is 60 - 35 - 10 = 15.
        sprite.SetUV(10, 5, 20, 10, true);
        Assert.Equal(new Rect(40, 15, 20, 10), Renderer(sprite).sprite.rect);   // inside cell (1,1)
        Play.NoErrors();
    }

    /// <summary>SetSpin turns the sprite (whole turns dropped); TurnX/TurnY mirror it about its own axes in place.</summary>
    [Fact]
    public void SpinAndFlipsTurnTheSpriteInPlace()
    {
        Play.Scene("Framework");
        bsSprite sprite = new bsSprite();
        // At (100,100) px with a top-left pivot, the 40x20 sprite spans (1,-1) to (1.4,-1.2)
        // units, with its centre at (1.2,-1.1).
        sprite.CreateSprite(bsWindow.gui, Blank("face", 40, 20));
        sprite.xy = new Vector2(100, 100);
        sprite.TexturePivot = new Vector2(0, 0);
        SpriteRenderer r = Renderer(sprite);

        // 450 less a whole turn is 90 degrees. The centre offset (0.2,-0.1) from the top left,
        // turned a quarter, becomes (0.1,0.2), which gives (1.1,-0.8).
        sprite.SetSpin(450);
        Assert.Equal(Quaternion.Euler(0, 0, 90), sprite.gameObject.transform.localRotation);
        Assert.Equal(new Vector3(1.1f, -0.8f, 0), r.bounds.center);   // turned a quarter about its top left
        sprite.SetSpin(0);

        // Mirroring about the pivot's x puts the centre 0.2 left of x 1 instead of right of it.
        sprite.TurnX(true);
        Assert.Equal(new Vector3(0.8f, -1.1f, 0), r.bounds.center);   // now drawn to the left of (100,100)
        sprite.TurnX(false);
        Assert.Equal(new Vector3(1.2f, -1.1f, 0), r.bounds.center);
        // TurnX is back off, so only y is mirrored: the centre is 0.1 above y -1.
        sprite.TurnY(true);
        Assert.Equal(new Vector3(1.2f, -0.9f, 0), r.bounds.center);   // now drawn above it
        Play.NoErrors();
    }

    /// <summary>A free-slice texture setting: the sprite shows the named slice and sizes against it.</summary>
    [Fact]
    public void FreeSliceShowsTheNamedRectangle()
    {
        Play.Scene("Framework");
        GameObject holder = bsWindow.CreateGameObject(bsWindow.gui, "sheet");
        bsTextureSettingScript setting = holder.AddComponent<bsTextureSettingScript>();
        setting.texture = Blank("sheet", 100, 80);
        setting.SliceType = bsSliceType.FreeSlice;
        // Two slices: the second is renamed and given its own rectangle, and the first keeps its
        // defaults.
        setting.AddSprite();
        setting.AddSprite();
        setting.GetSprite(1).SpriteName = "icon";
        setting.GetSprite(1).SpriteRect = new Rect(10, 20, 30, 40);

        bsSprite sprite = new bsSprite();
        sprite.CreateSprite(bsWindow.gui, setting);
        // Choosing the slice by name sets both the shown rect and the sprite's size.
        sprite.TextureSettingSliceID = "icon";
        Assert.Equal(new Rect(10, 20, 30, 40), Renderer(sprite).sprite.rect);   // 80 - 20 - 40 = 20 from the bottom
        Assert.Equal(new Vector2(30, 40), new Vector2(sprite.width, sprite.height));
        // An explicit size replaces the slice's size.
        sprite.SetSize(60, 20);
        Assert.Equal(new Vector2(60, 20), new Vector2(sprite.width, sprite.height));

        sprite.TextureSettingSliceID = "none";   // an unknown slice falls back to the first
        Assert.Equal("New Sprite", sprite.TextureSettingSliceID);
        // The first slice still covers the whole 100x80 texture.
        Assert.Equal(new Rect(0, 0, 100, 80), Renderer(sprite).sprite.rect);
        Play.NoErrors();
    }

    [Fact]
    public void AnimationPlaysCellsOnceStopsAndIsRemoved()
    {
        Play.Scene("Framework");
        bsAnimation animation = new bsAnimation();
        // A 120x40 texture in a 3x1 grid gives 40 px cells, so rect.x is 40 times the cell index.
        // Each cell lasts 2 frames, and the animation does not loop.
        bsAnimationScript script = animation.CreateAnimetion(bsWindow.gui, new bsTexture(Blank("boom", 120, 40), 3, 1), 2, false);
        SpriteRenderer renderer = script.GetComponent<SpriteRenderer>();
        Assert.Same(bsWindow.gui.transform, script.transform.parent);

        Assert.True(Player.Frames(3));   // frames 0,1 show cell 0, frame 2 cell 1
        Assert.Equal(40f, renderer.sprite.rect.x);
        // While stopped, the cell stays put however many frames run.
        animation.Stop();
        Assert.True(Player.Frames(5));
        Assert.Equal(40f, renderer.sprite.rect.x);
        animation.Play();
        Assert.True(Player.Frames(2));
        Assert.Equal(80f, renderer.sprite.rect.x);
        Assert.True(Player.Frames(3));   // the last cell's two frames, then the end
        // Unity's == reports a destroyed object as null, so this checks that the finished
        // animation removed itself.
        Assert.True(script == null);
        Play.NoErrors();
    }

    /// <summary>An animation from a texture setting plays the setting's frame table once and is removed.</summary>
    [Fact]
    public void AnimationFromSettingPlaysItsFrameTableOnce()
    {
        Play.Scene("Framework");
        // Smoke's cells are 30 px wide, so rect.x is 30 times the cell index.
        bsTextureSettingScript setting = Smoke();
        // Frame-table indexes run [row, column], so [0,1] is the middle of the single row.
        setting.GetAnimationData(0)[0, 1] = 3;   // the middle cell holds for 3 frames

        bsAnimation animation = new bsAnimation();
        bsAnimationScript script = animation.CreateAnimetion(bsWindow.gui, setting, new Vector3(50, 60, 0), new Vector2(20, 20), false);
        SpriteRenderer renderer = script.GetComponent<SpriteRenderer>();
        Assert.Equal(new Vector3(50, 60, 0), script.position);
        Assert.Equal(20, script.width);

        Assert.Equal(0f, renderer.sprite.rect.x);
        float[] cells = new float[4];
        for (int i = 0; i < cells.Length; i++)
        {
            Assert.True(Player.Frames(1));
            cells[i] = renderer.sprite.rect.x;
        }
        Assert.Equal(new float[] { 30, 30, 30, 60 }, cells);   // cell 0 is the frame it was made in
        Assert.True(Player.Frames(1));
        Assert.True(script == null);
        Play.NoErrors();
    }

    /// <summary>Stop holds every animation of the bsAnimation, those made from a texture setting too.</summary>
    [Fact]
    public void StopHoldsAnimationsFromSettings()
    {
        Play.Scene("Framework");
        bsTextureSettingScript setting = Smoke();
        bsAnimation animation = new bsAnimation();
        bsAnimationScript script = animation.CreateAnimetion(bsWindow.gui, setting, false);
        // Stopped right after being made, it stays on cell 0.
        animation.Stop();
        Assert.True(Player.Frames(5));
        Assert.True(script != null);
        Assert.Equal(0, script.TextureTU);
        animation.Play();
        // Played again, cells 1 and 2 take a frame each, and then the animation is removed.
        Assert.True(Player.Frames(3));
        Assert.True(script == null);
        Play.NoErrors();
    }

    /// <summary>Made with loop set, an animation starts its cells again instead of being removed.</summary>
    [Fact]
    public void LoopingAnimationsStartAgain()
    {
        Play.Scene("Framework");
        bsTextureSettingScript setting = Smoke();
        bsAnimation animation = new bsAnimation();
        // One frame a cell, with looping on.
        bsAnimationScript plain = animation.CreateAnimetion(bsWindow.gui, new bsTexture(Blank("boom", 120, 40), 3, 1), 1, true);
        bsAnimationScript fromSetting = animation.CreateAnimetion(bsWindow.gui, setting, true);

        Assert.True(Player.Frames(4));
        Assert.True(plain != null);
        Assert.Equal(0, plain.TextureTU);         // cells 0, 1, 2, then 0 again
        Assert.True(fromSetting != null);
        Assert.Equal(1, fromSetting.TextureTU);   // 0 when made, then 1, 2, 0, 1
        Play.NoErrors();
    }

    /// <summary>A texture setting of 3 cells with its animation data.</summary>
    static bsTextureSettingScript Smoke()
    {
        // AddAnimationData adds table 0 with every count at 1, so each cell lasts one frame unless
        // changed.
        bsTextureSettingScript setting = bsWindow.CreateGameObject(bsWindow.gui, "smoke").AddComponent<bsTextureSettingScript>();
        setting.texture = Blank("smoke", 90, 30);
        setting.TextureCountX = 3;
        setting.AddAnimationData();
        return setting;
    }

    /// <summary>
    /// One row of 10x10 cells. The setting's table 0 is named "walk" so the auto animation can find
    /// it.
    /// </summary>
    static bsSprite AutoSprite(int cells, out bsTextureSettingScript setting)
    {
        setting = bsWindow.CreateGameObject(bsWindow.gui, "walk").AddComponent<bsTextureSettingScript>();
        setting.texture = Blank("walk", cells * 10, 10);
        setting.TextureCountX = cells;
        setting.AddAnimationData();
        setting.GetAnimationData(0).AnimationName = "walk";
        bsSprite sprite = new bsSprite();
        sprite.CreateSprite(bsWindow.gui, setting);
        return sprite;
    }

    /// <summary>
    /// Records TextureTU after each frame, one entry a frame.
    /// </summary>
    static int[] Cells(bsSprite sprite, int frames)
    {
        int[] cells = new int[frames];
        for (int i = 0; i < frames; i++)
        {
            Assert.True(Player.Frames(1));
            cells[i] = sprite.SpriteScript.TextureTU;
        }
        return cells;
    }

    [Fact]
    public void AutoAnimationLoopsThroughTheSettingsCells()
    {
        Play.Scene("Framework");
        bsTextureSettingScript setting;
        bsSprite sprite = AutoSprite(4, out setting);
        bsSpriteAutoAnimationScript auto = sprite.gameObject.AddComponent<bsSpriteAutoAnimationScript>();
        auto.AnimationFrameDataName = "walk";
        // Start 0, count 4, no turning. The first frame already moves on to cell 1, and after cell
        // 3 it wraps to 0.
        auto.SetAutoAnimationX(0, 4, false);

        Assert.Equal(new[] { 1, 2, 3, 0, 1 }, Cells(sprite, 5));
        Assert.Same(auto, sprite.AutoAnimation);
        Play.NoErrors();
    }

    /// <summary>Turn (ping-pong), speed (negative = slower, frame table counts), start and count, one-shot end.</summary>
    [Fact]
    public void AutoAnimationTurnsSlowsDownAndEnds()
    {
        Play.Scene("Framework");
        bsTextureSettingScript setting;
        bsSprite turn = AutoSprite(4, out setting);
        bsSpriteAutoAnimationScript auto = turn.gameObject.AddComponent<bsSpriteAutoAnimationScript>();
        // When turning, it runs back from the last cell without repeating it, then forward again
        // from 0.
        auto.SetAutoAnimationX(0, 4, true);
        Assert.Equal(new[] { 1, 2, 3, 2, 1, 0, 1 }, Cells(turn, 7));

        bsSprite slow = AutoSprite(4, out setting);
        // Cell 2 (row 0, column 2) now has a table count of 2.
        setting.GetAnimationData(0)[0, 2] = 2;
        auto = slow.gameObject.AddComponent<bsSpriteAutoAnimationScript>();
        auto.AnimationSpeed = -2;   // half speed: a table count of 1 lasts 2 frames
        // The range is cells 1-2, and cell 1 shows at once. At half speed, cell 1 lasts 1x2 frames
        // and cell 2 lasts 2x2 = 4 frames, then it wraps to 1.
        auto.SetAutoAnimationX(1, 2, false);
        Assert.Equal(1, slow.SpriteScript.TextureTU);
        Assert.Equal(new[] { 1, 2, 2, 2, 2, 1 }, Cells(slow, 6));

        bsSprite once = AutoSprite(3, out setting);
        auto = once.gameObject.AddComponent<bsSpriteAutoAnimationScript>();
        auto.SetAutoAnimationX(0, 3, false);
        // With isLoop off, the sprite's object is removed after the last cell.
        auto.isLoop = false;
        Assert.Equal(new[] { 1, 2 }, Cells(once, 2));
        Assert.True(Player.Frames(1));
        // A destroyed gameObject compares equal to null.
        Assert.False(once.gameObject != null);
        Play.NoErrors();
    }

    [Fact]
    public void ColorChangerBouncesEachChannelBetweenItsLimits()
    {
        Play.Scene("Framework");
        bsSprite sprite = new bsSprite();
        sprite.CreateSprite(bsWindow.gui, Blank("glow", 8, 8));
        sprite.gameObject.AddComponent<bsColorChanger>();
        bsFps.FpsValue = 1000;   // 257 frames without waiting for real time

        // every channel (all in use by default) moves 20/2550 a frame from 0 up to 1 and back down to 0
        float[] at = new float[258];
        for (int i = 1; i < at.Length; i++)
        {
            Assert.True(Player.Frames(1));
            at[i] = Renderer(sprite).color.r;
        }
        // Going up, frame 127 gives 2540/2550, and frame 128 would pass 1 so it stops at 1. Going
        // down, 2550/20 = 127.5 steps, so frame 256 reaches 0 and frame 257 turns up again.
        Assert.Equal(new[] { 20 / 2550f, 1f, 2530 / 2550f, 0f, 20 / 2550f }, new[] { at[1], at[128], at[129], at[256], at[257] });
        Assert.Equal(new Color(at[257], at[257], at[257], at[257]), Renderer(sprite).color);
        Play.NoErrors();
    }
}

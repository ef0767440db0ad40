using UnityEngine;
using Xunit;

/// <summary>F21 texture groups: bsPackingTextureScript (groups, settings, packing into an atlas, sprites
/// re-textured), bsTextureSettingScript (grid, slices, animation data), bsTexture (load, triangle);
/// F2's sprites made from a texture setting or a packing group.</summary>
public class TextureGroupTests
{
    /// <summary>The root scene with the groups a scene holds before the root wakes (and packs them):
    /// "Chara" (packed: hero 64x32 in 2x1 cells, coin 32x32) and "Plain" (not packed: tile 16x16).</summary>
    static void Scene()
    {
        // The groups are made inside the scene so they exist before the root wakes and packs them.
        Engine.RegisterScene("FrameworkTextures", () =>
        {
            Scenes.Root(Scenes.Width, Scenes.Height);
            bsPackingTextureScript chara = bsPackingTextureScript.CreateGroup("Chara");
            chara.CreateTextureSetting(Blank("hero", 64, 32), "hero", 2, 1);
            chara.CreateTextureSetting(Blank("coin", 32, 32), "coin", 1, 1);
            bsPackingTextureScript plain = bsPackingTextureScript.CreateGroup("Plain");
            // An unpacked group draws its textures as they are, with no atlas.
            plain.isPacking = false;
            plain.CreateTextureSetting(Blank("tile", 16, 16), "tile", 1, 1);
        });
        Play.Scene("FrameworkTextures");
    }

    static Texture2D Blank(string name, int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.name = name;
        return texture;
    }

    static Sprite Shown(bsSprite sprite) { return sprite.gameObject.GetComponent<SpriteRenderer>().sprite; }

    [Fact]
    public void GroupsArePackedAndSpritesDrawFromTheAtlas()
    {
        Scene();
        bsPackingTexture atlas = bsGame.GetPackingTexture("Chara");
        // hero and coin share one atlas.
        Assert.Equal(2, atlas.TextureCount);
        bsTextureSettingScript hero = bsGame.GetTextureSetting("Chara", "hero");
        Assert.Equal("Chara", hero.GroupName);
        // This is where hero sits in the atlas; its cell rects are offset from here.
        bsPackingTextureData place = atlas.GetPackingTextureData(hero.texture);

        bsSprite sprite = new bsSprite();
        sprite.CreateSprite(bsWindow.world, hero);
        // Cell (1,0) of hero's 2x1 grid of 32x32 cells is 32 px right of hero's place, at the same
        // y since there is one row.
        sprite.SetUV(1, 0);
        Assert.Same(atlas.PackingTexture, Shown(sprite).texture);
        Assert.Equal(new Rect(place.x + 32, place.y, 32, 32), Shown(sprite).rect);
        Assert.Equal(32, sprite.width);

        bsSprite tile = new bsSprite();
        tile.CreateSprite(bsWindow.world, bsGame.GetTextureSetting("Plain", "tile"));
        // An unpacked group has no atlas, so its sprites keep the setting's own texture.
        Assert.Null(bsGame.GetPackingTexture("Plain"));
        Assert.Same(tile.SettingScript.texture, Shown(tile).texture);

        // a setting added later: packing again re-textures the group's sprites, keeping their cells
        bsPackingTextureScript group = bsGame.GetPackingTextureGroup("Chara");
        group.CreateTextureSetting(Blank("gem", 128, 64), "gem", 1, 1);
        // Repacking can move hero, so its place is read again below.
        bsPackingTexture repacked = group.UpdatePackTexture(true);
        Assert.Equal(3, repacked.TextureCount);
        Assert.Same(repacked.PackingTexture, Shown(sprite).texture);
        place = repacked.GetPackingTextureData(hero.texture);
        Assert.Equal(new Rect(place.x + 32, place.y, 32, 32), Shown(sprite).rect);
        Assert.NotNull(bsGame.GetTextureSetting("Chara", "gem"));
        Play.NoErrors();
    }

    /// <summary>A sprite made from one of a group's textures, then moved onto the group's atlas.</summary>
    [Fact]
    public void SetPackingGroupMovesASpriteOntoTheAtlas()
    {
        Scene();
        bsTextureSettingScript hero = bsGame.GetTextureSetting("Chara", "hero");
        bsSprite sprite = new bsSprite();
        // The sprite is made from hero's raw texture. SetPackingGroup then finds that texture in
        // the group's atlas.
        sprite.CreateSprite(bsWindow.world, hero.texture);
        sprite.SetPackingGroup("Chara");
        sprite.SetUV(1, 0);

        bsPackingTexture atlas = bsGame.GetPackingTexture("Chara");
        bsPackingTextureData place = atlas.GetPackingTextureData(hero.texture);
        Assert.Same(atlas.PackingTexture, Shown(sprite).texture);
        Assert.Equal(new Rect(place.x + 32, place.y, 32, 32), Shown(sprite).rect);
        Play.NoErrors();
    }

    /// <summary>Settings: the grid is at least 1x1 and resizes the frame tables; slices by index and name
    /// (a setting with none gets the whole texture); bsTexture loads from Resources and draws triangles.</summary>
    [Fact]
    public void SettingsGridSlicesAnimationDataAndTextures()
    {
        Scene();
        bsTextureSettingScript setting = bsGame.GetTextureSetting("Chara", "coin");
        setting.AddAnimationData();
        setting.GetAnimationData(0)[0, 0] = 5;
        // The grid never goes below 1.
        setting.TextureCountX = 0;
        Assert.Equal(1, setting.TextureCountX);
        setting.TextureCountX = 4;
        // Growing the grid to 4x2 grows the frame table, and the new entries count 1.
        setting.TextureCountY = 2;
        bsSpriteAnimationFrameCount frames = setting.GetAnimationData("New Animation");
        Assert.Equal(new Vector2(4, 2), new Vector2(frames.TextureCountX, frames.TextureCountY));
        // Indexes run [row, column], so [1,3] is the last cell of a 4x2 grid.
        Assert.Equal(1, frames[1, 3]);
        Assert.Null(setting.GetAnimationData(1));
        bsSpriteAnimationFrameCount row = new bsSpriteAnimationFrameCount();
        // Setting X before Y still gives a full table.
        row.TextureCountX = 3;   // Y not given yet
        row.TextureCountY = 2;
        Assert.Equal(1, row[1, 2]);

        // Start gave coin one slice covering its whole 32x32 texture.
        Assert.Equal(1, setting.SpriteCount);   // given at Start
        Assert.Equal(new Rect(0, 0, 32, 32), setting.GetSprite("New Sprite").SpriteRect);
        setting.AddSprite();
        setting.DeleteSprite(0);
        Assert.Equal(1, setting.SpriteCount);
        setting.DeleteAllSprite();
        Assert.Null(setting.GetSprite(0));
        // GetTexture shares the setting's texture and carries its grid.
        bsTexture copy = setting.GetTexture();
        Assert.Same(setting.texture, copy.texture);
        Assert.Equal(4, copy.TextureCountX);
        bsTextureSettingScript blank = bsWindow.CreateGameObject(bsWindow.gui, "blank").AddComponent<bsTextureSettingScript>();
        Assert.True(Player.Frames(1));   // no texture yet: Start still gives it its first slice
        Assert.Equal("New Sprite", blank.GetSprite(0).SpriteName);

        // Loaded from Resources by path, with 4x2 cells.
        bsTexture box = new bsTexture("BaseScript/Texture/BoxTexture", 4, 2);
        Assert.Equal(new Vector2(256, 256), new Vector2(box.texture.width, box.texture.height));
        Assert.Equal(new Vector2(4, 2), new Vector2(box.TextureCountX, box.TextureCountY));
        // A missing resource makes LoadTexture return false.
        Assert.False(new bsTexture().LoadTexture("BaseScript/Texture/Nothing"));

        // points from the top left; the texture keeps the same margin on both sides when sized from them
        Texture2D triangle = bsTexture.CreateTriangle(new[] { new Vector2(2, 2), new Vector2(8, 2), new Vector2(2, 8) }, -1, -1);
        Assert.Equal(new Vector2(10, 10), new Vector2(triangle.width, triangle.height));
        // GetPixel counts y from the bottom, so y from the top maps to 10 - 1 - y. The long side
        // runs along x + y = 10: (3,3) sums to 6 and is inside, (7,7) sums to 14 and is outside.
        Assert.Equal(1f, triangle.GetPixel(3, 10 - 1 - 3).a);   // inside, near the right angle
        Assert.Equal(0f, triangle.GetPixel(7, 10 - 1 - 7).a);   // beyond the long side
        Assert.Equal(0f, triangle.GetPixel(0, 10 - 1 - 0).a);
        Play.NoErrors();
    }
}

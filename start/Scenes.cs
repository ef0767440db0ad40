/*
 * Registers a builder for each of four scene names with Engine and builds those scenes in code.
 * Root gives each scene a bsRootScript object with World, Gui and two cameras; each builder then
 * adds silent sound sources, blank sprites, font and text windows and the scene's main script.
 * Builders run inside Engine.LoadScene, which wakes scripts without [ExecuteInEditMode] only after
 * the builder returns, so such scripts find every object already in place. Lookups through
 * bsWindow work during a build because Root's objects already exist and references left from the
 * previous scene compare equal to null.
 */
using UnityEngine;

/// <summary>
/// The scenes, built as the engine would load them: only the objects that each scene's scripts
/// look up, made through the framework's own calls, with blank placeholder textures and sounds.
/// Scenes that no script of the game runs in (Scene_Title, Scene_UserNameSetting, Scene_Ending)
/// have no builder.
/// </summary>
public static class Scenes
{
    public const string First = "Logo";
    /// <summary>
    /// The design size in pixels, passed to Root and also used for the camera position and the
    /// full-screen cover sprites.
    /// </summary>
    public const int Width = 640;
    public const int Height = 960;
    /// <summary>
    /// The layer for Gui, GuiCamera and every group built on the Gui side. bsWindow.SetParent
    /// copies a parent's layer onto new objects, and Player.ScreenText picks the GUI camera for a
    /// text whose layer equals the GuiCamera's layer.
    /// </summary>
    public const int GuiLayer = 5;

    public static void Register()
    {
        // A scene name that is asked for but not registered here stops the run: Engine records it
        // as MissingScene and RunFrame returns false.
        Engine.RegisterScene("Logo", Logo);
        Engine.RegisterScene("GameStart", GameStart);
        Engine.RegisterScene("Scene_Battle", Battle);
        Engine.RegisterScene("Scene_GameClear", GameClear);
    }

    /// <summary>The root every scene has: bsRootScript, World, Gui and the two cameras.</summary>
    public static GameObject Root(int width, int height)
    {
        // With the screen set to the design size, a call to bsWindow.SetWindowSize with the same
        // width and height finds equal ratios: 640*960 is not greater than 960*640, so the canvas
        // stays 640×960 with zero margins.
        Screen.SetResolution(width, height, false);
        GameObject root = new GameObject("Root");
        bsRootScript script = root.AddComponent<bsRootScript>();
        script.WindowWidth = width;
        script.WindowHeight = height;
        // These four child names are the ones bsWindow.Init looks up under the root. World is on
        // layer 0 and Gui on GuiLayer.
        Child(root, "World", 0);
        Child(root, "Gui", GuiLayer);
        // Unity's Camera.main looks for an active camera carrying the "MainCamera" tag.
        Camera(root, "MainCamera", 0).tag = "MainCamera";
        Camera(root, "GuiCamera", GuiLayer);
        return root;
    }

    static GameObject Child(GameObject parent, string name, int layer)
    {
        GameObject obj = new GameObject(name);
        obj.layer = layer;
        // SetParent(Transform) keeps the world position, so the new object stays at the world
        // origin. The layer is set by hand because this path does not go through
        // bsWindow.SetParent, which would copy the parent's layer.
        obj.transform.SetParent(parent.transform);
        return obj;
    }

    static GameObject Camera(GameObject root, string name, int layer)
    {
        GameObject obj = Child(root, name, layer);
        obj.AddComponent<Camera>();
        obj.AddComponent<bsCameraScript>();
        // This centres the camera on the design area: 640/200 = 3.2 and -960/200 = -4.8 units is
        // the middle of a 640×960 area at 100 pixels per unit with y going down (the conversion
        // bsWindow.CreatePrefab uses), set 10 units back from z = 0.
        obj.transform.position = new Vector3(Width / 200f, -Height / 200f, -10);
        return obj;
    }

    /// <summary>"Sound": bsSoundScript over silent clips of two seconds.</summary>
    static GameObject Sound(GameObject root, params string[] names)
    {
        GameObject sound = Child(root, "Sound", 0);
        foreach (string name in names)
        {
            AudioSource source = Child(sound, name, 0).AddComponent<AudioSource>();
            // 2 * 44100 samples at 44100 Hz make a mono clip 2 seconds long.
            source.clip = AudioClip.Create(name, 2 * 44100, 1, 44100, false);
            // The match is case-sensitive. The battle's "bgm" and "bgm_last" pass StartsWith,
            // while "Bgm" in the other scenes needs the second test.
            source.loop = name.StartsWith("bgm") || name == "Bgm";
        }
        sound.AddComponent<bsSoundScript>();
        return sound;
    }

    static bsTextWindow TextWindow(GameObject parent, string name)
    {
        // The window is made with new, not AddComponent; CreateTextWindow builds its GameObject
        // under parent, which is then renamed.
        bsTextWindow window = new bsTextWindow();
        window.CreateTextWindow(parent);
        window.gameObject.name = name;
        window.AutoTextTime = 30;
        return window;
    }

    static void Logo()
    {
        GameObject root = Root(Width, Height);
        bsSprite screen = new bsSprite();
        screen.CreateSprite(bsWindow.gui, bsGame.BoxTexture);
        screen.gameObject.name = "ScreenSprite";
        // The sprite starts fully transparent (alpha 0).
        screen.color = new Color(1, 1, 1, 0);
        Sound(root, "LogoCall");
        Child(root, "LogoMain", 0).AddComponent<LogoMainScript>();
    }

    static void GameStart()
    {
        GameObject root = Root(Width, Height);
        Sound(root, "Bgm");
        TextWindow(bsWindow.gui, "TextWindow");
        Child(root, "GameStartMain", 0).AddComponent<GameStartMainScript>();
    }

    static void GameClear()
    {
        GameObject root = Root(Width, Height);
        Sound(root, "Bgm");
        TextWindow(bsWindow.gui, "TextWindow");
        // Background0 and Background1 are handed to GameClearMainScript below rather than found by
        // name.
        GameObject[] backgrounds = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            bsSprite background = new bsSprite();
            background.CreateSprite(bsWindow.gui, bsGame.BoxTexture);
            background.gameObject.name = "Background" + i;
            backgrounds[i] = background.gameObject;
        }
        GameClearMainScript main = Child(root, "GameClearMain", 0).AddComponent<GameClearMainScript>();
        // Sets the private instance field named "Background" by reflection. The name must match
        // that field exactly, or GetField gives null and SetValue throws. For a script without
        // [ExecuteInEditMode], this runs before it wakes at the end of LoadScene.
        typeof(GameClearMainScript).GetField("Background", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(main, backgrounds);
    }

    /// <summary>The battle. BattleMainScript sits on the root, so it wakes right after bsRootScript.</summary>
    static void Battle()
    {
        GameObject root = Root(Width, Height);
        root.AddComponent<BattleMainScript>();
        Textures();
        Sound(root, "bgm", "bgm_last", "GameOver", "GameClear", "Lvup", "Button", "ItemGet", "Trap", "Bomb", "Atk", "UseItem", "UseStickItem");
        Child(root, "TitleStore", 0).AddComponent<TitleStoreScript>();
        Child(root, "ScoreManager", 0).AddComponent<MyGooglePlayGamesScript>();
        Child(root, "Nend_Item", 0).AddComponent<MyNendScript>();
        Child(root, "Nend_GameOver", 0).AddComponent<MyNendScript>();

        // world: the map, the fire the hero throws and the light around the hero
        GameObject map = Child(bsWindow.world, "MapObject", 0);
        Sprite(map, "Fire", 0, 0, 40, 40).SetActive(false);
        Sprite(bsWindow.world, "Light", 0, 0, 80, 80).AddComponent<BattleLightScript>();
        foreach (string name in new[] { "DarkSprite", "EyeSprite", "Flash" })
        {
            // These covers are children of the main camera, so they follow it. Placed at
            // (-Width/2, -Height/2), a Width×Height sprite spans the whole view around the
            // camera's centre.
            GameObject cover = Sprite(bsWindow.MainCamera.gameObject, name, -Width / 2, -Height / 2, Width, Height);
            cover.SetActive(name == "DarkSprite");
        }

        // gui: keys and the text window at the bottom, the hero's status at the top
        GameObject bottom = Child(bsWindow.gui, "ButtomStatus", GuiLayer);
        bsTextWindow text = TextWindow(bottom, "TextWindow");
        text.position = new Vector3(20, 560, 0);
        // Only key layout 0 is built. BattleKeyType's names become the child names, so paths of
        // the form ButtomStatus/Key0/<name> resolve.
        GameObject keys = Child(bottom, "Key0", GuiLayer);
        string[] keyNames = System.Enum.GetNames(typeof(BattleKeyType));
        for (int i = 0; i < keyNames.Length; i++)
        {
            // There are five keys per row, 120 pixels apart: index 4 (ButtonA) sits at (500, 700)
            // and index 5 (ButtonB) at (20, 820). Each key gets a BoxCollider2D, whose centre
            // Player.Touch aims at before falling back to the renderer.
            Sprite(keys, keyNames[i], 20 + (i % 5) * 120, 700 + (i / 5) * 120, 100, 100).AddComponent<BoxCollider2D>();
        }
        GameObject status = Child(bsWindow.gui, "PlayerStatus", GuiLayer);
        Font(status, "PlayerNameText", 20, 10);
        Font(status, "PlayerLvText", 240, 10);
        Font(status, "TurnCountText", 360, 10);
        Font(status, "ScoreText", 500, 10);
        string[] groups = { "PlayerHp", "PlayerSp", "PlayerExp" };
        for (int i = 0; i < groups.Length; i++)
        {
            GameObject group = Child(status, groups[i], GuiLayer);
            Font(group, "Text", 20 + i * 200, 50);
            // PlayerExp gets only its text, while PlayerHp and PlayerSp also get a Gauge.
            if (groups[i] != "PlayerExp")
            {
                bsGaugeSprite gauge = new bsGaugeSprite();
                gauge.CreateGaugeSprite(group);
                gauge.gameObject.name = "Gauge";
            }
        }
        Sprite(status, "PoisonIcon", 600, 50, 30, 30);

        // windows: items and skills, game over, select
        GameObject itemWindow = Child(bsWindow.gui, "ItemWindow", GuiLayer);
        Window(itemWindow);
        itemWindow.AddComponent<BattleItemWindowScript>();
        GameObject gameOver = Child(bsWindow.gui, "GameOverWindow", GuiLayer);
        GameObject gameOverWindow = Window(gameOver);
        string[] menu = { "もういちど", "タイトルへ", "おわる" };
        for (int i = 0; i < menu.Length; i++)
        {
            GameObject item = Font(gameOverWindow, "Menu" + i, 80, 300 + i * 80);
            // The text is set before the renderer's bounds are read below, so the collider matches
            // this text's extent.
            item.GetComponent<bsFontSpriteScript>().text = menu[i];
            // touched over its text (BattleGameOverScript: bsTouch.GetTouchObject of the item)
            Bounds bounds = item.GetComponent<Renderer>().bounds;
            BoxCollider2D box = item.AddComponent<BoxCollider2D>();
            box.size = bounds.size;
            // bounds.center is in world space, which is why it is converted into the item's local
            // space for the offset.
            box.offset = item.transform.InverseTransformPoint(bounds.center);
        }
        gameOver.AddComponent<BattleGameOverScript>();
        // BattleSelectWindowScript finds this window as Gui's "SelectWindow/Window". Window leaves
        // it inactive, so isOpen starts false.
        Window(Child(bsWindow.gui, "SelectWindow", GuiLayer));
    }

    /// <summary>A closed window (a blank sprite) with its selection frame "Select".</summary>
    static GameObject Window(GameObject parent)
    {
        GameObject window = Sprite(parent, "Window", 0, 0, Width, 700);
        Sprite(window, "Select", 30, 100, 280, 40);
        // The window is switched off after its Select child is made, so the window and its frame
        // start hidden together.
        window.SetActive(false);
        return window;
    }

    /// <summary>The texture groups MapTexture and DotTexture, blank placeholder art.</summary>
    static void Textures()
    {
        bsPackingTextureScript mapTexture = bsPackingTextureScript.CreateGroup("MapTexture");
        // These are map-1 through map4 (six textures), with NextMap0 through NextMap3 below. Every
        // blank in this method measures 32 pixels per unit of its last two arguments; for example,
        // player0 is 64×128 with 2 and 4.
        for (int i = -1; i <= 4; i++) { mapTexture.CreateTextureSetting(Blank("map" + i, 32, 32), "map" + i, 1, 1); }
        for (int i = 0; i <= 3; i++) { mapTexture.CreateTextureSetting(Blank("NextMap" + i, 32, 32), "NextMap" + i, 1, 1); }
        bsPackingTextureScript dotTexture = bsPackingTextureScript.CreateGroup("DotTexture");
        dotTexture.CreateTextureSetting(Blank("player0", 64, 128), "player0", 2, 4);
        dotTexture.CreateTextureSetting(Blank("EnemySummon", 128, 32), "EnemySummon", 4, 1);
        dotTexture.GetTextureSetting("EnemySummon").AddAnimationData();   // its frame table: one frame a cell
        for (int i = 0; i <= 4; i++) { dotTexture.CreateTextureSetting(Blank("ItemBox" + i, 64, 32), "ItemBox" + i, 2, 1); }
        GameObject enemy = Child(dotTexture.gameObject, "Enemy", 0);
        // Makes enemy0 to enemy30 (31 textures). Each is found under the group by name right after
        // it is made and moved into the Enemy child; SetParent(Transform) keeps its world
        // position.
        for (int i = 0; i <= 30; i++)
        {
            dotTexture.CreateTextureSetting(Blank("enemy" + i, 64, 32), "enemy" + i, 2, 1);
            dotTexture.transform.Find("enemy" + i).SetParent(enemy.transform);
        }
    }

    static Texture2D Blank(string name, int width, int height)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.name = name;
        return texture;
    }

    /// <summary>A blank sprite of the given size, its top left corner at a local position (pixels).</summary>
    static GameObject Sprite(GameObject parent, string name, int x, int y, int width, int height)
    {
        bsSprite sprite = new bsSprite();
        sprite.CreateSprite(parent, Blank(name, width, height));
        sprite.gameObject.name = name;
        sprite.TexturePivot = Vector2.zero;
        sprite.xy = new Vector2(x, y);
        return sprite.gameObject;
    }

    static GameObject Font(GameObject parent, string name, int x, int y)
    {
        bsFontSprite font = new bsFontSprite();
        font.CreateFontSprite(parent);
        font.gameObject.name = name;
        font.xy = new Vector2(x, y);
        return font.gameObject;
    }
}

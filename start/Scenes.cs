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
    public const int Width = 640;
    public const int Height = 960;
    public const int GuiLayer = 5;

    public static void Register()
    {
        Engine.RegisterScene("Logo", Logo);
        Engine.RegisterScene("GameStart", GameStart);
        Engine.RegisterScene("Scene_GameClear", GameClear);
    }

    /// <summary>The root every scene has: bsRootScript, World, Gui and the two cameras.</summary>
    public static GameObject Root(int width, int height)
    {
        Screen.SetResolution(width, height, false);
        GameObject root = new GameObject("Root");
        bsRootScript script = root.AddComponent<bsRootScript>();
        script.WindowWidth = width;
        script.WindowHeight = height;
        Child(root, "World", 0);
        Child(root, "Gui", GuiLayer);
        Camera(root, "MainCamera", 0).tag = "MainCamera";
        Camera(root, "GuiCamera", GuiLayer);
        return root;
    }

    static GameObject Child(GameObject parent, string name, int layer)
    {
        GameObject obj = new GameObject(name);
        obj.layer = layer;
        obj.transform.SetParent(parent.transform);
        return obj;
    }

    static GameObject Camera(GameObject root, string name, int layer)
    {
        GameObject obj = Child(root, name, layer);
        obj.AddComponent<Camera>();
        obj.AddComponent<bsCameraScript>();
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
            source.clip = AudioClip.Create(name, 2 * 44100, 1, 44100, false);
            source.loop = name.StartsWith("bgm") || name == "Bgm";
        }
        sound.AddComponent<bsSoundScript>();
        return sound;
    }

    static bsTextWindow TextWindow(GameObject parent, string name)
    {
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
        GameObject[] backgrounds = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            bsSprite background = new bsSprite();
            background.CreateSprite(bsWindow.gui, bsGame.BoxTexture);
            background.gameObject.name = "Background" + i;
            backgrounds[i] = background.gameObject;
        }
        GameClearMainScript main = Child(root, "GameClearMain", 0).AddComponent<GameClearMainScript>();
        typeof(GameClearMainScript).GetField("Background", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(main, backgrounds);
    }
}

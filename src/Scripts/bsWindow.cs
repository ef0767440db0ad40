/*
 * Holds static references to the scene's bsRootScript object, its World and Gui children and its
 * two cameras. Init fills them, and each getter calls Init again whenever its field reads null; a
 * destroyed Unity object reads null too, so references into an unloaded scene are looked up
 * afresh. SetWindowSize stores the design size, works out the visible canvas and the four margins
 * from the screen's aspect ratio, then sizes both cameras. The Find helpers resolve paths under
 * root, Gui or World, and the Create helpers make objects and parent them, under World when no
 * parent is given.
 */
using UnityEngine;

/// <summary>
/// ウィンドウ管理
/// ルート(bsRootScript)とその下のワールド、GUI、カメラの参照、ウィンドウサイズ、オブジェクトの検索と生成
/// </summary>
public static class bsWindow
{
    /// <summary>
    /// ウィンドウの開いてない部分(画面と設計サイズの比率の差で余った部分)の表示方法
    /// </summary>
    public enum HiddenMode
    {
        /// <summary>
        /// 黒く塗りつぶす
        /// </summary>
        Black,

        /// <summary>
        /// グレーにする
        /// </summary>
        Gray,

        /// <summary>
        /// テクスチャ(HiddenTextre1, HiddenTextre2)を貼る
        /// </summary>
        Texture,
    }

    #region 参照

    /// <summary>
    /// ワールドオブジェクトの名前(ルートの子)
    /// </summary>
    private const string WorldName = "World";

    /// <summary>
    /// GUIオブジェクトの名前(ルートの子)
    /// </summary>
    private const string GuiName = "Gui";

    /// <summary>
    /// メインカメラの名前(ルートの子)
    /// </summary>
    private const string MainCameraName = "MainCamera";

    /// <summary>
    /// GUIカメラの名前(ルートの子)
    /// </summary>
    private const string GuiCameraName = "GuiCamera";

    /// <summary>
    /// Filled by Init and read only through the getters below, so an unset or destroyed reference
    /// is looked up again on its next use.
    /// </summary>
    private static bsRootScript rootScript;
    private static GameObject rootObject;
    private static GameObject worldObject;
    private static GameObject guiObject;
    private static bsCameraScript mainCamera;
    private static bsCameraScript guiCamera;

    /// <summary>
    /// bsRootScript (Init前に呼ばれた場合はここで検索する)
    /// </summary>
    public static bsRootScript RootScript
    {
        get
        {
            // While the scene has no bsRootScript, Init finds nothing and returns early, so each
            // access searches again and gives null.
            if (rootScript == null)
            {
                Init();
            }
            return rootScript;
        }
    }

    /// <summary>
    /// ルートオブジェクト (bsRootScriptを持つオブジェクト)
    /// </summary>
    public static GameObject root
    {
        get
        {
            if (rootObject == null)
            {
                Init();
            }
            return rootObject;
        }
    }

    /// <summary>
    /// ワールドオブジェクト (ワールド上のオブジェクトの親)
    /// </summary>
    public static GameObject world
    {
        get
        {
            // If Init finds the root but no child named World, this field stays null and every
            // access reruns the whole of Init.
            if (worldObject == null)
            {
                Init();
            }
            return worldObject;
        }
    }

    /// <summary>
    /// GUIオブジェクト (GUIのオブジェクトの親)
    /// </summary>
    public static GameObject gui
    {
        get
        {
            if (guiObject == null)
            {
                Init();
            }
            return guiObject;
        }
    }

    /// <summary>
    /// メインカメラ (ワールドを写す)
    /// </summary>
    public static bsCameraScript MainCamera
    {
        get
        {
            if (mainCamera == null)
            {
                Init();
            }
            return mainCamera;
        }
    }

    /// <summary>
    /// GUIカメラ (GUIを写す)
    /// </summary>
    public static bsCameraScript GuiCamera
    {
        get
        {
            if (guiCamera == null)
            {
                Init();
            }
            return guiCamera;
        }
    }

    /// <summary>
    /// 終了したかどうか
    /// </summary>
    public static bool isQuit
    {
        // RootScript is checked for null first because it is null when the scene has no
        // bsRootScript; in that case isQuit reads false.
        get { return RootScript != null && RootScript.isQuit; }
    }

    #endregion

    #region ウィンドウサイズ

    /// <summary>
    /// These stay zero until SetWindowSize is first called; the getters below only read them.
    /// </summary>
    private static int windowWidth;
    private static int windowHeight;
    private static int canvasWidth;
    private static int canvasHeight;
    private static int spaceLeft;
    private static int spaceRight;
    private static int spaceTop;
    private static int spaceButtom;

    /// <summary>
    /// ウィンドウ幅(設計サイズ、ピクセル)
    /// </summary>
    public static int width
    {
        get { return windowWidth; }
    }

    /// <summary>
    /// ウィンドウ高さ(設計サイズ、ピクセル)
    /// </summary>
    public static int height
    {
        get { return windowHeight; }
    }

    /// <summary>
    /// 画面に見えている幅(設計サイズ＋左右の余白、ピクセル)
    /// </summary>
    public static int CanvasWidth
    {
        get { return canvasWidth; }
    }

    /// <summary>
    /// 画面に見えている高さ(設計サイズ＋上下の余白、ピクセル)
    /// </summary>
    public static int CanvasHeight
    {
        get { return canvasHeight; }
    }

    /// <summary>
    /// 左の余白(ピクセル)
    /// </summary>
    public static int SpaceLeft
    {
        get { return spaceLeft; }
    }

    /// <summary>
    /// 右の余白(ピクセル)
    /// </summary>
    public static int SpaceRight
    {
        get { return spaceRight; }
    }

    /// <summary>
    /// 上の余白(ピクセル)
    /// </summary>
    public static int SpaceTop
    {
        get { return spaceTop; }
    }

    /// <summary>
    /// 下の余白(ピクセル)
    /// </summary>
    public static int SpaceButtom
    {
        get { return spaceButtom; }
    }

    #endregion

    #region 関数

    /// <summary>
    /// 初期化 (bsRootScript.Awakeで最初に呼ばれる)
    /// ルートとその子のワールド、GUI、カメラを検索する
    /// </summary>
    public static void Init()
    {
        rootScript = Object.FindObjectOfType<bsRootScript>();
        if (rootScript == null)
        {
            return;
        }
        // rootObject must be set before the lookups below. FindObject reads root, and if root were
        // still unset its getter would call Init again without end.
        rootObject = rootScript.gameObject;

        // A missing child leaves its field null, because FindChild gives null. FindCamera also
        // gives null when the object exists but has no bsCameraScript.
        worldObject = FindObject(WorldName);
        guiObject = FindObject(GuiName);
        mainCamera = FindCamera(MainCameraName);
        guiCamera = FindCamera(GuiCameraName);
    }

    /// <summary>
    /// ウィンドウサイズを設定する
    /// 画面(Screen)の比率に合わせて上下または左右に余白を取り、カメラの大きさを合わせる
    /// </summary>
    /// <param name="w">ウィンドウ幅</param>
    /// <param name="h">ウィンドウ高さ</param>
    public static void SetWindowSize(int w, int h)
    {
        windowWidth = w;
        windowHeight = h;

        // This cross-multiplied ratio test is true when the screen is wider than w:h. For 640×960
        // on a 1920×1080 screen, 1,843,200 > 691,200, so the canvas is 960 tall and 960*1920/1080
        // = 1706 wide (integer division).
        if (Screen.width * h > Screen.height * w)
        {
            //画面の方が横長なので左右に余白
            canvasWidth = h * Screen.width / Screen.height;
            canvasHeight = h;
        }
        else
        {
            //画面の方が縦長なので上下に余白
            canvasWidth = w;
            // On a 1080×1920 screen, 640*1920/1080 gives 1137, so 177 extra pixels go above and
            // below. Equal ratios also land in this branch and give no margin.
            canvasHeight = w * Screen.height / Screen.width;
        }

        // The halves use integer division, so an odd remainder goes to the right or bottom margin.
        // For example, 177 splits into 88 at the top and 89 at the bottom, and 1066 splits into
        // 533 and 533.
        spaceLeft = (canvasWidth - w) / 2;
        spaceRight = canvasWidth - w - spaceLeft;
        spaceTop = (canvasHeight - h) / 2;
        spaceButtom = canvasHeight - h - spaceTop;

        // The cameras are read through their getters, so they are looked up first if not cached.
        // Both get the design size w×h, not the canvas size.
        MainCamera.SetSize(w, h);
        GuiCamera.SetSize(w, h);
    }

    /// <summary>
    /// ルート以下のオブジェクトを検索する (非アクティブも含む)
    /// </summary>
    /// <param name="path">ルートからのパス ("a/b")</param>
    /// <returns>見つからなければnull</returns>
    public static GameObject FindObject(string path)
    {
        // Transform.Find matches child names one path segment at a time and includes inactive
        // objects, so these helpers can reach a window that is switched off.
        return FindChild(root, path);
    }

    /// <summary>
    /// GUI以下のオブジェクトを検索する (非アクティブも含む)
    /// </summary>
    /// <param name="path">GUIからのパス ("a/b")</param>
    /// <returns>見つからなければnull</returns>
    public static GameObject FindGuiObject(string path)
    {
        return FindChild(gui, path);
    }

    /// <summary>
    /// ワールド以下のオブジェクトを検索する (非アクティブも含む)
    /// </summary>
    /// <param name="path">ワールドからのパス ("a/b")</param>
    /// <returns>見つからなければnull</returns>
    public static GameObject FindWorldObject(string path)
    {
        return FindChild(world, path);
    }

    /// <summary>
    /// ルートからのパスを取得する (ルートの名前は含まない、root.transform.Findで検索できる形)
    /// </summary>
    /// <param name="obj">オブジェクト</param>
    public static string GetObjectPath(GameObject obj)
    {
        string path = obj.name;
        Transform t = obj.transform.parent;
        // The loop stops at root without adding root's name, so the result fits FindObject. For an
        // object outside root it runs to the top, and the path starts with that top object's name.
        // Root itself gives just its own name.
        while (t != null && t != root.transform)
        {
            path = t.name + "/" + path;
            t = t.parent;
        }
        return path;
    }

    /// <summary>
    /// 空のゲームオブジェクトを作成する
    /// </summary>
    /// <param name="parent">親オブジェクト(nullならワールド)</param>
    /// <param name="name">名前</param>
    public static GameObject CreateGameObject(GameObject parent, string name)
    {
        GameObject obj = new GameObject(name);
        SetParent(obj, parent);
        return obj;
    }

    /// <summary>
    /// bsGameObjectScriptを付けたゲームオブジェクトを作成する (ローカル位置0)
    /// </summary>
    /// <param name="parent">親オブジェクト(nullならワールド)</param>
    /// <param name="name">名前</param>
    public static bsGameObjectScript CreateBsGameObject(GameObject parent, string name)
    {
        GameObject obj = CreateGameObject(parent, name);
        bsGameObjectScript script = obj.AddComponent<bsGameObjectScript>();
        script.isLocalPosition = true;
        script.position = new Vector3(0, 0, 0);
        return script;
    }

    /// <summary>
    /// プレハブ(Resources)からゲームオブジェクトを作成する
    /// 位置はプレハブのローカル位置のまま
    /// </summary>
    /// <param name="parent">親オブジェクト(nullならワールド)</param>
    /// <param name="resPath">Resources内のパス</param>
    /// <param name="name">名前</param>
    public static GameObject CreatePrefab(GameObject parent, string resPath, string name)
    {
        // Instantiate names the copy with a "(Clone)" suffix, which the next line overwrites with
        // the given name.
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(resPath));
        obj.name = name;
        SetParent(obj, parent);
        return obj;
    }

    /// <summary>
    /// プレハブ(Resources)からゲームオブジェクトを作成し、ローカル位置(ピクセル)に置く
    /// </summary>
    /// <param name="parent">親オブジェクト(nullならワールド)</param>
    /// <param name="position">親からの位置(ピクセル、下がプラス)</param>
    /// <param name="resPath">Resources内のパス</param>
    /// <param name="name">名前</param>
    public static GameObject CreatePrefab(GameObject parent, Vector2 position, string resPath, string name)
    {
        GameObject obj = CreatePrefab(parent, resPath, name);
        // Pixels become units at 100 per unit, with y flipped and the prefab's z kept. For
        // example, position (150, 40) gives a local position of (1.5, -0.4, z).
        obj.transform.localPosition = new Vector3(position.x / 100f, -position.y / 100f, obj.transform.localPosition.z);
        return obj;
    }

    /// <summary>
    /// 親の下のオブジェクトを検索する
    /// </summary>
    private static GameObject FindChild(GameObject parent, string path)
    {
        // Any missing path segment makes Find give null, which is passed on as a null GameObject.
        Transform t = parent.transform.Find(path);
        if (t == null)
        {
            return null;
        }
        return t.gameObject;
    }

    /// <summary>
    /// ルートの子のカメラを検索する
    /// </summary>
    private static bsCameraScript FindCamera(string name)
    {
        GameObject obj = FindObject(name);
        if (obj == null)
        {
            return null;
        }
        // This is null when the object exists but has no bsCameraScript.
        return obj.GetComponent<bsCameraScript>();
    }

    /// <summary>
    /// 親を設定する (ローカルの位置、回転、大きさはそのまま、レイヤーは親に合わせる)
    /// </summary>
    private static void SetParent(GameObject obj, GameObject parent)
    {
        if (parent == null)
        {
            // A null parent means World, so the object lands under World and takes World's layer.
            parent = world;
        }
        // Because worldPositionStays is false, the local position, rotation and scale stay as they
        // were set (the prefab's values, or defaults for a new object), now relative to the new
        // parent.
        obj.transform.SetParent(parent.transform, false);
        // Only obj itself takes the parent's layer. Its children keep their own layers, so a
        // prefab's child objects keep the layers they were saved with.
        obj.layer = parent.layer;
    }

    #endregion
}

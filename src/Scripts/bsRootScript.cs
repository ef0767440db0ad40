using UnityEngine;

/// <summary>
/// bSframework本体
/// ウィンドウサイズや他クラスバッチング
/// </summary>
public class bsRootScript : MonoBehaviour
{
    #region 外部に見えるパラメータ

    /// <summary>
    /// スリープ無効にする場合はインスペクタで有効にする
    /// またはBS_SLEEPの定義
    /// </summary>
    [SerializeField]
    private bool sleepOff;

    /// <summary>
    /// ウィンドウ幅
    /// </summary>
    [SerializeField]
    private int windowWidth;

    /// <summary>
    /// ウィンドウ高さ
    /// </summary>
    [SerializeField]
    private int windowHeight;

    /// <summary>
    /// ウィンドウの開いてない部分
    /// </summary>
    [SerializeField]
    private bsWindow.HiddenMode windowHiddenMode;

    /// <summary>
    /// 開いてない部分のテクスチャ１
    /// </summary>
    [SerializeField]
    private Texture2D hiddenTextre1;

    /// <summary>
    /// 開いてない部分のテクスチャ２
    /// </summary>
    [SerializeField]
    private Texture2D hiddenTextre2;

    /// <summary>
    /// 開いてない部分を黒く塗りつぶす
    /// </summary>
    [SerializeField]
    private bool blackHiddenFlag = true;

    /// <summary>
    /// 開いてない部分のテクスチャをドット単位で調整する(ドット絵用)
    /// </summary>
    [SerializeField]
    private bool hiddenTextreFit1 = true;

    /// <summary>
    /// 開いてない部分のテクスチャをドット単位で調整する(ドット絵用)
    /// </summary>
    [SerializeField]
    private bool hiddenTextreFit2 = true;

    /// <summary>
    /// 描画数
    /// </summary>
    [SerializeField]
    private int fpsValue = 30;

    /// <summary>
    /// 現在の描画数を表示
    /// </summary>
    [SerializeField]
    private bool drawFpsFlag = true;

    [SerializeField]
    private GameObject messageObject;

    /// <summary>
    /// 終了したかどうか
    /// </summary>
    private bool quitFlag;

    /// <summary>
    /// スリープ無効にする場合はインスペクタで有効にする
    /// またはBS_SLEEPの定義
    /// </summary>
    public bool SleepOff
    {
        get { return sleepOff; }
        set { sleepOff = value; }
    }

    /// <summary>
    /// ウィンドウ幅
    /// </summary>
    public int WindowWidth
    {
        get { return windowWidth; }
        set { windowWidth = value; }
    }

    /// <summary>
    /// ウィンドウ高さ
    /// </summary>
    public int WindowHeight
    {
        get { return windowHeight; }
        set { windowHeight = value; }
    }

    /// <summary>
    /// ウィンドウの余ってる部分は黒くするかどうか(ベーカリー風スマホも)
    /// true 黒く塗りつぶす
    /// false 余白部分はグレーにする
    /// </summary>
    public bool isBlackSpace
    {
        get { return blackHiddenFlag; }
        set { blackHiddenFlag = value; }
    }

    /// <summary>
    /// 開いてない部分
    /// </summary>
    public bsWindow.HiddenMode WindowHiddenMode
    {
        get { return windowHiddenMode; }
        set { windowHiddenMode = value; }
    }

    /// <summary>
    /// 開いてない部分のテクスチャ１
    /// </summary>
    public Texture2D HiddenTextre1
    {
        get { return hiddenTextre1; }
        set { hiddenTextre1 = value; }
    }

    /// <summary>
    /// 開いてない部分のテクスチャをドット単位で調整する(ドット絵用)
    /// </summary>
    public bool HiddenTextreFit1
    {
        get { return hiddenTextreFit1; }
        set { hiddenTextreFit1 = value; }
    }

    /// <summary>
    /// 開いてない部分のテクスチャ２
    /// </summary>
    public Texture2D HiddenTextre2
    {
        get { return hiddenTextre2; }
        set { hiddenTextre2 = value; }
    }

    /// <summary>
    /// 開いてない部分のテクスチャをドット単位で調整する(ドット絵用)
    /// </summary>
    public bool HiddenTextreFit2
    {
        get { return hiddenTextreFit2; }
        set { hiddenTextreFit2 = value; }
    }

    /// <summary>
    /// 描画数
    /// </summary>
    public int FpsValue
    {
        get { return fpsValue; }
        set { fpsValue = value; }
    }

    /// <summary>
    /// 現在の描画数を表示するか
    /// </summary>
    public bool DrawFpsFlag
    {
        get { return drawFpsFlag; }
        set { drawFpsFlag = value; }
    }

    public GameObject MessageObject
    {
        get { return messageObject; }
        set { messageObject = value; }
    }

    /// <summary>
    /// 終了した
    /// </summary>
    public bool isQuit
    {
        get { return quitFlag; }
    }
    #endregion

    #region unity関数

    /// <summary>
    /// The stamina file is written only if it was already loaded; quitFlag is set after the save
    /// call.
    /// </summary>
    private void OnApplicationQuit()
    {
        bsStamina.SaveStaminaFile();	//終了時に保存する場合
        quitFlag = true;
    }

    /// <summary>最初に呼ばれる関数</summary>
    private void Awake()
    {
        //スリープ関数
        if (SleepOff)
        {
            // The flag only logs a message here; this method changes no sleep setting.
            Debug.Log("スリープ無効にするには'BS_SLEEP'を定義してください");
        }

        // bsWindow.Init runs before the lines below that read bsWindow.RootScript.
        bsWindow.Init();
        bsGame.Init();
        bsTouch.Init();
        bsThread.Init();

        // FPS settings are read through bsWindow.RootScript, not from this instance's fields.
        bsFps.Setting(bsWindow.RootScript.FpsValue);
        bsFps.isDraw = bsWindow.RootScript.DrawFpsFlag;
    }

    /// <summary>
    /// MonoBehaviourを継承したクラスに用意されている「Start()」は初めてのUpdateの前に呼ばれます。
    /// 他のクラスへの相互参照等初期化処理などに使用しましょう。
    /// Awakeとは異なり、スクリプトコンポーネントが有効な場合のみ呼ばれます。
    /// </summary>
    private void Start()
    {
        // Frees assets that are no longer referenced once the scene has started.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// MonoBehaviourに用意されている「Update()」は毎フレーム呼ばれます。
    /// ゲームで必要な様々な処理を記述します。
    /// </summary>
    private void Update()
    {
        // FPS is updated before touch status on each frame.
        bsFps.Update();
        bsTouch.UpdateStatus();
    }

    /// <summary>
    /// フレーム単位の最後実行タイミングを作成したい場合は 「LateUpdate()」 を使用します。
    /// </summary>
    private void LateUpdate() { }
    #endregion
}

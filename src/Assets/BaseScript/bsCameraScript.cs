using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// カメラ管理用
/// </summary>
public class bsCameraScript : bsGameObjectScript {
    /// <summary>
    /// カメラリスト
    /// </summary>
    static List<bsCameraScript> CameraList = new List<bsCameraScript>();
    
    /// <summary>
    /// カメラ数を取得
    /// </summary>
    /// <value>カメラ数</value>
    public static int CameraCount {
        get {
            return CameraList.Count;
        }
    }

    /// <summary>
    /// カメラリストから指定位置カメラを取得する
    /// </summary>
    /// <returns>カメラ</returns>
    /// <param name="index">カメラの位置</param>
    public static bsCameraScript GetCameraScript(int index) {
        // index must be in [0, CameraCount); the List indexer throws otherwise. Order follows
        // Awake order, and removals in OnDestroy shift later indices.
        return CameraList[index];
    }

    /// <summary>
    /// 継承先からアクセスしたいとき用
    /// </summary>
    public bsCameraScript() : base(){
    }

    /// <summary>
    /// タッチフラグ
    /// </summary>
    [SerializeField]
    private bool touchFlag = true;

    /// <summary>
    /// タッチフラグ
    /// </summary>
    /// <value><c>true</c> if touch; otherwise, <c>false</c>.</value>
    public bool isTouch {
        get {
            return touchFlag;
        }
        set {
            touchFlag = value;
        }
    }

    /// <summary>
    /// 対象のオブジェクト
    /// </summary>
    [SerializeField]
    private bsGameObjectScript targetObject;

    /// <summary>
    /// 対象のオブジェクト
    /// </summary>
    /// <value>The target object.</value>
    public bsGameObjectScript TargetObject {
        get {
            return targetObject;
        }
        set {
            targetObject = value;
        }
    }

    /// <summary>
    /// 対象の位置からオフセット
    /// </summary>
    [SerializeField]
    private Vector2 targetPositionOffset = Vector2.zero;
    
    /// <summary>
    /// 対象の位置オフセット
    /// </summary>
    /// <value>The target position offset.</value>
    public Vector2 TargetPositionOffset {
        get {
            return targetPositionOffset;
        }
        set {
            targetPositionOffset = value;
        }
    }

    /// <summary>
    /// スクロール最小Xフラグ
    /// </summary>
    [SerializeField]
    private bool scrollMinXFlag;

    /// <summary>
    /// スクロール最大Xフラグ
    /// </summary>
    [SerializeField]
    private bool scrollMaxXFlag;

    /// <summary>
    /// スクロール最小Yフラグ
    /// </summary>
    [SerializeField]
    private bool scrollMinYFlag;

    /// <summary>
    /// スクロール最大Yフラグ
    /// </summary>
    [SerializeField]
    private bool scrollMaxYFlag;

    /// <summary>
    /// スクロール最小X
    /// </summary>
    [SerializeField]
    private int scrollMinX;

    /// <summary>
    /// スクロール最大X
    /// </summary>
    [SerializeField]
    private int scrollMaxX;

    /// <summary>
    /// スクロール最小Y
    /// </summary>
    [SerializeField]
    private int scrollMinY;

    /// <summary>
    /// スクロール最大Y
    /// </summary>
    [SerializeField]
    private int scrollMaxY;

    /// <summary>
    /// スクロール最小Xフラグ
    /// </summary>
    /// <value><c>true</c> if scroll minimum x flag; otherwise, <c>false</c>.</value>
    public bool ScrollMinXFlag {
        get {
            return scrollMinXFlag;
        }
        set {
            scrollMinXFlag = value;
        }
    }

    /// <summary>
    /// スクロール最大Xフラグ
    /// </summary>
    /// <value><c>true</c> if scroll max x flag; otherwise, <c>false</c>.</value>
    public bool ScrollMaxXFlag {
        get {
            return scrollMaxXFlag;
        }
        set {
            scrollMaxXFlag = value;
        }
    }

    /// <summary>
    /// スクロール最小Yフラグ
    /// </summary>
    /// <value><c>true</c> if scroll minimum y flag; otherwise, <c>false</c>.</value>
    public bool ScrollMinYFlag {
        get {
            return scrollMinYFlag;
        }
        set {
            scrollMinYFlag = value;
        }
    }

    /// <summary>
    /// スクロール最大Yフラグ
    /// </summary>
    /// <value><c>true</c> if scroll max y flag; otherwise, <c>false</c>.</value>
    public bool ScrollMaxYFlag {
        get {
            return scrollMaxYFlag;
        }
        set {
            scrollMaxYFlag = value;
        }
    }

    /// <summary>
    /// スクロール最小X
    /// </summary>
    /// <value>The scroll minimum x.</value>
    public int ScrollMinX {
        get {
            return scrollMinX;
        }
        set {
            scrollMinX = value;
        }
    }

    /// <summary>
    /// スクロール最大X
    /// </summary>
    /// <value>The scroll max x.</value>
    public int ScrollMaxX {
        get {
            return scrollMaxX;
        }
        set {
            scrollMaxX = value;
        }
    }

    /// <summary>
    /// スクロール最小Y
    /// </summary>
    /// <value>The scroll minimum y.</value>
    public int ScrollMinY {
        get {
            return scrollMinY;
        }
        set {
            scrollMinY = value;
        }
    }

    /// <summary>
    /// スクロール最大Y
    /// </summary>
    /// <value>The scroll max y.</value>
    public int ScrollMaxY {
        get {
            return scrollMaxY;
        }
        set {
            scrollMaxY = value;
        }
    }

    /// <summary>
    /// X軸の位置を連動させる
    /// </summary>
    [SerializeField]
    private bool scrollX = true;

    /// <summary>
    /// X軸の位置を連動させる
    /// </summary>
    /// <value><c>true</c> if is scroll x; otherwise, <c>false</c>.</value>
    public bool isScrollX {
        get {
            return scrollX;
        }
        set {
            scrollX = value;
        }
    }

    /// <summary>
    /// Y軸の位置を連動させる
    /// </summary>
    [SerializeField]
    private bool scrollY = true;

    /// <summary>
    /// Y軸の位置を連動させる
    /// </summary>
    /// <value><c>true</c> if is scroll y; otherwise, <c>false</c>.</value>
    public bool isScrollY {
        get {
            return scrollY;
        }
        set {
            scrollY = value;
        }
    }

    /// <summary>
    /// 描画幅を取得
    /// </summary>
    /// <value>The width.</value>
    public int width {
        get {
            // orthographicSize is half the view height in world units; CanvasHeight / 200 is that
            // size at 100 pixels per unit. CanvasHeight 960 gives 4.8, so an orthographicSize of
            // 4.8 returns CanvasWidth unchanged.
            return (int)((GetComponent<Camera>().orthographicSize / (bsWindow.CanvasHeight / 200.0f)) * bsWindow.CanvasWidth);
        }
    }

    /// <summary>
    /// 描画高さを取得
    /// </summary>
    /// <value>The height.</value>
    public int height {
        get {
            return (int)((GetComponent<Camera>().orthographicSize / (bsWindow.CanvasHeight / 200.0f)) * bsWindow.CanvasHeight);
        }
    }
    
    /// <summary>
    /// ズーム率を取得
    /// </summary>
    /// <returns>ズーム率</returns>
    public float Zoom {
        get {
            // Inverse of the factor in width and height: 2 means half the canvas is in view. An
            // orthographicSize of 0 gives infinity.
            return (bsWindow.CanvasHeight / 200.0f) / GetComponent<Camera>().orthographicSize;
        }
    }

    /// <summary>
    /// 描画幅を設定
    /// </summary>
    /// <param name="cw">描画幅</param>
    /// <param name="ch">描画高さ</param>
    public void SetSize(int cw, int ch){
        // Float division: ch 960 gives 4.8 before the aspect correction below.
        GetComponent<Camera>().orthographicSize = ch/200f;

        float w, h;

        // Outside play mode the size comes from RootScript's window when it exists.
        if (Application.isPlaying || bsWindow.RootScript == null) {
            w = Screen.width;
            h = Screen.height;
        } else {
            w = bsWindow.RootScript.WindowWidth;
            h = bsWindow.RootScript.WindowHeight;
        }
        
        // A w of 0 makes r infinite.
        float r = h/w;

        // A landscape canvas on a screen narrower than 3:2 is widened. For 1024x768, r is 0.75 and
        // 1024 < 1152, so the size grows by 1.125.
        if(cw > ch) {
            if(w < h * 1.5f) {
                GetComponent<Camera>().orthographicSize *= r * 1.5f;
            }
        } else {
            // A portrait canvas on a screen at least 1.5 times taller than wide. For 640x1136, r
            // is 1.775, so the size grows by about 1.183.
            if(h >= w * 1.5f) {
                GetComponent<Camera>().orthographicSize *= r / 1.5f;
            }
        }
    }

    /// <summary>
    /// 解放
    /// </summary>
    private void OnDestroy()
    {
        // Keeps the static list from holding destroyed cameras.
        CameraList.Remove(this);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Registered after base.Awake, so the base setup has run first.
        CameraList.Add(this);
    }

    /// <summary>
    /// 開始
    /// </summary>
    protected override void Start()
    {
    }

    /// <summary>
    /// アップデート
    /// </summary>
	protected override void Update()
    {
    }

    /// <summary>
    /// スクリプト実行後に最後に移動カメラが向いている位置に合わせる
    /// </summary>
    void LateUpdate()
    {
        // 位置変更
        if (Application.isPlaying && TargetObject != null) {
            // Follows the target's world position plus the offset on enabled axes; disabled axes
            // keep x or y, and z is always kept. Runs only in play mode.
            position = new Vector3(isScrollX ? TargetObject.WorldPosition.x + TargetPositionOffset.x : x, isScrollY ? TargetObject.WorldPosition.y + TargetPositionOffset.y : y, z);
            // Clamped after following; else-if means at most one bound applies per axis per frame.
            if (ScrollMaxXFlag && x > ScrollMaxX) {
                x = ScrollMaxX;
            } else if (ScrollMinXFlag && x < ScrollMinX) {
                x = ScrollMinX;
            }
            if (ScrollMaxYFlag && y > ScrollMaxY) {
                y = ScrollMaxY;
            } else if (ScrollMinYFlag && y < ScrollMinY) {
                y = ScrollMinY;
            }
        }
    }
}

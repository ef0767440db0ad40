/*
 * Lets a child named _ScrollObject be dragged by touch inside a touch rectangle, clamped to a
 * scroll range, with optional inertia after release. A static field records which area owns the
 * drag, so only one area scrolls at a time. Each frame Update reads the touch state, then applies
 * the finger's movement, or a decaying copy of the last one, through the ScrollValue setter, which
 * applies the axis, direction and range checks.
 */
using UnityEngine;

/// <summary>
/// スクロール用のオブジェクトで操作できる
/// EditModeをenableにしてるがエラーとか無い…はず
/// </summary>
[ExecuteInEditMode]
public class bsScrollAreaScript : bsGameObjectScript
{
    /// <summary>スクロールするオブジェクト</summary>
    private bsGameObject scrollObject;
    /// <summary>前フレームのスクロール量</summary>
    private Vector2 lastMoveValue;

    /// <summary>スクロールしてるかどうか</summary>
    private bool scrollFlag;

    /// <summary>スクロールの判定をする範囲</summary>
    [SerializeField]
    private Rect touchRect;
    /// <summary>スクロールできる範囲</summary>
    [SerializeField]
    private Rect scrollRect;

    /// <summary>横にスクロールできるかどうか</summary>
    [SerializeField]
    private bool scrollX = true;
    /// <summary>縦にスクロールできるかどうか</summary>
    [SerializeField]
    private bool scrollY = true;
    /// <summary>オートスクロール間隔</summary>
    [SerializeField]
    private int autoScroll;
    /// <summary>画面外までスクロールできるかどうか</summary>
    [SerializeField]
    private bool overScroll = true;

    /// <summary>X方向の移動の向きを変更する</summary>
    [SerializeField]
    private bool reverseX;
    /// <summary>Y方向の移動の向きを変更する</summary>
    [SerializeField]
    private bool reverseY;



    /// <summary>現在スクロールしてるオブジェクト</summary>
    private static bsScrollAreaScript scrollScript = null;

    /// <summary>指定した座標までスクロールする</summary>
    public Vector2 ScrollValue
    {
        get { return ScrollObject.position; }
        // Turns the target into a delta from the current position, so adding a vector to
        // ScrollValue moves by that vector. Disabled axes get no movement, and reversed axes are
        // negated before clamping.
        set
        {
            //現在との差を求めて移動するようにする
            Vector2 moveValue = value - (Vector2)ScrollObject.position;

            //移動する値を調整
            float x = ScrollX ? moveValue.x : 0.0f;
            float y = ScrollY ? moveValue.y : 0.0f;
            if (ReverseX) { x *= -1; }
            if (ReverseY) { y *= -1; }

            // ScrollRect.x and y act as lower bounds and width and height as upper bounds of the
            // position, not as sizes. For x = -500 and width 0, an object at -480 asked to move
            // -50 gets -20, so it stops at -500.
            if (ScrollObject.x + x < ScrollRect.x) { x = ScrollRect.x - ScrollObject.x; }
            else if (ScrollObject.x + x > ScrollRect.width) { x = ScrollRect.width - ScrollObject.x; }

            if (ScrollObject.y + y < ScrollRect.y) { y = ScrollRect.y - ScrollObject.y; }
            else if (ScrollObject.y + y > ScrollRect.height) { y = ScrollRect.height - ScrollObject.y; }

            //移動する
            ScrollObject.position += new Vector3(x, y);
        }
    }

    /// <summary>スクロールするオブジェクト</summary>
    public bsGameObject ScrollObject
    {
        get
        {
            if (scrollObject == null)
            {
                scrollObject = new bsGameObject();
                scrollObject.gameObject = Find("_ScrollObject");
            }
            return scrollObject;
        }
    }

    /// <summary>スクロールの判定をする範囲</summary>
    public Rect TouchRect
    {
        get { return touchRect; }
        set { touchRect = value; }
    }

    /// <summary>スクロールできる範囲</summary>
    public Rect ScrollRect
    {
        get { return scrollRect; }
        set { scrollRect = value; }
    }

    /// <summary>横にスクロールできるかどうか</summary>
    public bool ScrollX
    {
        get { return scrollX; }
        set { scrollX = value; }
    }

    /// <summary>縦にスクロールできるかどうか</summary>
    public bool ScrollY
    {
        get { return scrollY; }
        set { scrollY = value; }
    }

    /// <summary>オートスクロール間隔</summary>
    public int AutoScroll
    {
        get { return autoScroll; }
        set
        {
            autoScroll = value;
            // Negative values are stored as 0, which turns inertia off.
            if (autoScroll < 0) { autoScroll = 0; }
        }
    }

    /// <summary>画面外までスクロールできるかどうか</summary>
    public bool OverScroll
    {
        get { return overScroll; }
        set { overScroll = value; }
    }

    /// <summary>X方向の移動の向きを変更する</summary>
    public bool ReverseX
    {
        get { return reverseX; }
        set { reverseX = value; }
    }

    /// <summary>Y方向の移動の向きを変更する</summary>
    public bool ReverseY
    {
        get { return reverseY; }
        set { reverseY = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Creates the _ScrollObject child when it is missing, so ScrollObject has a child to find.
        Transform t = gameObject.transform.Find("_ScrollObject");
        if (t == null)
        {
            bsGameObject o = new bsGameObject();
            o.CreateObject(gameObject);
            o.gameObject.name = "_ScrollObject";
        }
    }

    private void OnDestroy()
    {
        //スクロールオBJが起動中の時、終了したならば初期化。
        if (scrollScript == this)
        {
            scrollScript = null;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        //エディターで閉じて実行中にエラー防止用
        if (!Application.isPlaying) { return; }

        //スクロールの判定をする
        if (scrollScript == this) { bsTouch.LockFlag = false; }
        // TouchRect is offset by this script's x and y before the hit test.
        bsTouchStatus status = bsTouch.GetRectStatus(new Rect(TouchRect.x + x, TouchRect.y + y, TouchRect.width, TouchRect.height));
        switch (status)
        {
            case bsTouchStatus.None:
            case bsTouchStatus.End:
                {
                    // Without OverScroll, the drag ends as soon as the touch leaves the rectangle
                    // or ends. With it, the drag continues outside the rectangle until no inputs
                    // remain.
                    if (!OverScroll)
                    {
                        scrollFlag = false;
                        if (scrollScript == this) { scrollScript = null; }
                    }
                    else if (bsTouch.InputCount == 0)
                    {
                        scrollFlag = false;
                        if (scrollScript == this) { scrollScript = null; }
                    }
                }
                break;
            case bsTouchStatus.Move:
                {
                    // A move counts only when |dx| + |dy| exceeds 0.2 and no area owns the drag
                    // yet; the first area to pass this test takes ownership.
                    if (Mathf.Abs(bsTouch.GetMoveValue(0).x) + Mathf.Abs(bsTouch.GetMoveValue(0).y) > 0.2f)
                    {
                        if (scrollScript == null)
                        {
                            scrollScript = this;
                            scrollFlag = true;
                        }
                    }
                }
                break;
        }

        if (scrollFlag)
        {
            // The latest finger movement is kept as the inertia velocity for after the drag stops.
            lastMoveValue = bsTouch.GetMoveValue(0);
            ScrollValue += lastMoveValue;
        }
        else if (AutoScroll > 0)
        {
            ScrollValue += lastMoveValue;
            // Inertia shrinks by 1/AutoScroll of itself each frame: with AutoScroll 4, a movement
            // of 20 is applied, then 15, then 11.25, and so on.
            lastMoveValue -= lastMoveValue / AutoScroll;
        }

        if (scrollFlag) { bsTouch.LockFlag = true; }
    }
}

/*
 * Exposes a scroll area as a bsGameObject by forwarding its rectangles and scroll position to the
 * bsScrollAreaScript on the same GameObject, which it looks up once and caches. The content being
 * scrolled is the child named _ScrollObject.
 */
using UnityEngine;

/// <summary>
/// スクロール用のオブジェクトで操作できる
/// </summary>
public class bsScrollArea : bsGameObject
{
    /// <summary>スクロールエリアのスクリプト</summary>
    private bsScrollAreaScript scrollAreaScript;
    /// <summary>スクロールエリアのスクリプト</summary>
    public bsScrollAreaScript ScrollAreaScript
    {
        get
        {
            if (scrollAreaScript == null)
            {
                scrollAreaScript = gameObject.GetComponent<bsScrollAreaScript>();
            }
            return scrollAreaScript;
        }
    }

    /// <summary>スクロールするオブジェクト</summary>
    public GameObject ScrollObject
    {
        get { return gameObject.transform.Find("_ScrollObject").gameObject; }
    }

    /// <summary>スクロールできる範囲</summary>
    public Rect ScrollRect
    {
        get { return ScrollAreaScript.ScrollRect; }
        set { ScrollAreaScript.ScrollRect = value; }
    }

    /// <summary>スクロールの判定をする範囲</summary>
    public Rect TouchRect
    {
        get { return ScrollAreaScript.TouchRect; }
        set { ScrollAreaScript.TouchRect = value; }
    }

    /// <summary>スクロールしたい時にVectorを入力する</summary>
    public Vector2 ScrollValue
    {
        get { return ScrollAreaScript.ScrollValue; }
        set { ScrollAreaScript.ScrollValue = value; }
    }

    /// <summary>横に移動できる大きさ</summary>
    public int ScrollWidth
    {
        // Uses the right edge x + width as a distance from zero; for x = -300 and width 100 this
        // gives 200.
        get { return (int)Mathf.Abs(ScrollRect.x + ScrollRect.width); }
    }

    public override void Delete()
    {
        base.Delete();
        // Dropping the cached script makes a later access look it up again.
        scrollAreaScript = null;
    }
}

/*
 * Finds the bounding rectangle of each connected group of non-transparent pixels in a texture,
 * with y counted from the top. A flood fill over the four neighbours marks visited pixels in
 * checkFlag and widens left, right, top and bottom. To keep recursion shallow, it stops after
 * about 100 pixels per pass and queues the rest in checkX and checkY, which GetSpriteSliceRect
 * drains. All of this state is static and shared, so calls must not overlap.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>テクスチャをスライスする関数</summary>
public static class bsSpriteAutoSlice
{
    //------ 定数 ------//

    /// <summary>四方探索用</summary>
    static int[] dx = { 1, 0, -1, 0 };
    /// <summary>四方探索用</summary>
    static int[] dy = { 0, 1, 0, -1 };

    //------ 変数 ------//

    /// <summary>画像の左</summary>
    static int left = 0;
    /// <summary>画像の右</summary>
    static int right = 0;
    /// <summary>画像の下</summary>
    static int buttom = 0;
    /// <summary>画像の上</summary>
    static int top = 0;

    /// <summary> ピクセルチェック済みか </summary>
    static bool[,] checkFlag;

    /// <summary>指定位置のテクスチャを取得する用</summary>
    static Texture2D texture;

    /// <summary>スクリプト内処理数</summary>
    static int checkCount = 0;

    /// <summary> 重すぎるので再起呼び出しチェック用 </summary>
    static List<int> checkX = new List<int>();
    /// <summary> 重すぎるので再起呼び出しチェック用 </summary>
    static List<int> checkY = new List<int>();

    /// <summary>スクリプトの初期設定</summary>
    private static void Init()
    {
        // The bounds start inverted, with left at the width and top at the height, so the first
        // opaque pixel found sets them.
        left = texture.width;
        right = 0;
        buttom = 0;
        top = texture.height;

        checkCount = 0;
        checkX.Clear();
        checkY.Clear();
    }

    /// <summary>調査済みかどうかの初期設定</summary>
    private static void InitCheck()
    {
        // Indexed [y, x], with y counted from the top of the image.
        checkFlag = new bool[texture.height, texture.width];
        for (int x = 0; x < texture.width; ++x)
        {
            for (int y = 0; y < texture.height; ++y)
            {
                checkFlag[y, x] = false;
            }
        }
    }

    /// <summary>
    /// テクスチャの領域を取得する
    /// </summary>
    private static void GetAutoSlice(int x, int y)
    {
        // A queued pixel is not marked yet, so if another path reached it first, it returns here
        // when dequeued. checkCount is reset for each dequeued entry, giving every pass a fresh
        // budget.
        if (checkFlag[y, x]) { return; }
        //処理量が100を超えた場合は後ほど調査
        if (checkCount > 100)
        {
            checkX.Add(x);
            checkY.Add(y);
            return;
        }

        //探索したことを保存
        checkFlag[y, x] = true;
        checkCount++;

        //アルファが0より大きい場合は探索する
        bool check = texture.GetPixel(x, texture.height - y - 1).a > 0.0f;
        if (check)
        {
            if (left > x) { left = x; }
            if (right < x) { right = x; }
            if (top > y) { top = y; }
            if (buttom < y) { buttom = y; }

            //四方向にチェックを行う
            for (int i = 0; i < 4; ++i)
            {
                if (x + dx[i] < 0 || x + dx[i] >= texture.width) { continue; }
                if (y + dy[i] < 0 || y + dy[i] >= texture.height) { continue; }
                if (checkFlag[y + dy[i], x + dx[i]]) { continue; }
                GetAutoSlice(x + dx[i], y + dy[i]);
            }
        }
    }

    /// <summary>
    /// テクスチャの領域を取得する
    /// </summary>
    private static Rect GetSpriteSliceRect(int x, int y)
    {
        Init();

        checkX.Add(x);
        checkY.Add(y);
        while (true)
        {
            if (checkX.Count == 0) { break; }
            checkCount = 0;
            GetAutoSlice(checkX[0], checkY[0]);
            checkX.RemoveAt(0);
            checkY.RemoveAt(0);
        }

        // The bounds are inclusive pixel indices, so left 3 and right 7 give a width of 5.
        return new Rect(left, top, right - left + 1, buttom - top + 1);
    }

    /// <summary>
    /// テクスチャの領域を取得する
    /// </summary>
    /// <param name="sprite">テクスチャ</param>
    /// <param name="x">テクスチャ内のX</param>
    /// <param name="y">テクスチャ内のY</param>
    /// <returns>Rect</returns>
    public static Rect GetSpriteSliceRect(Texture2D sprite, int x, int y)
    {
        //テクスチャを取り出しておく
        texture = sprite;

        //指定場所が何もないなら画像全体を取得
        if (texture.GetPixel(x, texture.height - y - 1).a == 0.0f) { return new Rect(0, 0, texture.width, texture.height); }

        Init();
        InitCheck();

        // checkFlag was just reset, so pixels visited by earlier calls do not block this search.
        return GetSpriteSliceRect(x, y);
    }

    /// <summary>画像全体から全スライスデータを取得する</summary>
    /// <param name="sprite">対象のテクスチャ</param>
    /// <returns>切り分けたデータを返す</returns>
    public static Rect[] GetAllSpriteSliceRect(Texture2D sprite)
    {
        List<Rect> list = new List<Rect>();

        //テクスチャを取り出しておく
        texture = sprite;

        InitCheck();

        // Rows are scanned from the top. Pixels inside a region already found are marked, so each
        // connected region is filled only once.
        for (int y = 0; y < texture.height; ++y)
        {
            for (int x = 0; x < texture.width; ++x)
            {
                if (checkFlag[y, x]) { continue; }

                if (texture.GetPixel(x, texture.height - y - 1).a > 0.0f)
                {
                    Init();
                    list.Add(GetSpriteSliceRect(x, y));
                }
            }
        }

        for (int i = 0; i < list.Count; ++i)
        {
            // Regions only one pixel wide or tall are dropped; i-- keeps the loop on the element
            // that slides into the removed slot.
            if (list[i].width > 1 && list[i].height > 1) { continue; }
            list.RemoveAt(i--);
        }

        Rect[] returnValue = new Rect[list.Count];
        for (int i = 0; i < returnValue.Length; ++i)
        {
            returnValue[i] = list[i];
        }

        return returnValue;
    }
}

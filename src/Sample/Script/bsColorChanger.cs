/*
 * Makes the sprite on this GameObject pulse its red, green, blue and alpha channels, each sweeping
 * up and down between its own minimum and maximum. Start gathers the four ColorData settings into
 * an array and puts each channel at its minimum. Update then moves every enabled channel by its
 * speed each frame, turns it at either end, and writes the result to the sprite. A disabled
 * channel keeps whatever value the sprite already has.
 */
using UnityEngine;

/// <summary>
/// 色を設定した範囲内で変化させる。
/// </summary>
public class bsColorChanger : MonoBehaviour
{
    /// <summary>今、色を変更してのうスプライト情報</summary>
    private bsSprite spriteData;

    /// <summary>今、色を変更してのうスプライト情報</summary>
    public bsSprite sprite
    {
        get
        {
            // The wrapper is built on first access and tied to this GameObject; later reads return
            // the same instance.
            if (spriteData == null)
            {
                spriteData = new bsSprite();
                spriteData.gameObject = gameObject;
            }
            return spriteData;
        }
    }

    /// <summary>赤色点滅設定</summary>
    [SerializeField] private ColorData red = new ColorData();
    /// <summary>緑色点滅設定</summary>
    [SerializeField] private ColorData green = new ColorData();
    /// <summary>青色点滅設定</summary>
    [SerializeField] private ColorData blue = new ColorData();
    /// <summary>α色点滅設定</summary>
    [SerializeField] private ColorData alpha = new ColorData();
    /// <summary>
    /// Start fills this in red, green, blue, alpha order, and Update depends on that order when it
    /// builds the Color.
    /// </summary>
    private ColorData[] data = new ColorData[4];

    /// <summary>色点滅に利用するパラメータ</summary>
    [System.Serializable]
    private class ColorData
    {
        /// <summary>変化の幅</summary>
        [SerializeField] public int max = 255;
        /// <summary>変化の最低値</summary>
        [SerializeField] public int min = 0;
        /// <summary>変化する速さ</summary>
        [SerializeField] public int speed = 20;
        /// <summary>ON/OFF</summary>
        [SerializeField] public bool use = true;

        /// <summary>それぞれの現在の色 変数上は10倍して計算する</summary>
        [HideInInspector] public int color = 0;
        /// <summary>それぞれの変化のモード</summary>
        [HideInInspector] public int mode = 0;

        /// <summary>何フレーム処理をしてるか</summary>
        [HideInInspector] public int frameCount = 0;
    }

    private void Start()
    {
        //Indexに入れておく
        data[0] = red;
        data[1] = green;
        data[2] = blue;
        data[3] = alpha;

        //各パラメータの初期化
        for (int i = 0; i < data.Length; ++i)
        {
            // Values are held at ten times the 0–255 scale, so a min of 0 starts at 0 and a max of
            // 255 ends at 2550.
            data[i].color = data[i].min * 10;
        }
    }

    private void Update()
    {
        for (int i = 0; i < data.Length; ++i)
        {
            if (!data[i].use) { continue; }
            data[i].frameCount++;

            if (data[i].mode == 0)
            {
                // Rising phase: with max 255 and speed 20 the value goes 0, 20, ... 2540, then
                // 2560 is clamped to 2550 and the channel switches to falling.
                data[i].color += data[i].speed;
                if (data[i].max * 10 <= data[i].color)
                {
                    data[i].mode = 1;
                    data[i].color = data[i].max * 10;
                }
            }
            else
            {
                data[i].color -= data[i].speed;
                if (data[i].min * 10 >= data[i].color)
                {
                    data[i].mode = 0;
                    data[i].color = data[i].min * 10;
                }
            }
        }

        //最後に計算した色を設定する。
        sprite.color = new Color(data[0].use ? data[0].color / 2550.0f : sprite.color.r,
                                 data[1].use ? data[1].color / 2550.0f : sprite.color.g,
                                 data[2].use ? data[2].color / 2550.0f : sprite.color.b,
                                 data[3].use ? data[3].color / 2550.0f : sprite.color.a);
    }
}

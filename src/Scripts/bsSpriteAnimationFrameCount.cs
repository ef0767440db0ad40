/*
 * Holds one frame count per cell of a sprite sheet laid out as TextureCountX columns by
 * TextureCountY rows, stored in a flat row-major array. Changing either dimension reallocates the
 * array and resets every count to 1. Setting the same pair again keeps the existing counts.
 */
using UnityEngine;

/// <summary>
/// SpriteAnimationScriptでフレーム単位の秒数を計算するのに利用するクラス
/// </summary>
[System.Serializable]
public class bsSpriteAnimationFrameCount
{
    /// <summary>このアニメーションで使うコマの数</summary>
    [SerializeField]
    private int[] animationFrame;
    
    /// <summary>アニメーション名</summary>
    [SerializeField]
    private string animationName = string.Empty;

    /// <summary>X方向の数</summary>
    [SerializeField]
    private int textureCountX = -1;
    /// <summary>Y方向の数</summary>
    [SerializeField]
    private int textureCountY = -1;

    /// <summary>アニメーション名</summary>
    public string AnimationName
    {
        get { return animationName; }
        set { animationName = value; }
    }

    /// <summary>X方向の数</summary>
    public int TextureCountX
    {
        get { return textureCountX; }
        set
        {
            // Keeps the current Y so that only X changes.
            SetTextureCount(value, TextureCountY);
        }
    }

    /// <summary>Y方向の数</summary>
    public int TextureCountY
    {
        get { return textureCountY; }
        set
        {
            SetTextureCount(TextureCountX, value);
        }
    }

    /// <summary> テクスチャの数の設定</summary>
    /// <param name="x">Xの数</param>
    /// <param name="y">Yの数</param>
    public void SetTextureCount(int x, int y)
    {
        //値に変化がない場合は戻る。
        if (textureCountX == x && textureCountY == y) { return; }

        textureCountX = x;
        textureCountY = y;
        // Mathf.Max gives an empty array when the product is negative, for example x = 3 with the
        // initial y of -1.
        animationFrame = new int[Mathf.Max(x * y, 0)];

        for (int i = 0; i < animationFrame.Length; ++i)
        {
            animationFrame[i] = 1;
        }
    }

    /// <summary>カウント数値にアクセス</summary>
    /// <param name="y">Y軸に数値</param>
    /// <param name="x">X軸に数値</param>
    public int this[int y, int x]
    {
        // Row-major index: with 4 columns, cell y = 1, x = 2 is element 1 * 4 + 2 = 6.
        set { animationFrame[y * TextureCountX + x] = value; }
        get { return animationFrame[y * TextureCountX + x]; }
    }
}

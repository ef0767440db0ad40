using UnityEngine;

/// <summary>
/// The int accessors truncate toward zero (2.7 becomes 2, -2.7 becomes -2), and each setter writes
/// only its own field of the rect.
/// </summary>
[System.Serializable]
public class bsSpriteSlice
{
    /// <summary> 画像の切り出し位置 </summary>
    [SerializeField]
    private Rect spriteRect;

    /// <summary> 切り出し位置の名前 </summary>
    [SerializeField]
    private string spriteName = string.Empty;

    /// <summary> 切り出す名前 </summary>
    /// <remarks> Sliceを行うのは外部の人間の為、Set、Getにしか使わないようにしてください </remarks>
    public string SpriteName { get { return spriteName; } set { spriteName = value; } }
    /// <summary> 切り出す場所の大きさ、位置 </summary>
    public Rect SpriteRect { get { return spriteRect; } set { spriteRect = value; } }

    /// <summary> 切り出す範囲の幅 </summary>
    public int width { get { return (int)SpriteRect.width; } set { spriteRect.width = value; }  }
    /// <summary> 切り出す範囲の長さ </summary>
    public int height { get { return (int)SpriteRect.height; } set { spriteRect.height = value; }  }

    /// <summary> 切り出す場所のX </summary>
    public int x { get { return (int)SpriteRect.x; } set { spriteRect.x = value; }  }
    /// <summary> 切り出す場所のY </summary>
    public int y { get { return (int)SpriteRect.y; } set { spriteRect.y = value; }  }
}

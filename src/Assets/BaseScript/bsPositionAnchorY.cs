/// <summary>
/// bsPositionAnchorの縦位置の基準
/// </summary>
public enum bsPositionAnchorY
{
    /// <summary>
    /// 画面の比率で置く
    /// </summary>
    Viewport,

    /// <summary>
    /// 画面の上端から
    /// </summary>
    FixedTop,

    /// <summary>
    /// 画面の下端から
    /// </summary>
    FixedButtom,

    /// <summary>
    /// 中央から
    /// </summary>
    Center,
}

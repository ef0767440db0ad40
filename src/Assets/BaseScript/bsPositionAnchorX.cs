/// <summary>
/// bsPositionAnchorの横位置の基準
/// </summary>
public enum bsPositionAnchorX
{
    /// <summary>
    /// 画面の比率で置く
    /// </summary>
    Viewport,

    /// <summary>
    /// 画面の左端から
    /// </summary>
    FixedLeft,

    /// <summary>
    /// 画面の右端から
    /// </summary>
    FixedRight,

    /// <summary>
    /// 中央から
    /// </summary>
    Center,
}

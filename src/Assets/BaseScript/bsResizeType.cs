/// <summary>
/// bsResizerの拡大方法
/// </summary>
public enum bsResizeType
{
    /// <summary>
    /// 幅だけ画面に合わせる
    /// </summary>
    Width,

    /// <summary>
    /// 高さだけ画面に合わせる
    /// </summary>
    Height,

    /// <summary>
    /// 幅と高さをそれぞれ画面に合わせる
    /// </summary>
    WidthAndHeight,

    /// <summary>
    /// 幅の比率で幅と高さを合わせる
    /// </summary>
    WidthWithHeight,

    /// <summary>
    /// 高さの比率で幅と高さを合わせる
    /// </summary>
    HeightWithWidth,
}

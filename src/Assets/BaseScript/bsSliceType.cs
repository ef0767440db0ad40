/// <summary>
/// テクスチャの切り出しタイプ
/// </summary>
public enum bsSliceType
{
    /// <summary>
    /// TextureCountX,TextureCountYで等分に切り出す
    /// </summary>
    Grid,

    /// <summary>
    /// 自由な矩形で切り出す (スライスID指定)
    /// </summary>
    FreeSlice,

    /// <summary>
    /// 切り出し指定IDで切り出す
    /// </summary>
    CutSlice,
}

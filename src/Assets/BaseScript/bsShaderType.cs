/// <summary>
/// スプライトのシェーダのタイプ (マテリアル配列の番号)
/// </summary>
public enum bsShaderType
{
    /// <summary>
    /// 通常
    /// </summary>
    Normal,

    /// <summary>
    /// マスク
    /// </summary>
    Mask,

    /// <summary>
    /// マスクの内側に描画
    /// </summary>
    MaskIn,

    /// <summary>
    /// マスクの外側に描画
    /// </summary>
    MaskOut,
}

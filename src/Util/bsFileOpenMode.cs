/// <summary>
/// bsFileの開き方
/// </summary>
public enum bsFileOpenMode
{
    /// <summary>
    /// 開いていない
    /// </summary>
    None,

    /// <summary>
    /// テキスト読み込み
    /// </summary>
    Read,

    /// <summary>
    /// バイナリ読み込み
    /// </summary>
    ReadBinary,

    /// <summary>
    /// テキスト書き込み
    /// </summary>
    Write,

    /// <summary>
    /// バイナリ書き込み
    /// </summary>
    WriteBinary,
}

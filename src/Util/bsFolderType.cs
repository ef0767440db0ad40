/// <summary>
/// bsFileの基準フォルダ
/// </summary>
public enum bsFolderType
{
    /// <summary>
    /// セーブデータフォルダ
    /// </summary>
    Data,

    /// <summary>
    /// Assetsフォルダ
    /// </summary>
    Asset,

    /// <summary>
    /// Assets/Resourcesフォルダ
    /// </summary>
    Resource,

    /// <summary>
    /// フルパスで指定
    /// </summary>
    Full,
}

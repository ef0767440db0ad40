/// <summary>
/// ネットワークの状態
/// </summary>
public enum bsNetworkMode
{
    /// <summary>
    /// 接続していない
    /// </summary>
    OffLine,

    /// <summary>
    /// サーバー
    /// </summary>
    ServerConnect,

    /// <summary>
    /// クライアントとしてサーバーを検索中
    /// </summary>
    ClientConnect,

    /// <summary>
    /// クライアントとして接続
    /// </summary>
    Client,
}

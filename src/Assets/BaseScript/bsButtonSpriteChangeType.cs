/// <summary>
/// ボタン時のスプライトの変化
/// </summary>
public enum bsButtonSpriteChangeType
{
    /// <summary>
    /// 変化しない
    /// </summary>
    None,

    /// <summary>
    /// タッチしている間だけ画像を変える
    /// </summary>
    Touch,

    /// <summary>
    /// 離すたびに画像を切り替える(切り替えたまま残る)
    /// </summary>
    Change,
}

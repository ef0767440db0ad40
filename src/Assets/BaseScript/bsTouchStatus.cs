/// <summary>
/// タッチの状態
/// </summary>
public enum bsTouchStatus
{
    /// <summary>
    /// タッチしていない
    /// </summary>
    None,

    /// <summary>
    /// タッチした瞬間
    /// </summary>
    Start,

    /// <summary>
    /// タッチしたまま移動中
    /// </summary>
    Move,

    /// <summary>
    /// タッチしたまま止まっている
    /// </summary>
    On,

    /// <summary>
    /// 離した瞬間
    /// </summary>
    End,
}

/// <summary>
/// ゲームの難易度
/// PlayerPrefs の "difficulty" の値 (0:イージー 1:ノーマル 2:ハード)
/// </summary>
public enum Difficulty
{
	Easy, //イージー
	Normal, //ノーマル
	Difficult, //ハード
}

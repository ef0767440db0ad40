/// <summary>
/// バトル画面のキーの種類
/// 名前はそのまま ButtomStatus/Key{N}/ の下のオブジェクト名になる
/// </summary>
public enum BattleKeyType
{
	Up, //上キー
	Down, //下キー
	Right, //右キー
	Left, //左キー
	ButtonA, //Ａボタン
	ButtonB, //Ｂボタン
	Select, //セレクトボタン
	SoundOn, //サウンドオンのボタン
	SoundOff, //サウンドオフのボタン
}

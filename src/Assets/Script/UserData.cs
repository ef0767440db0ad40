using UnityEngine;

/// <summary>
/// ユーザーの記録 (PlayerPrefs に保存する)
/// </summary>
public static class UserData
{
	/// <summary>
	/// ユーザーの名前 (未設定なら空)
	/// </summary>
	public static string UserName
	{
		get { return PlayerPrefs.GetString("UserName"); }
	}

	/// <summary>
	/// 音を消しているか (true で消音)
	/// </summary>
	public static bool Sound
	{
		get { return PlayerPrefs.GetInt("Sound", 0) == 1; }
		set { PlayerPrefs.SetInt("Sound", value ? 1 : 0); }
	}

	/// <summary>
	/// プレイ回数
	/// </summary>
	public static int PlayCount
	{
		get { return PlayerPrefs.GetInt("PlayCount", 0); }
		set { PlayerPrefs.SetInt("PlayCount", value); }
	}

	/// <summary>
	/// クリア回数
	/// </summary>
	public static int ClearCount
	{
		get { return PlayerPrefs.GetInt("ClearCount", 0); }
		set { PlayerPrefs.SetInt("ClearCount", value); }
	}

	/// <summary>
	/// 最短クリアターン数 (未クリアならどのターン数よりも大きい値)
	/// </summary>
	public static int GameTurnScore
	{
		get { return PlayerPrefs.GetInt("GameTurnScore", int.MaxValue); }
		set { PlayerPrefs.SetInt("GameTurnScore", value); }
	}

	/// <summary>
	/// キー配置の番号
	/// </summary>
	public static int KeyType
	{
		get { return PlayerPrefs.GetInt("KeyType", 0); }
	}
}

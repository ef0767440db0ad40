// Stand-in for MyGooglePlayGamesScript, the game's wrapper of the Google Play Games leaderboard
// (object "ScoreManager"). Google Play Games needs an Android device and a signed-in account,
// so SetScore() sends nothing: it keeps each submitted score in memory (Scores, for tests to
// read) and logs it.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Google Play Games のリーダーボードにスコアを送るスクリプトの代わり (メモリに残してログを出す)
/// </summary>
public class MyGooglePlayGamesScript : MonoBehaviour
{
	/// <summary>
	/// 送ったスコア (リーダーボードのキー, スコア) の送った順
	/// </summary>
	public static List<KeyValuePair<string, int>> Scores = new List<KeyValuePair<string, int>>();

	/// <summary>
	/// スコアを送る
	/// </summary>
	/// <param name="score">スコア</param>
	/// <param name="leaderboardKey">リーダーボードのキー</param>
	public void SetScore(int score, string leaderboardKey)
	{
		Scores.Add(new KeyValuePair<string, int>(leaderboardKey, score));
		Debug.Log("MyGooglePlayGamesScript: score " + score + " to leaderboard " + leaderboardKey);
	}
}

// Stand-in for MyNendScript, the game's wrapper of the nend ad SDK (objects "Nend_Item",
// "Nend_GameOver"). The SDK is a closed mobile ad network that cannot run here, so Show()
// shows no ad: it only logs that an ad would be shown.
using UnityEngine;

/// <summary>
/// nend の広告を表示するスクリプトの代わり (広告は出さずにログだけ出す)
/// </summary>
public class MyNendScript : MonoBehaviour
{
	/// <summary>
	/// 広告を表示する (ここではログを出すだけ)
	/// </summary>
	public void Show()
	{
		Debug.Log("MyNendScript: an ad would show here (" + gameObject.name + ")");
	}
}

using UnityEngine;

/// <summary>
/// タイトルのお店で買った装備 (買った記録は PlayerPrefs にある)
/// </summary>
public class TitleStoreScript : MonoBehaviour
{
	/// <summary>
	/// よろいを持っているか (ＨＰ最大値が１００になる)
	/// </summary>
	public bool IsYoroi
	{
		get { return PlayerPrefs.GetInt("Yoroi", 0) == 1; }
	}

	/// <summary>
	/// かぶとを持っているか (ＳＰ最大値が３０になる)
	/// </summary>
	public bool IsKabuto
	{
		get { return PlayerPrefs.GetInt("Kabuto", 0) == 1; }
	}

	/// <summary>
	/// たてを持っているか (３０％でトラップをふせぐ)
	/// </summary>
	public bool IsTate
	{
		get { return PlayerPrefs.GetInt("Tate", 0) == 1; }
	}
}

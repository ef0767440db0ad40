/*
 * Wraps a pad GameObject and reads the named child sprites placed under it, reporting a button's
 * touch status, or None when the child is missing.
 */
using UnityEngine;

public class bsScreenPad {
	private GameObject bsObj;
	public GameObject gameObject {
		get { return bsObj; }
		set { bsObj = value; }
	}

	private bsScreenPadScript padScript;
	public bsScreenPadScript PadScript {
		get {
			// The component is looked up on first access and cached, so gameObject must be set
			// first.
			if(padScript == null) {
				padScript = gameObject.GetComponent<bsScreenPadScript>();
			}
			return padScript;
		}
	}

	/// <summary>
	/// ボタンのタッチ状態を取得します
	/// </summary>
	/// <returns></returns>
	public bsTouchStatus GetButton(string name) {
		Transform trans = gameObject.transform.Find(name);
		if(trans == null) {
			return bsTouchStatus.None;
		}
		return trans.GetComponent<bsSpriteScript>().Button.TouchStatus;
	}

	public bsSpriteScript GetSprite(string name) {
		Transform trans = gameObject.transform.Find(name);
		if(trans == null) {
			return null;
		}
		return trans.GetComponent<bsSpriteScript>();
	}
}

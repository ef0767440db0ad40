/*
 * Counts, per key, how many consecutive Update calls have seen the Android menu, back (Escape) and
 * home keys held, and resets a count to 0 once its key is released. The Get...Key methods return
 * true only when a count is exactly 1, so a press registers on its first update. Update must run
 * once per frame before they are read.
 */
using UnityEngine;

/// <summary>
/// //アンドロイド端末のキーを取得するクラスです
/// </summary>
public static class bsAndroidKey {
	private static int BackKeyTime = 0;	//戻るキーを押されている時間を取得する
	private static int HomeKeyTime = 0;	//ホームキーを押されている時間を取得する
	private static int MenuKeyTime = 0; //メニューキーを押されている時間を取得する

	public static int GetMenuKeyTime() {
		return MenuKeyTime;
	}

	public static bool GetMenuKey() {
		if(MenuKeyTime == 1) {
			return true;
		}
		return false;
	}

	public static int GetBackKeyTime() {
		return BackKeyTime;
	}

	public static bool GetBackKey() {
		if(BackKeyTime == 1) {
			return true;
		}
		return false;
	}

	public static int GetHomeKeyTime() {
		return HomeKeyTime;
	}

	public static bool GetHomeKey() {
		if(HomeKeyTime == 1) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// キーの情報を更新
	/// </summary>
	public static void Update() {
		if(Input.GetKey(KeyCode.Menu)) {
			MenuKeyTime++;
		}
		else if(MenuKeyTime > 0) {
			MenuKeyTime = 0;
		}

		if(Input.GetKey(KeyCode.Escape)) {
			BackKeyTime++;
		}
		else if(BackKeyTime > 0) {
			BackKeyTime = 0;
		}

		if(Input.GetKey(KeyCode.Home)) {
			HomeKeyTime++;
		}
		else if(HomeKeyTime > 0) {
			HomeKeyTime = 0;
		}
	}
}

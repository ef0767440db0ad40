using UnityEngine;

/// <summary>
/// プレイ時間を管理するスクリプト
/// </summary>
public class bsPlayTime {
	private long t1;

	//各項目表示フラグ
	public bool isDrawH = true;
	public bool isDrawM = true;
	public bool isDrawS = true;
	public bool isDrawMS = true;

	public void Update() {
		t1 += (int)bsFps.speed;
	}

	public void AddTime(long t) {
		t1 += (int)(t * bsFps.speed);

		//マイナスがいかないように
		if(t1 < 0) {
			t1 = 0;
		}
	}

	public long GetTimeValue() {
		return t1;
	}

	public string GetTime() {
		return string.Empty + t1;
	}

	public void SetTime (string t){
		t1 = long.Parse (t);
	}

	public void SetTime (long t){
		t1 = (int)(t * bsFps.speed);
	}

	public string GetString() {
		string ret = string.Empty;
		if(isDrawH) {
			ret += string.Format("{0:D3}", (int)(t1 / 216000));
			if(isDrawM) {
				ret += ":";
			}
		}
		if(isDrawM) {
			ret += string.Format("{0:D2}", (int)((t1 % 216000) / 3600));
			if(isDrawS) {
				ret += ":";
			}
		}
		if(isDrawS) {
			ret += string.Format("{0:D2}", (int)((t1 % 3600) / 60));
			if(isDrawMS) {
				ret += ":";
			}
		}
		if(isDrawMS) {
			ret += string.Format("{0:D2}", (int)((t1 % 60) / 0.6));
		}
		return ret;

	}
}

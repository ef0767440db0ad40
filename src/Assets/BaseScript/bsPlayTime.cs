/*
 * Accumulates a tick counter scaled by bsFps.speed and formats it as hours, minutes, seconds and
 * hundredths, with 60 ticks counted as one second.
 */
using UnityEngine;

/// <summary>
/// プレイ時間を管理するスクリプト
/// </summary>
public class bsPlayTime {
	private long time;

	//各項目表示フラグ
	public bool isDrawH = true;
	public bool isDrawM = true;
	public bool isDrawS = true;
	public bool isDrawMS = true;

	public void Update() {
		time += (int)bsFps.speed;
	}

	public void AddTime(long t) {
		time += (int)(t * bsFps.speed);

		//マイナスがいかないように
		if(time < 0) {
			time = 0;
		}
	}

	public long GetTimeValue() {
		return time;
	}

	public string GetTime() {
		return string.Empty + time;
	}

	public void SetTime (string t){
		time = long.Parse (t);
	}

	public void SetTime (long t){
		time = (int)(t * bsFps.speed);
	}

	public string GetString() {
		// At 60 ticks a second, 216000 ticks is an hour and 3600 is a minute. For example, time
		// 3725 gives 000:01:02:08, where the last field is 5 / 0.6, truncated to hundredths.
		string ret = string.Empty;
		if(isDrawH) {
			ret += string.Format("{0:D3}", (int)(time / 216000));
			if(isDrawM) {
				ret += ":";
			}
		}
		if(isDrawM) {
			ret += string.Format("{0:D2}", (int)((time % 216000) / 3600));
			if(isDrawS) {
				ret += ":";
			}
		}
		if(isDrawS) {
			ret += string.Format("{0:D2}", (int)((time % 3600) / 60));
			if(isDrawMS) {
				ret += ":";
			}
		}
		if(isDrawMS) {
			ret += string.Format("{0:D2}", (int)((time % 60) / 0.6));
		}
		return ret;

	}
}

/*
 * Times real elapsed intervals between paired calls that share a name. The first call starts the
 * timer and returns -1. The second call returns the elapsed seconds and forgets the name. Log,
 * LogError and LogWarning have empty bodies, so their messages are dropped.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>デバック用の関数群</summary>
public static class bsDebug {
	//タイマーデバック
	static private List<float> DebugTime = new List<float>();
	static private List<string> DebugTimeName = new List<string>();

	/// <summary>タイマーのカウント開始時間を登録</summary>
	static public float SetDebugTimer( string name, bool log = true ){
		int debugid = DebugTimeName.IndexOf(name);
		//ない場合
		if( debugid == -1 ){
			DebugTimeName.Add(name);
			// Inserting at the new name's index keeps DebugTime aligned with DebugTimeName.
			DebugTime.Insert( DebugTimeName.IndexOf(name),Time.realtimeSinceStartup );
			return -1;
		}
		float f = Time.realtimeSinceStartup - DebugTime[debugid];
		if( log ){
			bsDebug.Log( "Timder:" + name + " " + f*1000 + " ms");
		}
		DebugTime.RemoveAt(debugid);
		DebugTimeName.Remove(name);
		return f;
	}

	static public void Log( object message ){
	}

	static public void LogError( object message ){
	}

	static public void LogWarning( object message ){
	}
}

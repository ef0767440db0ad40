using UnityEngine;

/// <summary>
/// Each axis property reads Input.gyro on every access; nothing is cached.
/// </summary>
public static class bsGyro {
	/// <summary>
	/// ジャイロの利用フラグ
	/// </summary>
	/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
	private static bool enabled {
		get { return Input.gyro.enabled; }
		set { Input.gyro.enabled = value; }
	}
	
	/// <summary>
	/// X軸の値を取得
	/// </summary>
	/// <value>The x.</value>
	public static float x {
		// Components of the gravity vector, not rotation rate.
		get { return  Input.gyro.gravity.x; }
	}
	
	/// <summary>
	/// Y軸の値を取得
	/// </summary>
	/// <value>The y.</value>
	public static float y {
		get { return Input.gyro.gravity.y; }
	}
	
	/// <summary>
	/// Z軸の値を取得
	/// </summary>
	/// <value>The z.</value>
	public static float z {
		get { return Input.gyro.gravity.z; }
	}
}

// 敵のデータを格納するクラス
public static class BattleEnemyData
{
	// 敵のデータ
	static EnemyData[] data = new EnemyData[50];
	// ボスのデータ
	static EnemyData[] bossData = new EnemyData[10];

	// 敵の情報取得系
	#region　GetValue

	/// <summary>
	/// 敵の名前を取得
	/// </summary>
	/// <returns>敵の名前</returns>
	/// <param name="id">名前を取得したい敵ID</param>
	public static string GetName( int id )
	{
		// Only ids at or past the end fall back to null; the id must not be negative.
		if (data.Length <= id) {
			return null;
		}
		return data [id].name;
	}

	/// <summary>
	/// 敵のテクスチャIDを取得
	/// </summary>
	/// <returns>テクスチャIDを取得</returns>
	/// <param name="id">テクスチャIDを取得したい敵ID</param>
	public static int GetTextureID( int id )
	{
		// An out-of-range id yields 0, which BattleEnemyScript treats as the fallback enemy.
		if (data.Length <= id) {
			return 0;
		}
		return data [id].textureID;
	}

	/// <summary>
	/// 敵のレベルを取得
	/// </summary>
	/// <returns>敵のレベル</returns>
	/// <param name="id">レベルを取得したい敵ID</param>
	public static int GetLv( int id )
	{
		if (data.Length <= id) {
			return 0;
		}
		return data [id].lv;
	}

	/// <summary>
	/// ボスの名前を取得
	/// </summary>
	/// <returns>ボスの名前</returns>
	/// <param name="id">ボスの名前を取得したいボスID</param>
	public static string GetBossName( int id )
	{
		// No bounds check here, so the id must be 0 to 9 and LoadEnemyData must have run.
		return bossData [id].name;
	}

	/// <summary>
	/// ボスのテクスチャIDを取得
	/// </summary>
	/// <returns>ボスのテクスチャIDを取得</returns>
	/// <param name="id">ボスの名前を取得したいボスID</param>
	public static int GetBossTextureID( int id )
	{
		return bossData [id].textureID;
	}

	/// <summary>
	/// ボスのレベルを取得
	/// </summary>
	/// <returns>ボスのレベル</returns>
	/// <param name="id">ボスの名前を取得したいボスID</param>
	public static int GetBossLv( int id )
	{
		return bossData [id].lv;
	}

	/// <summary>
	/// ボスの取り巻きのレベルを取得
	/// </summary>
	/// <returns>ボスの取り巻きレベル</returns>
	/// <param name="id">ボスの名前を取得したいボスID</param>
	public static int GetBossSummonLv( int id )
	{
		return bossData [id].summonLv;
	}

	/// <summary>
	/// ボスの取り巻きを生成するのに必要な対象の撃破数
	/// </summary>
	/// <returns>-1 の場合は指定無しで倒したら</returns>
	/// <param name="id">ボスの名前を取得したいボスID</param>
	public static int GetBossSummonKillCount( int id )
	{
		return bossData [id].summonKillCount;
	}

	/// <summary>
	/// ボスが勝手に動くとき true  
	/// 勝手に動かないとき false
	/// </summary>
	/// <param name="id">ボスの名前を取得したいボスID</param>
	public static bool GetBossAutoSummon( int id )
	{
		// Any nonzero value in the file counts as true.
		return (bossData [id].autoSummon == 0 ? false : true);
	}

	/// <summary>
	/// 出現時のメッセージを取得
	/// </summary>
	/// <returns>出現時のメッセージ</returns>
	/// <param name="id">メッセージを取得したいボスのID</param>
	public static string GetEnemyStartText(int id)
	{
		return bossData[id].startText;
	}

	/// <summary>
	/// 撃破したときのメッセージを取得
	/// </summary>
	/// <returns>撃破したときのメッセージ</returns>
	/// <param name="id">メッセージを取得したいボスのID</param>
	public static string GetEnemyEndText(int id)
	{
		return bossData [id].endText;
	}
	#endregion

	// 全ての敵データのロード
	public static void LoadEnemyData()
	{
		// Records are read by position: name, textureID, lv, repeated 50 times. A missing field
		// shifts every later value.
		bsFileReader fr = new bsFileReader();
		fr.LoadFile ("Battle/EnemyData/EnemyList");
		for (int i = 0; i < data.Length; i++) {
			data [i] = new EnemyData ();

			// 敵のデータを取得
			data [i].name = fr.ReadString ();
			data [i].textureID = fr.ReadInt ();
			data [i].lv = fr.ReadInt ();
		}
		fr.Close ();

		fr.LoadFile ("Battle/EnemyData/BossList");
		for (int i = 0; i < bossData.Length; i++) {
			bossData [i] = new EnemyData ();

			// ボスのデータを取得
			bossData [i].name = fr.ReadString ();
			// Boss records put lv before textureID, the reverse of enemy records.
			bossData [i].lv = fr.ReadInt ();
			bossData [i].textureID = fr.ReadInt ();
			bossData [i].summonLv = fr.ReadInt ();
			bossData [i].summonKillCount = fr.ReadInt ();
			bossData [i].autoSummon = fr.ReadInt ();

			// ボスが出現・倒したときのメッセージ
			bossData [i].startText = fr.ReadString ().Replace ("\\n", "\n");
			// Both messages turn a literal backslash-n in the file into a line break.
			bossData [i].endText   = fr.ReadString ().Replace ("\\n", "\n");
		}
		fr.Close ();
	}

	// 敵のデータクラス
	class EnemyData
	{
		// 敵の名前	
		public string name;

		// 敵のレベル
		public int lv; 

		// 敵のテクスチャID
		public int textureID;

		// ボスが出現したときの情報
		public string startText;

		// ボスが敗北したときの情報
		public string endText;

		// ボスの倒巻のレベル
		public int summonLv;

		// ボスの倒巻を出現する為の倒す対象の数
		public int summonKillCount;

		// ボスをオートで動かすとき
		public int autoSummon;
	};
}

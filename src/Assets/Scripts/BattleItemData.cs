// 全てのアイテムのデータを管理
public static class BattleItemData
{
	// データを参照するためのstaticクラスなのでインスタンス化しない
	public const int ITEMDATA_MAX = 9;

	// アイテムのデータ
	static ItemData[] data = new ItemData[ ITEMDATA_MAX ];

	// 上から順に情報を取得
	public static string GetName( int id )
	{
		return data[id].name;
	}
	public static string GetText( int id , int index )
	{
		// index must be 0 or 1, because each item holds the two text lines read from its file.
		return data[id].text[index];
	}
	public static int GetDrop( int id )
	{
		// Drop weights depend on difficulty: 0 reads the easy column, and any other value reads
		// the second column.
		if (BattlePlayerScript.Difficulty == 0) {
			// イージーモード
			return data [id].dropEasy;
		} else {
			// それ以外
			return data [id].dropElse;
		}
	}
	public static int GetGold( int id )
	{
		return data[id].gold;
	}

	/// <summary>
	/// アイテムボックスがトラップになる確率を取得
	/// 難易度によって上限値が異なる為、プロパティとして取得する
	/// </summary>
	public static int GetTrap
	{
		get {
			if (BattlePlayerScript.Difficulty == 0) {
				// イージーモードは 10%
				return 10;
			} else {
				// それ以外はイージーモードより多く設定する
				return 20;
			}
		}
	}

	// 難易度
	enum difficulty
	{
		easy , nomal , hard
	};

	// アイテムのデータを格納、全てのアイテムの情報をファイルから読み込んで格納
	public static void LoadItemData()
	{
		bsFileReader fr = new bsFileReader();

		// 一つずつ取得
		for (int i = 0; i < data.Length; i++) {
			// 初期化し、読み込み開始
			fr = new  bsFileReader();
			data [i] = new ItemData ();
			// Files item0 to item8 are read in the order name, two text lines, easy weight, other
			// weight, gold. A missing file leaves that entry with a null name, null texts and zero
			// values.
			if( fr.LoadFile( "Battle/ItemData/item" + ( i ) ) == false ) {
				continue;
			}
			
			data [i].name = fr.ReadString ();
			for( int j = 0; j < 2 ; j ++ ) {
				data[i].text[j] = fr.ReadString();
			}
			data [i].dropEasy = fr.ReadInt ();
			data [i].dropElse = fr.ReadInt ();
			data [i].gold = fr.ReadInt ();

			// ファイルを閉じる
			fr.Close();
		}
	}

	// アイテムのデータを表すクラス
	class ItemData
	{
		// アイテムの名前
		public string name;

		// ドロップを取得した合計コイン
		public int gold;

		// ドロップ確率
		public int dropEasy;
		public int dropElse;

		// テキスト
		public string[] text;

		public ItemData()
		{
			// The array is allocated here so LoadItemData can fill both text slots directly.
			text = new string[2];
		}
	};
}

// 全ての特技のデータを管理
public static class BattleSkillData
{
	// データを参照するためのstaticクラスなのでインスタンス化しない
	const int SKILLDATA_MAX = 7;

	// 特技のデータ
	static SkillData[] data = new SkillData[ SKILLDATA_MAX ];

	// 上から順に情報を取得
	public static string GetName( int id )
	{
		// Call LoadSkillData first: until it runs, every slot of data is null, and these getters
		// index it by id directly.
		return data[id].name;
	}
	public static string GetText( int id , int index )
	{
		return data[id].text[index];
	}
	public static int GetCostSP( int id )
	{
		return data[id].costSP;
	}

	// 特技のデータを格納、全ての特技の情報をファイルから読み込んで格納
	public static void LoadSkillData()
	{
		bsFileReader fr = new bsFileReader();

		// 一つずつ取得
		for (int i = 0; i < data.Length; i++) {
			// 初期化し、読み込み開始
			fr = new  bsFileReader();
			// The slot is filled before the file check, so a skill whose file fails to load keeps
			// a null name, null texts and a costSP of 0.
			data [i] = new SkillData ();
			if( fr.LoadFile( "Battle/SkillData/skill" + ( i ) ) == false ) {
				continue;
			}

			// Each file lists the name, then two text lines, then the SP cost, and they are read
			// in that order.
			data [i].name = fr.ReadString ();
			for( int j = 0; j < 2 ; j ++ ) {
				data[i].text[j] = fr.ReadString();
			}
			data [i].costSP = fr.ReadInt ();

			// ファイルを閉じる
			fr.Close();
		}
	}

	// 特技のデータを表すクラス
	class SkillData
	{
		// 特技の名前
		public string name;

		// 消費するSP
		public int costSP;

		// テキスト
		public string[] text;

		public SkillData()
		{
			text = new string[2];
		}
	};
}

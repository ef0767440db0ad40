/// <summary>
/// バトル中に持っているアイテムの数 (バトルごとに初期化するのでメモリに持つ)
/// </summary>
public static class UserItemData
{
	/// <summary>
	/// 持てるアイテムの最大数 (アイテムウィンドウの行数)
	/// </summary>
	const int ITEM_MAX = 10;

	//アイテムＩＤごとの個数
	static int[] itemCount = new int[BattleItemData.ITEMDATA_MAX];

	/// <summary>
	/// アイテムをすべて０個にする
	/// </summary>
	public static void InitItemCount()
	{
		itemCount = new int[BattleItemData.ITEMDATA_MAX];
	}

	/// <summary>
	/// アイテムの個数を増減する
	/// </summary>
	/// <param name="id">アイテムＩＤ</param>
	/// <param name="count">増減する数</param>
	public static void AddItemCount(int id, int count)
	{
		itemCount[id] += count;
	}

	/// <summary>
	/// アイテムの個数を取得する
	/// </summary>
	/// <param name="id">アイテムＩＤ</param>
	/// <returns>個数</returns>
	public static int GetItemCount(int id)
	{
		return itemCount[id];
	}

	/// <summary>
	/// アイテムが最大数まであるか
	/// </summary>
	public static bool isItemMax
	{
		get
		{
			int count = 0;
			for (int i = 0; i < itemCount.Length; i++)
			{
				count += itemCount[i];
			}
			return count >= ITEM_MAX;
		}
	}
}

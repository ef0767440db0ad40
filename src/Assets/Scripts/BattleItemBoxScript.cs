/*
 * Spawns and tracks treasure boxes on the battle map. CreateItemBox adds an object whose OnAwake
 * registers it in the static itemBoxList, then rolls whether it is a trap or which item it holds;
 * OnStart picks the texture from boxType. OnDestroy removes a box from the list, and Init deletes
 * all boxes and clears the list.
 */
using System.Collections.Generic;
using UnityEngine;

// アイテムボックスを制御するスクリプト
public class BattleItemBoxScript : BattleCharacterScript
{
	// 生成したアイテムボックスを格納、参照
	static List<BattleItemBoxScript> itemBoxList = new List<BattleItemBoxScript>();
	public static List<BattleItemBoxScript> ItemBoxList
	{
		get { return itemBoxList; }
	}
	
	public static void Init()
	{
		for (int i = 0; i < itemBoxList.Count; i++) {
			itemBoxList[i].Delete();
		}
		ItemBoxList.Clear ();
	}

	/// <summary>
	/// 指定したマス位置にアイテムボックスを生成
	/// </summary>
	/// <returns>生成したアイテムボックスのスクリプト</returns>
	/// <param name="x">指定するマス位置のx座標</param>
	/// <param name="y">指定するマス位置のy座標</param>
	public static BattleItemBoxScript CreateItemBox( int x , int y )
	{
		// オブジェクトの作成
		bsGameObject itemBox = new bsGameObject();
		itemBox.CreateObject( BattleMap.MapObject.gameObject );
		
		// 作成したオブジェクトにスクリプトを設定
		BattleItemBoxScript script = itemBox.gameObject.AddComponent<BattleItemBoxScript> ();
		
		// アイテムボックスの初期座標を設定
		script.SetPosition (x, y);

		// One roll of GetRand() % 100 decides both choices: a value below GetTrap (10 on easy, 20
		// otherwise) gives a trap, and any other value walks the drop weights.
		int rand = bsRandom.GetRand () % 100;

		if (rand < BattleItemData.GetTrap) {
			script.trapFlag = true;

			// イージーモードのときはトラップの種類を固定
			if( BattlePlayerScript.Difficulty == 0 ) {
				script.itemID = 0;
			} else {
				script.itemID = bsRandom.GetRand() % 4;
			}

		} else {
			// Off easy, with roll 35 and weights 10 then 20: 35 - 20 = 15, 15 is not below 10 so 5
			// remains, and 5 < 20 selects item 1. If no weight range matches, itemID keeps 0 and
			// boxType keeps 0.
			rand -= BattleItemData.GetTrap;

			for( int i = 0 ; i < BattleItemData.ITEMDATA_MAX ; i++ ) {
				if( rand < BattleItemData.GetDrop(i) ) {
					script.itemID = i;

					// アイテムボックスのテクスチャのみ特別な処理を行う
					switch( i ) {
					// Only items 0, 2, 6 and 5 get special box textures, types 1 to 4; all other
					// items keep type 0.
					case 0: script.boxType = 1; break;
					case 2: script.boxType = 2; break;
					case 6: script.boxType = 3; break;
					case 5: script.boxType = 4; break;
					}

					break;
				}
				rand -= BattleItemData.GetDrop(i);

			}
		}

		return script;
	}
	/// <summary>
	/// アイテムID
	/// </summary>
	int itemID;
	public int ItemID
	{
		get { return itemID; }
	}

	/// <summary>
	/// アイテムボックスのタイプ
	/// 0 : 通常タイプ
	/// 1 : ｈｐ回復用
	/// 2 : レベルアップ用
	/// 3 : コイン
	/// </summary>
	int boxType;
	public int BoxType{
		get { return boxType; }
	}

	/// <summary>
	/// トラップ                    : === true
	/// Box にアイテムが入っている : === false
	/// </summary>
	/// <value><c>true</c> if this instance is trap; otherwise, <c>false</c>.</value>
	bool trapFlag;
	public bool isTrap
	{
		get { 
			return trapFlag;
		}
	}

	// 既に開封しているかのフラグ
	bool openFlag = false;

	// Box を開封しているかの取得
	public bool isOpen
	{
		get{ return openFlag; }
	}

	// Box のアイテム名
	public string ItemName
	{
		get { return BattleItemData.GetName ( ItemID ); }
	}

	// Box を開封する
	public void OpenItemBox()
	{
		sprite.SetUV (1, 0);
		openFlag = true;
	}

	void OnDestroy()
	{
		itemBoxList.Remove (this);
	}

	// Frame ゲーム起動時の初期化処理
	void OnAwake()
	{
		sprite.SortingOrder = 2;

		itemBoxList.Add (this);
	}

	// Frame ゲーム起動後の初期化処理
	void OnStart()
	{
		sprite.SetTexture( bsGame.GetTextureSetting("DotTexture", "ItemBox" + boxType ) );
		// Box type 4 is drawn at 64 pixels and every other type at 80.
		if (boxType == 4) {
			sprite.SetSize( 64 , 64 );
		} else {
			sprite.SetSize( 80 , 80 );
		}
	}

	// 毎フレームごとに更新処理
	void OnUpdate () {
		
	}
}

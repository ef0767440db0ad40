/*
 * Runs the player on the battle map: creation as a single shared instance, stats, input, turn
 * results, items and skills. Each stat is a property whose setter also refreshes its HUD sprite,
 * so changes should go through the property, not the field. Input in UpdateKey turns a successful
 * move into a turn, and OnMoveEnd then spawns a boss, a chest or an enemy and resolves the tile
 * the player landed on. Items and skills may set usingItemID to start a multi-frame effect. While
 * it is set, OnUpdate runs UpdateUsingItem instead of input, and the boss move waits until the
 * effect ends.
 */
using UnityEngine; 

//プレイヤーのゲーム上の動き
public class BattlePlayerScript : BattleCharacterScript
{
	/// <summary>
	/// Looked up in OnAwake; its IsYoroi, IsKabuto and IsTate flags give the starting HP, the
	/// starting SP and the shield's chance to block traps.
	/// </summary>
	TitleStoreScript TitleStore;


	bsFontSprite lvText = new bsFontSprite(); //プレイヤーのレベルのフォントスプライト
	bsFontSprite lvTextTop = new bsFontSprite(); //プレイヤーのレベルのフォントスプライト
	bsFontSprite hpText = new bsFontSprite(); //プレイヤーのＨＰのフォントスプライト
	bsFontSprite spText = new bsFontSprite(); //プレイヤーのＳＰのフォントスプライト
	bsFontSprite turnText = new bsFontSprite(); //バトル中のターン数のフォントスプライト
	bsFontSprite scoreText = new bsFontSprite(); //スコアのフォントスプライト
	bsFontSprite expText = new bsFontSprite(); //次のレベルまでのポイントのフォントスプライト
	bsSprite poisonStatus = new bsSprite(); //プレイヤーの毒状態のスプライト
	bsGaugeSprite hpGauge = new bsGaugeSprite(); //プレイヤーのHPのゲージスプライト
	bsGaugeSprite spGauge = new bsGaugeSprite(); //プレイヤーのSPのゲージスプライト

	/// <summary>
	/// Backing fields for the properties below; writing them directly skips the clamping and the
	/// HUD refresh done in the setters.
	/// </summary>
	int lv; //プレイヤーのレベル
	int exp; //プレイヤーの経験値
	int gameScore; //プレイヤーのスコア
	int eye; //プレイヤーの目潰し状態の値
	bool poison; //プレイヤーの毒状態の値
	int hpMax; //プレイヤーのＨＰの最大値
	int hp; //プレイヤーのＨＰの値
	int spMax; //プレイヤーのＳＰの最大値
	int sp; //プレイヤーのＳＰの値
	int battleTurnCount; //バトル中のターン数

	/// <summary>
	/// -1 means no item or skill effect is running; 6 is the flying fire and 7 the screen flash,
	/// both handled frame by frame in UpdateUsingItem.
	/// </summary>
	int usingItemID = -1; //アイテム使用中か、アイテムの値
	int usingItemFrameCount; //使用中のアイテムのアニメ用カウント値
	bsSprite fireSprite = new bsSprite(); //たいまつを投げたときのスプライトの値
	/// <summary>
	/// Last map tile checked by the flying fire, so each tile it crosses is checked for an enemy
	/// only once.
	/// </summary>
	int itemCheckX = -1; //フレイムソード系アイテムを使用中に通った座標
	int itemCheckY = -1;

	/// <summary>
	/// Counted in EnemyKill and compared in OnMoveEnd against the kill count that summons the next
	/// boss.
	/// </summary>
	int bossKillCount; //現ダンジョン攻略中のボス討伐数

	/// <summary>
	/// The single live player; CreatePlayer replaces it and the static player property exposes it.
	/// </summary>
	static BattlePlayerScript playerScript = null; //プレイヤー本人のスクリプト
	public static BattlePlayerScript player
	{
		get { return playerScript; }
	}

	/// <summary>
	/// プレイヤーを生成する
	/// </summary>
	/// <param name="x">初期Ｘ座標(マップ座標)</param>
	/// <param name="y">初期Ｙ座標(マップ座標)</param>
	/// <returns>生成したプレイヤーのスクリプト</returns>
	public static BattlePlayerScript CreatePlayer(int x, int y)
	{
		//生成前にもうすでにプレイヤーになにがいたら削除する
		if (playerScript != null)
			playerScript.Delete();

		//オブジェクトを生成する
		bsGameObject obj = new bsGameObject();
		// Deletes any previous player first so only one instance exists, then attaches the script
		// to a new object under the map object and places it on the map coordinates given.
		obj.CreateObject(BattleMap.MapObject.gameObject);
		playerScript = obj.gameObject.AddComponent<BattlePlayerScript>();

		//プレイヤーの初期座標を設定する
		playerScript.SetPosition(x, y);
		return playerScript;
	}

	/// <summary>
	/// プレイヤーの名前
	/// </summary>
	public string PlayerName
	{
		get { return UserData.UserName; }
	}
	/// <summary>
	/// ゲームの難易度
	/// </summary>
	public static int Difficulty
	{
		get { return PlayerPrefs.GetInt("difficulty"); }
	}
	/// <summary>
	/// 最終ボス数
	/// </summary>
	public static int LastBossNum
	{
		get
		{
			// Difficulty 2 has one more boss; EnemyKill compares a boss's isBoss value against
			// this number to decide on game clear.
			if (Difficulty == 2)
			{
				return 5;
			}
			else
			{
				return 4;
			}
		}
	}

	/// <summary>
	/// プレイヤーのレベル
	/// </summary>
	public int Lv
	{
		// Caps the level at 30 and updates both level labels. Reaching 30 hides the HUD line for
		// the experience still needed, since GetNextLvExp then returns a fixed 9999.
		set
		{
			//レベルを設定して表示も変える
			lv = Mathf.Min(value, 30);
			lvText.text = lv.ToString();
			lvTextTop.text = lv.ToString();

			//レベルが30以上ならレベルを30でメインウィンドウの経験値を非表示にする
			if (lv >= 30)
			{
				lv = 30;
				bsWindow.FindGuiObject("PlayerStatus/PlayerExp").SetActive(false);
			}
		}
		get { return lv; }
	}
	/// <summary>
	/// プレイヤーの経験値
	/// </summary>
	public int Exp
	{
		// Experience carries over across level-ups. Example on difficulty 1: at Lv 1 the threshold
		// is 7, so setting 10 gives Lv 2 with exp 3, the next threshold is 14, and the label shows
		// 11. Each level-up pauses the BGM, plays the level-up sound and adds 10 to HpMax and Hp
		// and 5 to SpMax.
		set
		{
			//経験値を設定して表示も変える
			exp = value;

			//経験値が一つ上のレベルになるまできたらレベルを上がらせる
			while (exp >= GetNextLvExp())
			{
				BattleMainScript.Sound.GetSound("bgm").Pause();
				BattleMainScript.Sound.GetSound("Lvup").Play();
				exp -= GetNextLvExp();
				Lv++;
				HpMax += 10;
				Hp += 10;
				SpMax += 5;
				BattleMainScript.TextWindow.SetText(PlayerName + "の LVが " + Lv + "に上がった！");
			}
			expText.text = (GetNextLvExp() - exp).ToString();
		}
		get { return exp; }
	}
	/// <summary>
	/// プレイヤーのスコア
	/// </summary>
	public int GameScore
	{
		set
		{
			//スコアを設定して表示も変える
			gameScore = value;

			//スコアのマックス
			if (gameScore > 999999)
			{
				// Capped at six digits so that the D6 format always shows six characters; for
				// example 1234 is shown as 001234.
				gameScore = 999999;
			}

			//スコアを表示
			scoreText.text = string.Format("{0:D6}", gameScore);
		}
		get { return gameScore; }
	}
	/// <summary>
	/// プレイヤーの目潰し状態の値
	/// </summary>
	public int Eye
	{
		set
		{
			//目潰し値を設定して表示も変える
			eye = value;

			//メインカメラにある目潰し用のスプライトの表示を切り替える
			bsWindow.MainCamera.Find("EyeSprite").SetActive(eye > 0);
		}
		// Counts down by one per move in OnMoveEnd, and the blind overlay on the camera stays on
		// while the value is above 0.
		get { return eye; }
	}
	/// <summary>
	/// プレイヤーの毒状態の値
	/// </summary>
	public bool Poison
	{
		set
		{
			//毒状態を設定して毒アイコンの表示を切り替える
			poison = value;
			poisonStatus.gameObject.SetActive(poison);
		}
		get { return poison; }
	}
	/// <summary>
	/// プレイヤーのＨＰの最大値
	/// </summary>
	public int HpMax
	{
		set
		{
			//ＨＰを設定する
			hpMax = value;
			// Updates only the gauge maximum. The HP text and the current value are redrawn only
			// on the next Hp write, which is why level-ups and item 8 write Hp right after HpMax.
			hpGauge.GaugeValueMax = hpMax;
		}
		get { return hpMax; }
	}
	/// <summary>
	/// プレイヤーのＨＰの値
	/// </summary>
	public int Hp
	{
		set
		{
			//ＨＰを設定して表示も変える
			hp = value;
			
			//ＨＰがＨＰマックスまで行ったらＨＰをＨＰマックスにする
			if (hp > HpMax)
			{
				// Capped at HpMax. Reaching 0 or less hides the player sprite, sets the game-over
				// flag and prints the death line; OnUpdate then stops taking input.
				hp = HpMax;
			}
			//HPを０にさせると削除しＧａｍｅＯｖｅｒフラグをオンにする
			else if (hp <= 0)
			{
				hp = 0;
				sprite.ActiveObject = false;
				BattleMainScript.GameOver = true;
				BattleMainScript.TextWindow.SetText(PlayerName + " は しんでしまった");
			}

			//ＨＰ設定に合わせて設定値の変更
			hpText.text = hp + "/" + HpMax;
			// Uses integer division for the warning colour: with HpMax 50 the message window turns
			// red at 10 HP or less.
			hpGauge.GaugeValue = hp;

			//HPが５分の１以下になると警戒色になる
			if (hp <= HpMax / 5)
				BattleMainScript.TextWindow.BackSprite.color = new Color(0.5f, 0f, 0f, 1f);
			else
				BattleMainScript.TextWindow.BackSprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		}
		get { return hp; }
	}
	/// <summary>
	/// プレイヤーのＳＰの最大値
	/// </summary>
	public int SpMax
	{
		set
		{
			//ＳＰを設定する
			spMax = value;
			// Writing Sp again clamps the current SP to the new maximum and redraws its text and
			// gauge.
			spGauge.GaugeValueMax = spMax;

			//ＳＰ設定をもう一度行って最大値以上でないか確かめる
			Sp = sp;
		}
		get { return spMax; }
	}
	/// <summary>
	/// プレイヤーのＳＰの値
	/// </summary>
	public int Sp
	{
		set
		{
			//ＳＰを設定して表示も変える
			sp = value;

			//ＳＰがＳＰマックスまで行ったらＳＰをＳＰマックスにする
			if (sp > spMax)
			{
				sp = spMax;
			}
			else if (sp < 0)
			{
				sp = 0;
			}

			//ＳＰ設定に合わせて設定値の変更
			spText.text = sp + "/" + spMax;
			spGauge.GaugeValue = sp;
		}
		get { return sp; }
	}

	/// <summary>
	/// バトル中のターン数
	/// </summary>
	public int BattleTurnCount
	{
		set 
		{
			//ターン数を設定して表示も変える
			battleTurnCount = value;
			// Each turn increase also regains 1 SP through the Sp setter. In OnAwake spMax is
			// still 0, so that extra point is clamped straight back to 0.
			turnText.text = battleTurnCount + "ターンめ";

			//SP回復処理
			Sp++;
		}
		get { return battleTurnCount; }
	}

	/// <summary>
	/// 次のＬＶに上がるまでに必要な経験値量を返す
	/// </summary>
	/// <returns>次のＬＶに上がるまでに必要な経験値量</returns>
	public int GetNextLvExp()
	{
		// Example: Lv 4 needs 28 on the default difficulty and 32 on difficulty 2.
		if (lv >= 30)
		{
			return 9999;
		}
		else
		{
			switch (Difficulty)
			{
			case 2:
				return lv * 8;
			default:
				return lv * 7;
			}
		}
	}

	/// <summary>
	/// キーの制御
	/// </summary>
	void UpdateKey()
	{
		//サウンドのキーがタッチされていたら音が鳴らすかを切り替える
		if (BattleKey.GetKeyStatus(BattleKeyType.SoundOn) == bsTouchStatus.End || BattleKey.GetKeyStatus(BattleKeyType.SoundOff) == bsTouchStatus.End)
		{
			// The sound sprites are switched using the old flag before it is flipped, and Mute
			// then receives the new flag. This matches the layout set in OnAwake, where SoundOn is
			// shown while Sound is false.
			BattleKey.GetSprite(BattleKeyType.SoundOn).gameObject.SetActive(UserData.Sound);
			BattleKey.GetSprite(BattleKeyType.SoundOff).gameObject.SetActive(!UserData.Sound);
			UserData.Sound = !UserData.Sound;
			BattleMainScript.Sound.Mute = UserData.Sound;
		}

		//ゲームクリアしていたら何もしない
		if (BattleMainScript.isGameClear) return;

		//文字送りが終わっていなかったら何もしない
		if (!BattleMainScript.TextWindow.isTextDrawAll && !BattleMainScript.TextWindow.AutoTextEnd) return;

		//移動中や、ボスの移動中だったら何もしない
		if (isMove || BattleEnemyScript.isBossMove) return;

		//選択肢を操作中じゃないときにＢキーが入力されたらアイテムウィンドウを開閉する
		if (!BattleSelectWindowScript.isOpen && BattleKey.GetKeyStatus(BattleKeyType.ButtonB) == bsTouchStatus.End)
		{
			BattleMainScript.Sound.GetSound("Button").Play();
			if (BattleItemWindowScript.isOpen)
			{
				BattleItemWindowScript.Close();
			}
			else
			{
				BattleItemWindowScript.Open();
			}
		}
		//アイテムを操作中じゃないときにＳｅｌｅｃｔキーが入力されたら選択肢を開閉する
		if (!BattleItemWindowScript.isOpen && BattleKey.GetKeyStatus(BattleKeyType.Select) == bsTouchStatus.End)
		{
			BattleMainScript.Sound.GetSound("Button").Play();
			if (BattleSelectWindowScript.isOpen)
			{
				BattleSelectWindowScript.Close();
			}
			else
			{
				BattleSelectWindowScript.Open();
			}
		}

		//アイテムか選択肢を操作中だったら何もしない
		if (BattleItemWindowScript.isOpen || BattleSelectWindowScript.isOpen) return;

		//キー操作でプレイヤーの向きを決める
		bool TurnFlag = false;
		// Direction keys only turn the player; nothing moves and no turn passes until ButtonA is
		// released.
		if (BattleKey.GetKeyStatus(BattleKeyType.Up) == bsTouchStatus.End)
		{
			Way = CharacterWay.Up;
		}
		else if (BattleKey.GetKeyStatus(BattleKeyType.Down) == bsTouchStatus.End)
		{
			Way = CharacterWay.Down;
		}
		else if (BattleKey.GetKeyStatus(BattleKeyType.Right) == bsTouchStatus.End)
		{
			Way = CharacterWay.Right;
		}
		else if (BattleKey.GetKeyStatus(BattleKeyType.Left) == bsTouchStatus.End)
		{
			Way = CharacterWay.Left;
		}
		//Ａキーが入力されたらプレイヤーが向いてる方向に移動する
		if (BattleKey.GetKeyStatus(BattleKeyType.ButtonA) == bsTouchStatus.End)
		{
			// The move helpers return true only when a move took place. Only then does the boss
			// get its move, so walking into a blocked tile costs nothing.
			BattleMainScript.Sound.GetSound("Button").Play();
			switch (Way)
			{
				case CharacterWay.Up:
					if (MoveUp()) TurnFlag = true;
					break;
				case CharacterWay.Down:
					if (MoveDown()) TurnFlag = true;
					break;
				case CharacterWay.Right:
					if (MoveRight()) TurnFlag = true;
					break;
				case CharacterWay.Left:
					if (MoveLeft()) TurnFlag = true;
					break;
			}
			if (TurnFlag)
			{
				BattleEnemyScript.MoveBoss();
			}
		}
	}


	/// <summary>
	/// プレイヤーの宝箱ドロップ率
	/// </summary>
	int ItemDrop
	{
		get
		{
			// Percent chance that a move creates a chest: gen 15, 10 or 5 for difficulty 0, 1 or
			// 2, and 10 for any other value. OnMoveEnd compares it with a random value reduced
			// modulo 100.
			switch (Difficulty)
			{
			case 0:
				return 15;
			case 1:
				return 10;
			case 2:
				return 5;
			}
			return 10;
		}
	}

	/// <summary>
	/// プレイヤーの移動処理が終わったときの処理
	/// </summary>
	void OnMoveEnd()
	{
		//終わった時点のターンを計算する
		BattleTurnCount++;

		//PASSのテキストを飛ばさないようにする
		BattleMainScript.TextWindow.AutoTextEnd = true;

		//目潰し状態はターン経過で自然に治る
		if (Eye > 0)
		{
			// The Eye setter switches the blind overlay off once the value reaches 0; a trap sets
			// it to 3, which lasts three moves.
			Eye--;
		}

		//ボス召喚条件を満たしていたらボスを召喚する
		if ((BattleEnemyScript.BossCount == 0 && (BattleEnemyData.GetBossAutoSummon(BattleEnemyScript.BossSummonCount) || bossKillCount >= BattleEnemyData.GetBossSummonKillCount(BattleEnemyScript.BossSummonCount)))
			||
			(BattleEnemyData.GetBossSummonLv(BattleEnemyScript.BossSummonCount) > 0 && BattleEnemyData.GetBossSummonLv(BattleEnemyScript.BossSummonCount) <= Lv))
		{
			// A boss is summoned either when no boss is present and the current summon step is
			// automatic or enough bosses have been killed, or when the player's level has reached
			// that step's summon level (a value of 0 disables this). Only one spawn happens per
			// move: boss, chest or enemy.
			BattleEnemyScript.CreateEnemy(MoveLastMapX, MoveLastMapY, -1, BattleEnemyScript.BossSummonCount, true);
		}
		//もしくは確率で宝箱を作る
		else if ((bsRandom.GetRand() % 100) < ItemDrop)
		{
			// Example: on difficulty 0, random values 0 to 14 modulo 100 create a chest.
			BattleItemBoxScript.CreateItemBox(MoveLastMapX, MoveLastMapY);
		}
		//それ以外は敵が生成される
		else
		{
			//プレイヤーのＬＶに合わせて出てくる敵のＬＶは変化する
			BattleEnemyScript.CreateEnemy(MoveLastMapX, MoveLastMapY, Lv + BattleMap.EnemyMinLv + (bsRandom.GetRand() % (BattleMap.EnemyMaxLv - BattleMap.EnemyMinLv)), 0, true);
		}

		//テキストウィンドウを初期化する
		BattleMainScript.TextWindow.InitText();

		//移動先が毒沼だったら毒沼ダメージ
		{
			// The map damage is applied to the tile the player now stands on; MapX and MapY are
			// read after the move has finished.
			int MapDamage = BattleMap.GetMapDamage(MapX, MapY);
			if (MapDamage > 0)
			{
				Hp -= MapDamage;
				BattleMainScript.TextWindow.SetText("どくのぬまで " + MapDamage + " ダメージを うけた");
			}
		}
		//移動先に宝箱があったら宝箱テキスト
		if (BattleMap.GetItemBox(MapX, MapY) != null)
		{
			// Only a closed box that holds a real item and fits in the inventory is opened,
			// credited and destroyed. When the inventory is full the box stays closed on the map.
			BattleItemBoxScript itemBox = BattleMap.GetItemBox(MapX, MapY);
			if (itemBox.isOpen)
			{
				BattleMainScript.TextWindow.SetText("たからばこ は からっぽだ...");
			}
			else
			{
				BattleMainScript.Sound.GetSound("ItemGet").Play();
				if (itemBox.BoxType == 0)
					BattleMainScript.TextWindow.SetText(PlayerName + " は たからばこ を あけた！");
				if (!itemBox.isTrap)
				{
					if (UserItemData.isItemMax)
						BattleMainScript.TextWindow.SetText("しかし、アイテムが いっぱいだ ");
					else
					{
						itemBox.OpenItemBox();
						BattleMainScript.TextWindow.SetText(itemBox.ItemName + " を てにいれた");
						UserItemData.AddItemCount(itemBox.ItemID, 1);
						GameObject.Destroy(itemBox.gameObject);
					}
				}
				else
				{
					itemBox.OpenItemBox();
					GameObject.Destroy(itemBox.gameObject);
					if (TitleStore.IsTate)
					{
						// The shield blocks a trap when the random value modulo 100 is below 30.
						// The return then ends OnMoveEnd before any trap effect; the box is
						// already destroyed.
						bool trapingTate = ((bsRandom.GetRand() % 100) < 30);
						if (trapingTate)
						{
							BattleMainScript.TextWindow.SetText("ひかりのたてがトラップをふせいだ！");
							return;
						}
					}
					
					// The trap box's ItemID selects the trap: 0 blind for 3 moves, 1 poison, 2
					// lose one level (only at Lv 2 or higher), 3 explosion.
					switch (itemBox.ItemID)
					{
					case 0:
						BattleMainScript.Sound.GetSound("Trap").Play();
						BattleMainScript.TextWindow.SetText("めつぶし トラップだ！");
						Eye = 3;
						break;
					case 1:
						BattleMainScript.Sound.GetSound("Trap").Play();
						BattleMainScript.TextWindow.SetText("どくにおかされた！");
						Poison = true;
						break;
					case 2:
						BattleMainScript.Sound.GetSound("Trap").Play();
						BattleMainScript.TextWindow.SetText("のろいをかけられた！");
						if (Lv >= 2)
						{
							Lv--;
							BattleMainScript.TextWindow.SetText("LVが１さがった");
						}
						else
						{
							BattleMainScript.TextWindow.SetText("しかし、なにもおこらなかった");
						}
						break;
					case 3:
						BattleMainScript.Sound.GetSound("Bomb").Play();
						BattleMainScript.TextWindow.SetText("たからばこがばくはつした！");
						// Integer halving: at 45 HP the explosion deals 22 and leaves 23, and at 1
						// HP it deals 0, so this trap cannot kill.
						int damage = Hp / 2;
						Hp -= damage;
						BattleMainScript.TextWindow.SetText(damage + "ダメージをうけた");
						break;
					}
				}
			}
		}
		//移動先に宝箱がなかったら毒ダメージを受ける
		else
		{
			// Poison damage applies only on moves that do not land on a chest tile.
			if(Poison)
			{
				Hp --;
				BattleMainScript.TextWindow.SetText("どくにより" + 1 + " ダメージを うけた");
			}
			//移動先に敵がいたら戦闘する
			while(BattleMap.GetEnemy(MapX, MapY, null) != null)
			{
				// Repeats until GetEnemy finds no enemy on the tile. Every SetDamage pass ends
				// with enemy.Delete, either directly or through EnemyKill.
				BattleEnemyScript enemy = BattleMap.GetEnemy(MapX, MapY, null);
				SetDamage(enemy);
			}
		}
	}

	/// <summary>
	/// Resolves one fight: the player always takes damage and, if still alive, defeats the enemy.
	/// Either way, the enemy is deleted.
	/// </summary>
	public void SetDamage(BattleEnemyScript enemy)
	{
		//SEを鳴らす
		BattleMainScript.Sound.GetSound("Atk").Play();

		//自分と敵のレベルによってダメージが変わる
		int damage = 0;
		// Damage depends only on the level gap: 1 if the player is higher, 5 if equal, otherwise
		// 10 per level. Example: Lv 3 against Lv 5 takes 20.
		if (Lv > enemy.Lv)
			damage = 1;
		else if (Lv == enemy.Lv)
			damage = 5;
		else
			damage = (enemy.Lv - Lv) * 10;

		//HPが０以下になるならテキストを初期化する
		if (Hp - damage <= 0)
		{
			// A fatal hit clears the text window first, so the damage line and the death line from
			// the Hp setter are shown on their own.
			BattleMainScript.TextWindow.InitText();
		}

		BattleMainScript.TextWindow.SetText(PlayerName + " は " + damage + "ダメージ を うけた！");
		Hp -= damage;

		//死ななかったら敵を倒した時の表記を
		if (Hp > 0)
		{
			EnemyKill(enemy);
		}
		//死んじゃったら敵を削除する
		else
		{
			enemy.Delete();
		}
	}


	/// <summary>
	/// Defeat handling shared by fights, the flying fire and skills. It awards score and
	/// experience, records a boss kill and detects game clear, then deletes the enemy.
	/// </summary>
	public void EnemyKill(BattleEnemyScript enemy)
	{
		// Game clear means the defeated boss's isBoss value is at or above LastBossNum. Ordinary
		// enemies use 0, so they can never trigger it.
		bool isGameClear = enemy.isBoss >= LastBossNum;

		BattleMainScript.TextWindow.InitText();
		BattleMainScript.TextWindow.SetText(enemy.EnemyName + " を たおした！");

		//スコアを加算する
		GameScore += enemy.Lv * 10;

		//ラスボスでなければ経験値を獲得する
		if (!isGameClear)
		{
			int getExp = enemy.ExpValue;
			BattleMainScript.TextWindow.SetText(getExp + " の けいけんち を かくとく！");
			Exp += getExp;
		}

		//ボスだったらボスの倒した時の喋りを表示してオートの言葉を終了させる
		if (enemy.isBoss > 0)
		{
			// Boss kills feed the kill-count summon check in OnMoveEnd. AutoTextEnd is set to
			// false after the boss speech is queued; OnMoveEnd sets it back to true.
			bossKillCount++;
			BattleMainScript.TextWindow.NextLine();
			BattleMainScript.TextWindow.SetText(BattleEnemyData.GetBossName(enemy.isBoss));
			BattleMainScript.TextWindow.SetText(BattleEnemyData.GetEnemyEndText(enemy.isBoss));
			BattleMainScript.TextWindow.AutoTextEnd = false;
		}

		if (isGameClear)
		{
			//最短クリアターンを更新していたら記録する
			if (UserData.GameTurnScore > BattleTurnCount)
			{
				// GameTurnScore keeps the lowest turn count; it is replaced only by a strictly
				// smaller value.
				UserData.GameTurnScore = BattleTurnCount;
			}

			//クリア回数を加算してゲームクリア済みフラグをオンにする
			UserData.ClearCount++;
			BattleMainScript.isGameClear = true;

			//ノーマル難易度をクリアしたならクリアを記録する
			if (Difficulty == 1)
			{
				PlayerPrefs.SetInt("NomalClear", 1);
			}
		}

		//敵を削除する
		enemy.Delete();
	}

	/// <summary>
	/// プレイヤーが道具を使ったときの処理
	/// </summary>
	public void UseItem(int id, bool SubItem = false)
	{
		// SubItem is true only when item 3 calls this method for a random item. Such a call shows
		// no "used" line, spends no turn, consumes nothing and does not move the boss.
		bool UseItemFlag = true; //道具の使用が成功したかのフラグ
		string eventString = string.Empty; //テキストを表示する処理の文字列
		string eventSubString = string.Empty; //特殊イベントのテキスト
		BattleEnemyScript enemy = null; //特殊処理で倒す敵

		//メインアイテムならテキストを表示しておいて音を鳴らす
		if (!SubItem)
		{
			BattleMainScript.TextWindow.SetText(BattleItemData.GetName(id) + "を つかった！");
			BattleMainScript.Sound.GetSound("UseItem").Play();
		}

		//ＩＤによってアイテムの処理を変える
		switch (id)
		{
			//薬：ＨＰを５０回復
		case 0:
			Hp += 50;
			eventString = "HPが 50 かいふく";
			break;
			//Ｙａｋｕ：ＨＰを１５０回復
		case 1:
			Hp += 150;
			eventString = "HPが 150 かいふく";
			break;
			//アロマ：目潰しと毒状態を回復する
		case 2:
			if (Eye == 0 && !Poison)
				eventString = "しかし、なにもおこらなかった";
			else
			{
				Eye = 0;
				Poison = false;
				eventString = "たいちょうが かいふくした";
			}
			break;
			//伝説の書：ランダムな道具の効果を発動する
		case 3:
			// Draws item ids until GetName returns a name, then applies that item as a sub-item.
			// If item 3 is drawn again, it recurses once more.
			int equalItemID = 0;
			while (true)
			{
				equalItemID = bsRandom.GetRand() % BattleItemData.ITEMDATA_MAX;
				if ((BattleItemData.GetName(equalItemID) == null) || (equalItemID >= BattleItemData.ITEMDATA_MAX))
				{
					continue;
				}
				UseItem(equalItemID, true);
				break;
			}
			break;
			//天使のスポイト：ＳＰを５０回復
		case 4:
			Sp += 50;
			eventString = "SPが50かいふく";
			break;
			//レベルを１上げる
		case 5:
			// Adds exactly the missing experience, so the Exp setter performs one level-up with
			// nothing left over. Example: Lv 3 with exp 5 on difficulty 1 needs 21, so 16 is
			// added.
			Exp += GetNextLvExp() - exp;
			eventString = "ゆうしゃのレベルがあがった！";
			break;

			//ファイアーロッド：前方に炎を飛ばす
		case 6:
			BattleMainScript.Sound.GetSound("UseStickItem").Play();

			//プレイヤーが向いてる方向にスプライトを表示する
			fireSprite.xy = CharacterObject.xy - new Vector2(0, 40);
			fireSprite.ActiveObject = true;
			fireSprite.ActiveObject = true;
			switch (Way)
			{
			case CharacterWay.Up:
				fireSprite.SetSpin(90);
				break;
			case CharacterWay.Right:
				fireSprite.SetSpin(0);
				break;
			case CharacterWay.Left:
				fireSprite.SetSpin(180);
				break;
			case CharacterWay.Down:
				fireSprite.SetSpin(-90);
				break;
			}

			//アイテム使用フラグ
			usingItemID = 6;
			// This case sets no text, because the fire is resolved frame by frame in
			// UpdateUsingItem. Setting usingItemID also keeps the boss from moving until the fire
			// stops.
			break;
			//忘却の書：敵の強さを下げる
		case 7:
			BattleMainScript.Sound.GetSound("UseStickItem").Play();
			eventString = "まわりのてきがよわくなった";
			// Enemies at Lv 1 are skipped, so this effect never lowers a level below 1.
			for (int i = 0; i < BattleEnemyScript.EnemyList.Count; i++)
			{
				if (BattleEnemyScript.EnemyList[i].Lv > 1) BattleEnemyScript.EnemyList[i].Lv--;
			}
			usingItemID = 7;
			break;
			//覇者のオーブ：ＨＰ増加
		case 8:
			// The HP increase uses the new maximum. Example: HpMax 50 becomes 55, then Hp rises by
			// 55/10 = 5.
			HpMax += HpMax / 10;
			Hp += HpMax / 10;
			eventString = "さいだいHPがふえた！";
			break;
		default:
			eventString = "しかし、なにもおこらなかった";
			UseItemFlag = false;
			break;
		}

		//使用中のアニメカウント値を初期化しておく
		usingItemFrameCount = 0;

		//テキストを表示する処理であれば処理する
		if (eventString != string.Empty)
			BattleMainScript.TextWindow.SetText(eventString);
		//特殊表示処理であれば処理する
		if (eventSubString != string.Empty)
			BattleMainScript.TextWindow.SetText(eventSubString);

		//アイテムの使用が成功していてメインアイテムだったらアイテムを減らしてボスを移動させる
		if (UseItemFlag && !SubItem)
		{
			//使用ターンを加算して使用したアイテムを減らす
			BattleTurnCount++;
			// Runs only for a main item that had an effect. The unknown-id default consumes
			// nothing and spends no turn.
			UserItemData.AddItemCount(id, -1);

			//もし特殊処理で敵が必要なら敵を削除する
			if (enemy != null)
				EnemyKill(enemy);

			//アイテム使用していない場合はここでボスを移動させる
			if (usingItemID == -1)
				BattleEnemyScript.MoveBoss();
		}
	}

	/// <summary>
	/// 使用中のアイテムのアクションを処理する
	/// </summary>
	void UpdateUsingItem()
	{
		//使用中のアニメーションカウント値を加算
		usingItemFrameCount++;
		// Called every frame from OnUpdate while usingItemID is not -1; the frame counter times
		// the flash effect.
		switch (usingItemID)
		{
			//たいまつは軌道上の敵に当たるまでLvを下げる
		case 6:
			switch (Way)
			{
			case CharacterWay.Up:
				fireSprite.y -= 5;
				break;
			case CharacterWay.Right:
				fireSprite.x += 5;
				break;
			case CharacterWay.Down:
				fireSprite.y += 5;
				break;
			case CharacterWay.Left:
				fireSprite.x -= 5;
				break;
			}
			// Converts the fire's pixel position to a map tile by integer division with the tile
			// size, 5 pixels being added or subtracted each frame.
			int itemMapX = fireSprite.x / BattleMap.MAPCIP_SIZE;
			int itemMapY = fireSprite.y / BattleMap.MAPCIP_SIZE;

			//壁に当たってたら止まる
			if (BattleMap.GetMapHitFlag(itemMapX, itemMapY))
			{
				fireSprite.ActiveObject = false;
				usingItemID = -1;
			}
			else
			{
				//移動座標が変わったのに経由座標に敵がいたらＬｖを下げる
				if ((itemCheckX != itemMapX) || (itemCheckY != itemMapY))
				{
					// Storing the tile means an enemy is affected only once per tile, even though
					// the fire stays over that tile for several frames.
					itemCheckX = itemMapX;
					itemCheckY = itemMapY;

					BattleEnemyScript enemy = BattleMap.GetEnemy(itemMapX, itemMapY, null);
					if (enemy != null)
					{
						// An enemy above the player's level loses one level; otherwise it is
						// defeated through EnemyKill, and a new enemy scaled to the player's level
						// is created on that tile.
						if (enemy.Lv > Lv)
						{
							enemy.Lv--;
						}
						else
						{
							EnemyKill(enemy);
							BattleEnemyScript.CreateEnemy(itemMapX, itemMapY, Lv + BattleMap.EnemyMinLv + (bsRandom.GetRand() % (BattleMap.EnemyMaxLv - BattleMap.EnemyMinLv)), 0, true);
						}
					}
				}
			}
			break;
			//周囲の敵を弱くしたときの点滅演出
		case 7:
			// For 30 frames the flash alpha alternates between 0 and 0.5 each frame, then it is
			// reset to 0 and the effect ends.
			bsWindow.MainCamera.Find("Flash").GetComponent<bsSpriteScript>().color = new Color(0.5f, 0.5f, 0.5f, (usingItemFrameCount % 2) * 0.5f);
			if (usingItemFrameCount >= 30)
			{
				usingItemID = -1;
				bsWindow.MainCamera.Find("Flash").GetComponent<bsSpriteScript>().color = new Color(0.5f, 0.5f, 0.5f, 0);
			}
			break;
		}

		//アイテムの使用が終わっていたらボスを移動させる
		if (usingItemID == -1)
		{
			BattleEnemyScript.MoveBoss();
		}
	}

	/// <summary>
	/// プレイヤーが特技を使った時の処理
	/// </summary>
	public void UseSkill(int id)
	{
		// Mirrors UseItem for skills. SP is checked up front but taken per case, and skills 1 and
		// 3 reuse the fire (6) and flash (7) effects.
		bool UseItemFlag = true; //特技の使用が成功したかのフラグ
		string eventString = string.Empty; //テキストを表示する処理の文字列
		string eventSubString = string.Empty; //特殊イベントのテキスト
		BattleEnemyScript enemy = null; //特殊処理で倒す敵


		//SPが足りていたら特技をとなえる
		if (Sp >= BattleSkillData.GetCostSP(id))
		{
			// Nothing is spent when SP is short: the method returns before any effect and no turn
			// passes.
			BattleMainScript.TextWindow.SetText(BattleSkillData.GetName(id) + "を となえた！");
			BattleMainScript.Sound.GetSound("UseItem").Play();
		}
		//SPが足りないときのメッセージ
		else
		{
			BattleMainScript.TextWindow.SetText("SPがたりない！");
			return;
		}


		//ＩＤによって特技の処理を変える
		switch (id)
		{
			//リカバリー：目潰しと毒状態を回復する
		case 0:
			// Recovery takes SP only when there is something to cure; otherwise it fails without
			// costing SP or a turn.
			if (Eye == 0 && !Poison)
			{
				UseItemFlag = false;
				eventString = "しかし、なにもおこらなかった";
			}
			else
			{
				Sp -= BattleSkillData.GetCostSP(id);
				Eye = 0;
				Poison = false;
				eventString = "たいちょうが かいふくした";
			}
			break;
			//フレイムソード：前方に炎を飛ばして敵を弱体化
		case 1:
			// Uses the same fire path as item 6, including its per-tile checks and the boss move
			// delayed until the fire hits a wall.
			Sp -= BattleSkillData.GetCostSP(id);
			BattleMainScript.Sound.GetSound("UseStickItem").Play();

			//プレイヤーが向いてる方向にスプライトを表示する
			fireSprite.xy = CharacterObject.xy - new Vector2(0, 40);
			fireSprite.ActiveObject = true;
			fireSprite.ActiveObject = true;
			switch (Way)
			{
			case CharacterWay.Up:
				fireSprite.SetSpin(90);
				break;
			case CharacterWay.Right:
				fireSprite.SetSpin(0);
				break;
			case CharacterWay.Left:
				fireSprite.SetSpin(180);
				break;
			case CharacterWay.Down:
				fireSprite.SetSpin(-90);
				break;
			}

			//アイテム使用フラグ
			usingItemID = 6;
			break;
			//ライト:周囲の敵を弱体化させる
		case 3:
			Sp -= BattleSkillData.GetCostSP(id);
			BattleMainScript.Sound.GetSound("UseStickItem").Play();
			eventString = "まわりのてきがよわくなった";
			for (int i = 0; i < BattleEnemyScript.EnemyList.Count; i++)
			{
				if (BattleEnemyScript.EnemyList[i].Lv > 1) BattleEnemyScript.EnemyList[i].Lv--;
			}
			usingItemID = 7;
			break;
			//ポーション:HP50回復
		case 2:
			Sp -= BattleSkillData.GetCostSP(id);
			Hp += 50;
			eventString = "HPが 50 かいふく";
			break;
			//フラッシュ：前方の敵のLVを５下げる
		case 4:
			Sp -= BattleSkillData.GetCostSP(id);
			BattleMainScript.Sound.GetSound("UseStickItem").Play();
			// Targets only the tile in front of the player; if nothing stands there, the SP is
			// still spent and the turn still passes.
			BattleEnemyScript front = BattleMap.GetEnemy(FrontMapX, FrontMapY, null);
			if (front != null)
				front.Lv -= 5;
			break;
			//エクスポーション:HP150回復
		case 5:
			Sp -= BattleSkillData.GetCostSP(id);
			Hp += 150;
			eventString = "HPが 150 かいふく";
			break;
			//メガフレイム：前方の敵のLVを１０下げる
		case 6:
			Sp -= BattleSkillData.GetCostSP(id);
			BattleMainScript.Sound.GetSound("UseStickItem").Play();
			front = BattleMap.GetEnemy(FrontMapX, FrontMapY, null);
			if (front != null)
				front.Lv -= 10;
			break;
		// Unknown skill ids take no SP and spend no turn.
		default:
			eventString = "しかし、なにもおこらなかった";
			UseItemFlag = false;
			break;
		}

		//使用中のアニメカウント値を初期化しておく
		usingItemFrameCount = 0;

		//テキストを表示する処理であれば処理する
		if (eventString != string.Empty)
			BattleMainScript.TextWindow.SetText(eventString);
		//特殊表示処理であれば処理する
		if (eventSubString != string.Empty)
			BattleMainScript.TextWindow.SetText(eventSubString);

		//特技の使用が成功していたらターンを進めてボスを移動させる
		if (UseItemFlag)
		{
			//使用ターンを加算する
			BattleTurnCount++;


			//もし特殊処理で敵が必要なら敵を削除する
			if (enemy != null)
				EnemyKill(enemy);

			//アイテム使用していない場合はここでボスを移動させる
			if (usingItemID == -1)
				BattleEnemyScript.MoveBoss();
		}
	}


	/// <summary>
	/// プレイヤーの開始時呼ばれるオブジェクト初め
	/// </summary>
	void OnAwake()
	{
		//キーバインドを取得
		BattleKey.KeyType = UserData.KeyType;

		//サウンドのキーの読み込み
		BattleKey.GetSprite(BattleKeyType.SoundOn).gameObject.SetActive(!UserData.Sound);
		// Shows the sound sprite for the opposite state; UpdateKey keeps the same pairing when the
		// setting is toggled.
		BattleKey.GetSprite(BattleKeyType.SoundOff).gameObject.SetActive(UserData.Sound);

		//テキストをリンクさせる
		lvTextTop.gameObject = bsWindow.FindGuiObject("PlayerStatus/PlayerLvText");
		// Binds the HUD sprites to their GUI objects. The stat setters write to these sprites, so
		// this must happen before the property writes further down.
		hpText.gameObject = bsWindow.FindGuiObject("PlayerStatus/PlayerHp/Text");
		turnText.gameObject = bsWindow.FindGuiObject("PlayerStatus/TurnCountText");
		hpGauge.gameObject = bsWindow.FindGuiObject("PlayerStatus/PlayerHp/Gauge");
		spText.gameObject = bsWindow.FindGuiObject("PlayerStatus/PlayerSp/Text");
		spGauge.gameObject = bsWindow.FindGuiObject("PlayerStatus/PlayerSp/Gauge");
		scoreText.gameObject = bsWindow.FindGuiObject("PlayerStatus/ScoreText");
		expText.gameObject = bsWindow.FindGuiObject("PlayerStatus/PlayerExp/Text");
		poisonStatus.gameObject = bsWindow.FindGuiObject("PlayerStatus/PoisonIcon");

		//キャラクターの描画順
		sprite.SortingOrder = 6;

		//レベルのフォント生成
		lvText.CreateFontSprite(gameObject);
		// The floating level label is a child of the player object and is drawn above the player
		// sprite (8 against 6), with a 2-pixel shadow.
		lvText.SortingOrder = 8;
		lvText.FontSize = 24;
		lvText.TextMeshData.anchor = TextAnchor.LowerLeft;
		lvText.CreateShadowFontSprite(new Vector2(2, 2));

		//名前のばあいはテキストをそのまま代入する
		bsWindow.FindGuiObject("PlayerStatus/PlayerNameText").GetComponent<bsFontSpriteScript>().text = PlayerName;

		//テクスチャーを設定する
		sprite.SetTexture(bsGame.GetTextureSetting("DotTexture", "player0"));
		sprite.SetSize(64, 64);

		//炎のスプライトを取得する
		fireSprite.gameObject = BattleMap.MapObject.Find("Fire");

		//アイテム取得
		TitleStore = GameObject.Find("TitleStore").GetComponent<TitleStoreScript>();
		// The armour flag doubles the starting HP, from 50 to 100.
		hpMax = TitleStore.IsYoroi ? 100 : 50;

		//ＨＰとＬＶを初期化する
		hpGauge.GaugeValueMax = hpMax;
		hpGauge.GaugeValue = Hp = hpMax;
		// The level must be set before Exp = 0: with lv still 0 the threshold would be 0, and the
		// Exp setter would count a level-up with its message and sound.
		Lv = 1;
		Exp = 0;
		GameScore = 0;

		//ターンを０にする
		BattleTurnCount = 0;

	}

	void OnStart()
	{
		//アイテムを初期化する
		UserItemData.InitItemCount();
		// Each run starts with an empty inventory except one item 0, which UseItem treats as the
		// 50 HP heal.
		UserItemData.AddItemCount(0, 1);

		//ＳＰを設定
		spGauge.GaugeValueMax = spMax = TitleStore.IsKabuto ? 30 : 10;
		// The later assignment decides the starting SP: 30, a full gauge, with the helmet, and 0
		// without it. spMax is written directly here, so the SpMax setter does not run.
		spGauge.GaugeValue = Sp = 1;

		//兜が装備されていたらＳＰを満タンにする
		spGauge.GaugeValue = Sp = TitleStore.IsKabuto ? 30 : 0;

		//毒状態確認する
		poisonStatus.gameObject.SetActive(poison);
	}

	/// <summary>
	/// プレイヤーの更新
	/// </summary>
	void OnUpdate()
	{
		//BGMが再生されていなかったら再生する
		if (!BattleMainScript.isGameClear && !BattleMainScript.GameOver && !BattleMainScript.Sound.GetSound("bgm").isPlaying && !BattleMainScript.Sound.GetSound("Lvup").isPlaying)
		{
			// The level-up sound pauses the BGM in the Exp setter, and playback resumes here only
			// once that sound has finished. After clear or game over the BGM stays stopped.
			BattleMainScript.Sound.GetSound("bgm").Play();
		}

		// A dead player takes no further input or animation.
		if (Hp <= 0)
		{
			BattleMainScript.TextWindow.AutoTextEnd = false;
			return;
		}

		//アイテム使用中だったら操作を受け付けない
		if (usingItemID != -1)
		{
			// While an effect runs, key input and the walk animation are skipped. Otherwise the
			// sprite frame alternates every 16 frames (FrameCount % 32 / 16 gives 0 or 1), and its
			// row follows the facing direction.
			UpdateUsingItem();
			return;
		}

		//キー操作の更新
		UpdateKey();

		//向いてる方向ごとにテクスチャーを更新
		sprite.SetUV(FrameCount % 32 / 16, (int)Way);
	}
}

/*
 * Manages every enemy and boss on the battle map. CreateEnemy spawns an object whose component
 * adds itself to the shared static enemyList in OnAwake and removes itself in OnDestroy; OnStart
 * then fills in name, level and texture from BattleEnemyData. Bosses are steered by a distance
 * grid: UpdateBossRoot or OnMoveEnd rebuilds rootID, MoveBoss puts bosses into move mode on every
 * other call, and OnUpdate takes one step per flag. When a boss finishes a step, OnMoveEnd clears
 * what it landed on, spawns a fresh enemy on the cell it left and checks for contact with the
 * player. Init resets the list and the static counters before a new battle.
 */
using System.Collections.Generic;
using UnityEngine;

// 敵制御用スクリプト
public class BattleEnemyScript : BattleCharacterScript
{
	// rootIDを作成時に作成する範囲
	const int ROOT_RANGE = 10;

	// ボスの移動速度を計る為のカウント
	static int bossMoveCount = 0;

	// ボスの取り巻きを出現するまでの出現回数を計る為のカウント
	static int bossSummonCount = 1;

	// 生成されているボスの数
	static int bossCount = 0;

	/// <summary>
	/// ボスの取り巻き生成回数を取得
	/// </summary>
	/// <value>ボスの取り巻き生成回数</value>
	public static int BossSummonCount
	{
		get { return bossSummonCount; }
	}

	/// <summary>
	/// 生成されているボスの数を取得
	/// </summary>
	/// <value>生成されているボスの数</value>
	public static int BossCount
	{
		get { return bossCount; }
	}

	// 生成した敵を格納
	static List<BattleEnemyScript> enemyList = new List<BattleEnemyScript>();
	
	/// <summary>
	/// Get 敵リスト
	/// </summary>
	public static List<BattleEnemyScript> EnemyList {
		get {
			return enemyList;
		}
	}

	/// <summary>
	/// ボスが動いている際 : 真
	/// ボスが動いていない際: 偽
	/// </summary>
	public static bool isBossMove {
		// Checks every enemy in the list, not only bosses, and is true as soon as one reports
		// isMove.
		get {
			for (int i = 0 ; i < enemyList.Count ; i++) {
				if( enemyList[i].isMove ) {
					return true;
				}
			}
			return false;
		}
	}

	// ボスが存在しているマップの位置 = 真
	public static bool isBossPosition(int x , int y )
	{
		for (int i = 0; i < EnemyList.Count; i++) {
			if( EnemyList[i].isBoss == 0 ){
				continue;
			}
			// Compares against the move destination, so a boss that is still walking counts as
			// standing on its target cell.
			if( EnemyList[i].MoveToMapX == x && EnemyList[i].MoveToMapY == y ){
				return true;
			}
		}
		return false;
	}

	// 敵を初期化
	public static void Init()
	{
		// Deletes each spawned enemy, then empties the list and resets the counters;
		// bossSummonCount restarts at 1, not 0.
		for (int i = 0; i < enemyList.Count; i++) {
			enemyList[i].Delete();
		}
		enemyList.Clear ();
		bossSummonCount = 1;
		bossCount = 0;
		bossMoveCount = 0;
	}

	/// <summary>
	/// 座標を指定して敵を生成
	/// </summary>
	/// <returns>生成した敵</returns>
	/// <param name="x">生成するマップX</param>
	/// <param name="y">生成するマップY</param>
	/// <param name="lv">生成するレベル</param>
	/// <param name="isBoss">ボスのキャラクターならば1 それ以外は0</param>
	public static BattleEnemyScript CreateEnemy( int x , int y , int lv , int isBoss = 0 , bool moved = true )
	{

		// 指定した位置にオブジェクトがあれば作成しない
		if (BattleMap.GetMapHitFlag ( x , y ) ) {
			// Spawning is refused, and null is returned, when the cell is a wall, holds an item
			// box or already holds an enemy.
			return null;
		}
		if (BattleMap.GetItemBox (x, y) != null) {
			return null;
		}
		if( BattleMap.GetEnemy( x , y , null ) != null ) {
			return null;
		}

		// オブジェクトを作成
		bsGameObject enemy = new bsGameObject();
		enemy.CreateObject (BattleMap.MapObject.gameObject );
		
		// 敵のスクリプトを設定
		BattleEnemyScript script = enemy.gameObject.AddComponent<BattleEnemyScript> ();

		// 敵のレベルを設定
		if (lv < 1) {
			// For ordinary enemies lv is used as an index into the enemy table, so this clamp
			// keeps that index at least 1.
			lv = 1;
		}

		// 敵の初期座標を設定
		script.SetPosition (x, y);

		// ボスの場合は指定したidのボスのステータスを設定
		if (isBoss > 0) {
			// Bosses take their level from the boss table by boss id, and the lv argument is not
			// used on this path.
			script.lv = BattleEnemyData.GetBossLv (isBoss);

			// エネミー出現時に音楽を変更
			if( isBoss == 4 ) {
				// Boss id 4 replaces the bgm clip with the bgm_last clip and restarts playback.
				BattleMainScript.Sound.GetSound("bgm").Stop();
				BattleMainScript.Sound.GetSound("bgm").clip = BattleMainScript.Sound.GetSound("bgm_last").clip;
				BattleMainScript.Sound.GetSound("bgm").Play();
			}

		} else {
			// 通常の敵を生成する場合は指定したidの敵のステータスを設定
			script.enemyID = lv;
			// Here lv serves as the enemy id. CreateEnemy(x, y, 3) stores enemyID 3 and sets Lv
			// from table row 3. An id past the 50-row table gives level 0, which the Lv setter
			// raises to 1.
			script.Lv = BattleEnemyData.GetLv (lv);
		}

		// ボスフラグをセットしてどのボスかを特定
		script.bossFlag = isBoss;
		// With moved set to false, a boss never leaves its cell, because OnUpdate returns while
		// bossMoveFlag is false.
		script.bossMoveFlag = moved;

		// 生成エフェクト
		bsAnimationScript summon = BattleMainScript.Anime.CreateAnimetion(BattleMap.MapObject.gameObject,
			bsGame.GetTextureSetting ("DotTexture", "EnemySummon" ), script.CharacterObject.position + new Vector3( 0 ,0 , 1 ),
			new Vector2( 80, 80 ), false );
		summon.TexturePivot = new Vector2 (0.5f, 1f);
		// The spawn effect sits one unit further along z and uses the enemy sprite's sorting
		// order.
		summon.SortingOrder = script.sprite.SortingOrder;

		return script;
	}

	/// <summary>
	/// 2回に1回、ボスを移動モードにする
	/// </summary>
	public static void MoveBoss()
	{
		bossMoveCount++;
		// Only odd-numbered calls continue: the 1st, 3rd and 5th calls flag bosses, while the 2nd
		// and 4th return at once.
		if (bossMoveCount % 2 == 0) {
			return;
		}
		for (int i = 0; i < EnemyList.Count; i++) {
			if( EnemyList[i].isBoss == 0 ){
				continue;
			}
			// プレイヤがいるマスはボスを動かさない
			if( EnemyList[i].MapX == BattlePlayerScript.player.MoveToMapX &&
			   EnemyList[i].MapY == BattlePlayerScript.player.MoveToMapY ) {
				// A boss already standing on the player's destination cell stays where it is.
				continue;
			}
			// ボスを移動
			EnemyList[i].isMoveMode = true;
		}
	}

	/// <summary>
	/// ボスたちが最短経路で迫ってくるために、ルートIDを作成
	/// </summary>
	public static void UpdateBossRoot()
	{
		for (int i = 0; i < EnemyList.Count; i++) {
			if( EnemyList[i].isBoss == 0 ){
				continue;
			}
			EnemyList[i].UpdateRoot();
		}
	}

	// ルートIDを生成するときに使用
	int[,] rootID;


	// 今動くモードかどうかを取得する変数
	bool isMoveMode = false;

	/*----- ここからボスのみの変数 -----*/
	/// <summary>
	/// ボス情報.
	///ボスでないときは 0
	///ボスならば1以上
	/// </summary>
	int bossFlag = 0;

	// ボスが動けるかどうかを取得する変数
	bool bossMoveFlag;
	/*---- ここまで -----*/
	

	/*----- ここからレベル変更時にテキスト表示するための変数 -----*/

	// 敵のレベルを表示するための情報
	bsFontSprite lvText = new bsFontSprite();
	
	// 敵のレベル変数
	int lv;

	// 敵の名前
	string enemyName = "";

	// 表示に使用するための敵のID
	// ※ボスの場合は -1 の値が入る
	int enemyID = -1;

	#region Get Value
	/// <summary>
	/// ボスかどうかを判断する値
	/// </summary>
	/// <value>ボスでないときは 0</value>
	/// <value>ボスならば1以上</value>
	public int isBoss
	{
		get { return bossFlag; }
	}

	/// <summary>
	/// 敵のレベルを取得
	/// </summary>
	/// <value>敵のレベル</value>
	public int Lv
	{
		get { return lv; }
		set {
			// Values below 1 are raised to 1, and the level label is refreshed with the new
			// number.
			lv = value;
			if( lv < 1 ){
				lv = 1;
			}
			lvText.text = "" + lv;
		}
	}

	/// <summary>
	/// 敵の名前を取得
	/// </summary>
	public string EnemyName
	{
		get { return enemyName; }
	}

	/// <summary>
	/// 敵を倒したときにプレイヤーに渡す経験値
	/// </summary>
	public int ExpValue {
		get {
			// 経験値は今のところ敵のレベルそのものの値
			return Lv;
		}
	}
	#endregion Get Value

	// キャラクターの動作イベント
	void OnMoveEnd()
	{
		// 移動した先にアイテムがあったら削除する
		BattleItemBoxScript scrItemBox = BattleMap.GetItemBox ( MapX, MapY );
		if (scrItemBox != null) {
			scrItemBox.Delete();
		}
		
		// 移動した先にに敵がいたら削除する
		BattleEnemyScript scrEnemy = BattleMap.GetEnemy( MapX , MapY , this );
		// GetEnemy is passed this, so the moving boss does not find itself; any other enemy on the
		// landing cell is removed.
		if (scrEnemy != null) {
			scrEnemy.Delete();
		}
		
		// 移動前の位置に新しい敵を生成
		CreateEnemy (MoveLastMapX, MoveLastMapY, BattlePlayerScript.player.Lv + BattleMap.EnemyMinLv + bsRandom.GetRand () % ( BattleMap.EnemyMaxLv - BattleMap.EnemyMinLv ) );

		// ルートの再作成
		UpdateRoot();

		// プレイヤと重なるならダメージ計算
		if (BattlePlayerScript.player.MapX == MapX && BattlePlayerScript.player.MapY == MapY) {
			// Contact is checked after the route rebuild, against the player's current cell rather
			// than its destination.
			BattlePlayerScript.player.SetDamage( this );
		}
	}

	// 敵のデフォルトの画像を設定
	public void SetDefoultTexture()
	{
		if (isBoss > 0) {
			// Boss textures come from the boss table's texture id; ordinary enemies whose texture
			// id is 0 fall back to enemy25.
			sprite.SetTexture (bsGame.GetTextureSetting ("DotTexture", "Enemy/enemy" + BattleEnemyData.GetBossTextureID (isBoss)));
		} else {
			// テクスチャIDが 0 ならデフォルトを設定
			if( BattleEnemyData.GetTextureID( enemyID ) == 0 ) {
				sprite.SetTexture (bsGame.GetTextureSetting ("DotTexture", "Enemy/enemy25" ));
			} else {
				sprite.SetTexture (bsGame.GetTextureSetting ("DotTexture", "Enemy/enemy" + BattleEnemyData.GetTextureID (enemyID)));
			}
		}
	}

	// スプライトが削除されたときの処理
	void OnDestroy()
	{
		if (isBoss > 0) {
			// Keeps BossCount equal to the number of live bosses; OnStart makes the matching
			// increment.
			bossCount--;
		}
		enemyList.Remove (this);
	}

	// スプライトが作成されたときの処理
	void OnAwake()
	{
		sprite.SortingOrder = 2;

		// Lvのテキストの作成
		lvText.CreateFontSprite (gameObject);
		lvText.SortingOrder = 4;
		lvText.FontSize = 24;
		lvText.TextMeshData.anchor = TextAnchor.LowerLeft;
		lvText.CreateShadowFontSprite (new Vector2 (2, 2));

		// 敵のリストを更新
		enemyList.Add (this);

		// The sprite starts hidden and is shown by OnUpdate when FrameCount reaches 12.
		sprite.ActiveObject = false;
	}

	// スプライトを初期化したときの処理
	void OnStart()
	{
		// ボス出現時の設定
		if (isBoss > 0) {
			bossCount++;
			// Each boss appearance advances bossSummonCount, which Init resets to 1.
			bossSummonCount++;
			// The boss name line and its start message are written, and automatic text ending is
			// then switched off so they stay on screen.
			BattleMainScript.TextWindow.NextLine();
			BattleMainScript.TextWindow.SetText (BattleEnemyData.GetBossName (isBoss) + "があらわれた");
			BattleMainScript.TextWindow.SetText (BattleEnemyData.GetEnemyStartText (isBoss));

			// 倒すまでずっとテキストを表示するため自動変更を止める
			BattleMainScript.TextWindow.AutoTextEnd = false;
		}

		// レベルの設定
		if ((isBoss == 0) && (BattleEnemyData.GetTextureID (enemyID) == 0)) {
			// An ordinary enemy whose id has no texture, including any id past the table, becomes
			// enemy 30 at player Lv + 5. For example, an OnMoveEnd spawn id of 55 with player Lv
			// 12 gives level 17. The field is set directly, bypassing the Lv clamp.
			lv = BattlePlayerScript.player.Lv + 5;
			enemyID = 30;
		}
		// Bosses reach this line with the level set in CreateEnemy, so their label is first filled
		// here.
		lvText.text = "" + lv;

		// 名前の設定
		if (isBoss > 0) {
			enemyName = BattleEnemyData.GetBossName (isBoss);
			// ボスがいれば初回のルートを作成
			UpdateRoot ();
		} else {
			enemyName = BattleEnemyData.GetName (enemyID);
		}

		// 画像の設定
		SetDefoultTexture ();
		sprite.SetSize (80, 80);
	}

	// ルートの作成
	void UpdateRoot()
	{
		if (rootID == null) {
			// The grid is indexed [row y, column x] and allocated once per enemy at the current
			// map size.
			rootID = new int[BattleMap.MapHeight, BattleMap.MapWidth];
		}
		// Every cell is reset to -1, which means unreached.
		for (int i = 0; i < BattleMap.MapWidth; i++) {
			for (int j = 0; j < BattleMap.MapHeight; j++) {
				rootID [j, i] = -1;
			}
		}
		// 現在の位置をルートの距離 0 番でスタート
		UpdateRoot (MapX, MapY, 0);
		// If the player lies within ROOT_RANGE steps, the grid is rebuilt from the player's cell,
		// so each value becomes the distance to the player. Otherwise it keeps distances from this
		// enemy, whose own cell holds 0.
		if (rootID [BattlePlayerScript.player.MapY, BattlePlayerScript.player.MapX] != -1) {
			for (int i = 0; i < BattleMap.MapWidth; i++) {
				for (int j = 0; j < BattleMap.MapHeight; j++) {
					rootID [j, i] = -1;
				}
			}

			// プレイヤーの位置をルートの距離 0 番でスタートし、プレイヤマスを中心にルートを作成
			UpdateRoot (BattlePlayerScript.player.MapX, BattlePlayerScript.player.MapY, 0);
		}
	}

	// ルートを最短計算で出す
	void UpdateRoot( int x , int y , int dis )
	{
		// 設定距離が大きすぎれば処理終了
		if (dis > ROOT_RANGE) {
			// Cells more than ROOT_RANGE (10) steps away stay at -1.
			return;
		}

		// 指定したマスがオブジェクトならば終了
		if (BattleMap.GetMapHitFlag (x, y)) {
			return;
		}

		// マスに既に同じか短い距離が入っていれば処理終了
		if( rootID [y, x] != -1 ) {
			// A cell is revisited only when a strictly shorter distance arrives. For example, a
			// cell first reached at 7 and later at 3 is overwritten and its neighbours are spread
			// again from 3, so the depth-first fill still ends with shortest distances.
			if( rootID[ y ,x ] <= dis ){
				return;
			}
		}
		
		// ルートの更新
		rootID [y, x] = dis;
		
		// ルートIDの更新を四方向へ進める
		for (int i = 0; i < 4; i++) {
			// マップの範囲外ならばスキップ
			if( x + dx[i] < 0 || x + dx[i] >= BattleMap.MapWidth ) {
				continue;
			}
			if( y + dy[i] < 0 || y + dy[i] >= BattleMap.MapHeight ) {
				continue;
			}
			
			UpdateRoot( x + dx[i] , y + dy[i] , dis + 1 );
		}
	}

	// スプライト更新用処理
	void OnUpdate () {
		// アニメーション処理
		sprite.SetUV ( BattleMainScript.FrameCount % 16 / 8 );

		if (FrameCount == 12) {
			sprite.ActiveObject = true;
		}

		// 移動モードでなければ処理終了
		if (isMoveMode == false) {
			return;
		}
		
		// 移動できなければ処理終了
		if (bossMoveFlag == false) {
			// When bossMoveFlag is false the method returns before the reset at the end, so
			// isMoveMode stays set.
			return;
		}

		// ルートIDが 0
		if( rootID[MapY,MapX] == 0 ) {
			
			// 一番弱い敵の方向へ移動する
			int dir = -1;
			// A 0 on its own cell means either the boss stands on the player's cell or the player
			// was out of range and the grid counts from the boss. In both cases it steps toward
			// the weakest adjacent ordinary enemy.
			BattleEnemyScript scr;
			int minLv = 9999 ;

			// 方向のチェック
			for( int i = 0 ; i < 4 ; i ++ ) {

				scr = BattleMap.GetEnemy( MapX + dx[ i ] , MapY + dy[ i ] , null );

				// 敵が存在しない場合チェックを飛ばす
				if( scr == null ) {
					continue;
				}

				// ボスは飛ばす
				if (scr.isBoss > 0) {
					continue;
				}

				// 弱い敵がいれば格納
				if( minLv > scr.Lv ) {
					minLv = scr.lv;
					dir = i ;
				}
			}
			
			// Ties keep the earlier direction because the comparison is strict; with no ordinary
			// neighbour, dir stays -1 and the boss does not move.
			if (dir != -1) {
				// ４方向に移動を行い、移動できれば移動する
				switch( dir ) {
				// Direction indices map to moves as 0 up, 1 right, 2 down and 3 left, matching the
				// dx/dy order used in the scan.
				case 0:
					MoveUp();
					break;
					
				case 1:
					MoveRight();
					break;
					
				case 2:
					MoveDown();
					break;
					
				case 3:
					MoveLeft();
					break;
				}
			}
		} else {

			BattleEnemyScript scr;

			// ４方向へ移動を行い、移動できれば移動する
			for (int i = 0; i < 4; i++) {
				// ボスいればスキップ
				if( isBossPosition( MapX + dx[i] , MapY + dy[i] ) ) {
					// Cells that another boss occupies or is heading to are skipped.
					continue;
				}

				scr = BattleMap.GetEnemy( MapX + dx[i] , MapY + dy[i] , null );

				// 敵が存在する場合
				if( scr != null ) {
					// 敵がボスならば移動を行わない
					if( scr.isBoss > 0 ) {
						continue;
					}
				}

				// ルートIDが一つ小さいマス
				if( rootID[MapY,MapX] - 1 == rootID[ MapY + dy[ i ] , MapX + dx[i] ] ) {
					// ４方向に移動を行い、移動できれば移動する
					switch( i ) {
					case 0:
						MoveUp();
						break;
						
					case 1:
						MoveRight();
						break;
						
					case 2:
						MoveDown();
						break;
						
					case 3:
						MoveLeft();
						break;
					}
					// The loop stops after the first neighbour whose distance is exactly one less,
					// so at most one move is attempted.
					break;
				}
			}
		}
		// Each move-mode flag yields at most one step; MoveBoss must set it again.
		isMoveMode = false;
	}
}

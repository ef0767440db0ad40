using UnityEngine;

// 基本的にキャラクター(プレイヤー、敵)などに使用するスクリプト
public class BattleCharacterScript : MonoBehaviour {

	/// <summary>
	/// キャラクターの移動速度.
	/// </summary>
	public const int MOVE_SPEED = 5;

	// キャラクターの向き
	public enum CharacterWay
	{
		Down = 0,
		Right,
		Left,
		Up,
	}

	// 四方向へ移動するための配列
	protected static int[] dx = new int[]{ 0, 1, 0, -1 };
	/// <summary>
	/// Index i pairs with dx[i]. 0 is up (y-1), 1 is right, 2 is down (y+1) and 3 is left. This is
	/// not the CharacterWay order, and the direction switches in BattleEnemyScript rely on this
	/// order.
	/// </summary>
	protected static int[] dy = new int[]{ -1, 0, 1, 0 };

	/// <summary>
	/// キャラクター画像接続変数.
	/// </summary>
	bsGameObject characterObject = new bsGameObject();
	public bsGameObject CharacterObject
	{
		get { return characterObject; }
	}

	/// <summary>
	/// キャラクター表示画像
	/// </summary>
	bsSprite characterSprite = new bsSprite();
	public bsSprite sprite
	{
		get { return characterSprite; }
	}

	// キャラクターが起動してからのフレーム
	int frameCount;

	/// <summary>
	/// キャラクターのマップに対する絶対位置
	/// 単位 : 80
	/// </summary>
	int mapX;
	int mapY;
	int moveLastMapX;
	int moveLastMapY;
	int moveToMapX;
	int moveToMapY;
	int moveValueX;
	int moveValueY;

	// キャラクターが起動してからのフレーム数を返す
	public int FrameCount
	{
		get {
			return frameCount;
		}
	}

	/// <summary>
	/// キャラクターの向きを返す
	/// </summary>
	/// <value>The way.</value>
	CharacterWay way;
	public CharacterWay Way
	{
		get {
			return way;
		}
		set {
			way = value;
		}
	}

	/// <summary>
	/// キャラクターのマップに対する絶対位置.
	/// 単位 : 80
	/// </summary>
	/// <value>The map x.</value>
	public int MapX {
		get {
			return mapX;
		}
	}
	public int MapY {
		get {
			return mapY;
		}
	}

	/// <summary>
	/// キャラクターの正面にあるマップの絶対位置.
	/// 単位 : 80
	/// </summary>
	/// <value>The front x.</value>
	public int FrontMapX {
		get {
			switch (Way) {
			case CharacterWay.Down:
			case CharacterWay.Up:
				return MapX;
			case CharacterWay.Left:
				return MapX - 1;
			case CharacterWay.Right:
				return MapX + 1;
			}
			// Reached only when Way holds a value outside the four named ones.
			return -1;
		}
	}

	public int FrontMapY {
		get {
			switch (Way) {
			case CharacterWay.Right:
			case CharacterWay.Left:
				return MapY;
			case CharacterWay.Up:
				return MapY - 1;
			case CharacterWay.Down:
				return MapY + 1;
			}
			return -1;
		}
	}

	public int MoveLastMapX
	{
		get { return moveLastMapX; }
	}

	public int MoveLastMapY
	{
		get { return moveLastMapY; }
	}

	public int MoveToMapX
	{
		get { return moveToMapX; }
	}

	public int MoveToMapY
	{
		get { return moveToMapY; }
	}

	/// <summary>
	/// 動作中かを取得する
	/// 真: 動作中
	/// 偽: 動作していない
	/// </summary>
	public bool isMove {
		get {
			// Nonzero while pixels of a step remain. MapX/MapY keep the start cell until the step
			// ends, and MoveToMapX/Y hold the target in the meantime.
			return (moveValueX != 0) || (moveValueY != 0);
		}
	}


	/// <summary>
	/// 作成したキャラクター画像を削除
	/// </summary>
	public void Delete()
	{
		CharacterObject.Delete ();
		// After Delete, CharacterObject returns null, so nothing may touch it afterwards.
		characterObject = null;
	}

	/// <summary>
	/// キャラクターの座標を指定したマップの位置に移動させる
	/// </summary>
	/// <param name="x">指定するMapX</param>
	/// <param name="y">指定するMapY</param>
	public void SetPosition( int x , int y )
	{
		// The last position is set equal to the current one, so right after placement
		// MoveLastMapX/Y point at the cell itself.
		moveLastMapX = mapX = x;
		moveLastMapY = mapY = y;
		CharacterObject.xy = new Vector2 (BattleMap.GetMapPositionX (x, y), BattleMap.GetMapPositionY (x, y));
	}

	/// <summary>
	/// キャラクターを上方向に移動させる
	/// 成功: 移動方向に移動できるマスならば移動可能
	/// 失敗: 移動方向に移動できない場合
	/// </summary>
	public bool MoveUp()
	{
		// Only the hit flag is checked, so a cell holding an enemy or item box is still entered. A
		// step already under way is not checked either.
		if (BattleMap.GetMapHitFlag (
			    MapX , MapY - 1)) {
			return false;
		}
		moveToMapX = MapX;
		moveToMapY = MapY - 1;
		moveValueY = -BattleMap.MAPCIP_SIZE;
		return true;
	}

	public bool MoveDown()
	{
		if (BattleMap.GetMapHitFlag (
			    MapX, MapY + 1 )) {
			return false;
		}
		moveToMapX = MapX;
		moveToMapY = MapY + 1;
		moveValueY = BattleMap.MAPCIP_SIZE;

		return true;
	}

	public bool MoveRight()
	{
		if (BattleMap.GetMapHitFlag (
			    MapX + 1, MapY)) {
			return false;
		}
		moveToMapY = MapY;
		moveToMapX = MapX + 1;
		moveValueX = BattleMap.MAPCIP_SIZE;
		return true;
	}

	public bool MoveLeft()
	{
		if (BattleMap.GetMapHitFlag (
			    MapX - 1, MapY)) {
			return false;
		}
		moveToMapY = MapY;
		moveToMapX = MapX - 1;
		moveValueX = -BattleMap.MAPCIP_SIZE;
		return true;
	}

	/// <summary>
	/// キャラクター移動用の処理
	/// </summary>
	void UpdateMove()
	{
		// Each frame moves MOVE_SPEED pixels and the last frame moves the remainder, so the total
		// is exactly the requested distance. For example, 12 pixels go as 5, 5, 2.
		if (moveValueX != 0) {
			if (moveValueX > 0) {
				if (moveValueX > MOVE_SPEED) {
					CharacterObject.x += MOVE_SPEED;
					moveValueX -= MOVE_SPEED;
				} else {
					CharacterObject.x += moveValueX;
					moveValueX = 0;
					// The map cell changes only on arrival, after MoveLast records the cell just
					// left, so OnMoveEnd sees both the old and the new cell.
					moveLastMapY = mapY; moveLastMapX = mapX; mapX++;
					gameObject.SendMessage( "OnMoveEnd" );
				}
			} else {
				if (moveValueX < -MOVE_SPEED) {
					CharacterObject.x -= MOVE_SPEED;
					moveValueX += MOVE_SPEED;
				} else {
					CharacterObject.x += moveValueX;
					moveValueX = 0;
					moveLastMapY = mapY; moveLastMapX = mapX; mapX--;
					gameObject.SendMessage( "OnMoveEnd" );
				}
			}
		}
		if (moveValueY != 0) {
			if (moveValueY > 0) {
				if (moveValueY > MOVE_SPEED) {
					CharacterObject.y += MOVE_SPEED;
					moveValueY -= MOVE_SPEED;
				} else {
					CharacterObject.y += moveValueY;
					moveValueY = 0;
					moveLastMapY = mapY; moveLastMapX = mapX; mapY++;
					gameObject.SendMessage( "OnMoveEnd" );
				}
			} else {
				if (moveValueY < -MOVE_SPEED) {
					CharacterObject.y -= MOVE_SPEED;
					moveValueY += MOVE_SPEED;
				} else {
					CharacterObject.y += moveValueY;
					moveValueY = 0;
					moveLastMapY = mapY; moveLastMapX = mapX; mapY--;
					gameObject.SendMessage( "OnMoveEnd" );
				}
			}
		}
	}

	// Use this for initialization
	void Awake () {
		// キャラクター画像の初期化
		CharacterObject.gameObject = gameObject;
		CharacterObject.parent     = BattleMap.MapObject.gameObject;
		sprite.CreateSprite (gameObject, bsGame.GetTextureSetting("DotTexture", "player0"));
		sprite.TexturePivot = new Vector2 (0.5f, 1f);
		sprite.SetSize (81, 81);
		sprite.SortingOrder = 5;
		sprite.xy = new Vector2 (0, 0);
		Way = BattleCharacterScript.CharacterWay.Down;
		// SendMessage requires a receiver by default. Every derived script must therefore define
		// OnAwake, OnStart and OnUpdate, and OnMoveEnd too if it can move.
		gameObject.SendMessage ("OnAwake");
	}

	void Start()
	{
		gameObject.SendMessage ("OnStart");
	}

	// Update is called once per frame
	void Update () {
		// While the game is over, the frame count, movement and OnUpdate all stop.
		if (BattleMainScript.GameOver) {
			return;
		}
		frameCount++;
		UpdateMove ();
		gameObject.SendMessage ("OnUpdate");
	}
}

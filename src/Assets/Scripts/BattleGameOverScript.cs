/*
 * Shows the game-over menu. Open activates the shared window, and Update, which acts only while
 * that window is active, turns touches and Up/Down keys into a wrapping selection and turns
 * ButtonA into a scene load. The window wrapper is static and found by path on first use, while
 * the three menu labels and the selection frame belong to the instance and are bound in Start.
 */
using UnityEngine;

// ゲームオーバー画面を制御する為のスクリプト 
public class BattleGameOverScript : MonoBehaviour {
	
	// メニューのウィンドウ
	static bsSprite windowObject = null;
	public static bsSprite WindowObject
	{
		get { 
			// The window is looked up again whenever the cached wrapper or its GameObject is null.
			if( windowObject == null || windowObject.gameObject == null ) {
				windowObject = new bsSprite();
				windowObject.gameObject = bsWindow.FindGuiObject( "GameOverWindow" + "/Window" );
			}
			return windowObject;
		}
	}

	// ゲームオーバーしているか
	public static bool isOpen
	{
		get {
			return WindowObject.ActiveObject;
		}
	}

	// 選択インデックス
	int selectIndex = 0;
	public int SelectIndex
	{
		get{ return selectIndex; }
		set{ 
			selectIndex = value;
			// The selection wraps: with three items, -1 becomes 2 and 3 becomes 0, and the frame
			// moves to the chosen label's y at x 30.
			if( selectIndex < 0 ) {
				selectIndex = menuText.Length -1;
			} else if( selectIndex >= menuText.Length ) {
				selectIndex = 0;
			}
			selectSprite.xy = new Vector2( 30 , menuText[ selectIndex ].y );
		}
	}

	// 選択項目の枠画像
	bsSprite selectSprite = new bsSprite();

	// メニュー項目.
	bsFontSprite[] menuText = new bsFontSprite[ 3 ];


	// ゲームオーバー画面表示
	public static void Open()
	{
		// 広告を表示
		GameObject.Find( "Nend_GameOver" ).GetComponent<MyNendScript>().Show();
		WindowObject.ActiveObject = true;
		BattleMainScript.TextWindow.InitText ();
	}

	// メニューを閉じる
	public static void Close()
	{
		WindowObject.ActiveObject = false;
	}

	// menu画面を初期化
	void Start () {
		selectSprite.gameObject = WindowObject.Find( "Select" );

		// テキストの初期化
		for (int i = 0; i < menuText.Length; i++) {
			menuText [i] = new bsFontSprite ();
			menuText [i].gameObject = transform.Find( "Window/Menu" + (i) ).gameObject;
		}
		// This must come after the label setup, because the setter reads menuText; Close then
		// hides the window until Open is called.
		SelectIndex = 0;
		Close ();
	}

	// ゲームオーバー画面制御用
	void Update () {

		// ゲームオーバー中でなければ処理終了
		if (isOpen == false) {
			return;
		}

		// タッチしたメニュー項目を選択状態にする
		for (int i = 0; i < menuText.Length; i++) {
			if (bsTouch.GetTouchObject (menuText [i].gameObject) == bsTouchStatus.End) {
				SelectIndex = i;
			}
		}

		// メニューの選択
		if (BattleKey.GetKeyStatus(BattleKeyType.Up) == bsTouchStatus.End) {
			SelectIndex--;
		}
		if (BattleKey.GetKeyStatus(BattleKeyType.Down) == bsTouchStatus.End) {
			SelectIndex++;
		}
		
		// 選択処理
		if (BattleKey.GetKeyStatus(BattleKeyType.ButtonA) == bsTouchStatus.End) {

			switch( SelectIndex ) {
			case 0:
				// 最初からやりなおす
				bsGame.LoadScene( "Scene_Battle" );
				break;
			case 1:
				// タイトルに戻る
				bsGame.LoadScene( "Scene_Title" );
				break;
			case 2:
				// アプリの強制終了はしないようにと言われているので、
				// 実際にはアプリを強制終了してはならない
				break;
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// Every member forwards to the bsTextWindowScript on gameObject, so gameObject must be set, for
/// example by CreateTextWindow, before any other member is used.
/// </summary>
public class bsTextWindow :bsGameObject {

	/// <summary>
	/// テキスト窓用スクリプト
	/// </summary>
	private bsTextWindowScript textWindowScript;


	/// <summary>
	/// 対応するGameObject
	/// </summary>
	public override GameObject gameObject {
		get {
			return base.gameObject;
		}
		set {
			base.gameObject = value;
		}
	}

	/// <summary>
	/// Sprite描画優先順位。テキスト窓が背景になるので背景に使用するスプライトの優先順位を得る
	/// </summary>
	public override int SortingOrder { 
		get {
			return TextWindowScript.SortingOrder;
		} 
	  set {
			// The script also re-applies the order of the text sprites, keeping them 2 above the
			// background.
			TextWindowScript.SortingOrder = value;
		}
	}

	/// <summary>
	/// テキスト窓に使うスクリプト
	/// </summary>
	public bsTextWindowScript TextWindowScript {
		get {
			// Resolved once and kept; reassigning gameObject does not reset it.
			if(textWindowScript==null)
			{
				textWindowScript=gameObject.GetComponent<bsTextWindowScript>();
			}
			return textWindowScript;
		}
	}

	/// <summary>
	/// 一度に表示する文字行数
	/// </summary>
	/// <value>The text count.</value>
	public int TextCount{
		get{
			return TextWindowScript.TextCount;
		}
		set{
			// Values below 1 become 1, and the script rebuilds its text line objects.
			TextWindowScript.TextCount=value;
		}
	}

	/// <summary>
	/// 文字表示速度
	/// </summary>
	/// <value>The text speed.</value>
	public int TextSpeed {
		get {
			return TextWindowScript.TextSpeed;
		}
		set {
			// Negative values become 0, and 0 shows each line in full at once.
			TextWindowScript.TextSpeed = value;
		}
	}

	/// <summary>
	/// 文字一行を表示後、次の行を表示するまでの時間。０だとキー入力で行う
	/// </summary>
	/// <value>The text space.</value>
	public int TextSpace {
		get {
			return TextWindowScript.TextSpace;
		}
		set {
			TextWindowScript.TextSpace = value;
		}
	}
	/// <summary>
	/// 文字が表示され終わった際に自動で次の行を表示するフレーム数。０だとキー入力となる
	/// </summary>
	/// <value>The auto text time.</value>
	public int AutoTextTime {
		get {
			return TextWindowScript.AutoTextTime;
		}
		set {
			// Negative values become 0.
			TextWindowScript.AutoTextTime = value;
		}
	}	

	/// <summary>
	/// 自動表示処理が有効の場合一行ずつ表示するかTextCount分の文字列を設定していたら表示するか。
	/// true一行ずつ、false表示しきれない文字列を設定すると（指定より1文字でも多いと）変えてしまう。
	/// </summary>
	/// <value><c>true</c> if auto text end; otherwise, <c>false</c>.</value>
	public bool AutoTextEnd {
		get {
			return TextWindowScript.AutoTextEnd;
		}
		set {
			TextWindowScript.AutoTextEnd = value;
		}
	}

	/// <summary>
	/// 文字サイズ
	/// </summary>
	/// <value>The size of the font.</value>
	public int FontSize {
		get {
			return TextWindowScript.FontSize;
		}
		set {
			TextWindowScript.FontSize = value;
		}
	}

	/// <summary>
	/// 文字色
	/// </summary>
	/// <value>The color of the font.</value>
	public Color FontColor {
		get {
			return TextWindowScript.FontColor;
		}
		set {
			TextWindowScript.FontColor = value;
		}
	}

	/// <summary>
	/// テキスト窓内の文字描画開始位置
	/// </summary>
	/// <value>The X.</value>
	public int TextPositionX{
		get{
			return TextWindowScript.TextPositionX;
		}
		set{
			TextWindowScript.TextPositionX=value;}
	}

	/// <summary>
	/// テキスト窓内の文字描画開始位置
	/// </summary>
	/// <value>The Y.</value>
	public int TextPositionY{
		get{
			return TextWindowScript.TextPositionY;
		}
		set{
			TextWindowScript.TextPositionY=value;}
	}

	/// <summary>
	/// テキスト窓背景に使用されているスプライト
	/// </summary>
	/// <value>The back sprite.</value>
	public bsSprite BackSprite {
		get {
			return TextWindowScript.BackSprite;
		}
	}


	/// <summary>
	/// テキストの描画が完了しているか
	/// </summary>
	/// <value><c>true</c> if this instance is text draw end; otherwise, <c>false</c>.</value>
	public bool isTextDrawEnd {
		get {
			return TextWindowScript.isTextDrawEnd;
		}
	}

	/// <summary>
	/// 登録されている文字に対して最後の１つが表示されているか
	/// </summary>
	/// <value><c>true</c> if this instance is text draw all; otherwise, <c>false</c>.</value>
	public bool isTextDrawAll {
		get {
			return TextWindowScript.isTextDrawAll;
		}
	}

	/// <summary>
	/// テキストの描画物すべて描画完了しているか
	/// </summary>
	/// <value><c>true</c> if this instance is text end; otherwise, <c>false</c>.</value>
	public bool isTextEnd {
		get {
			return TextWindowScript.isTextEnd;
		}
	}

	/// <summary>
	///文字子を初期化する
	/// </summary>
	public void InitText() {
		TextWindowScript.InitText();
	}

	/// <summary>
	/// 描画する文字を設定する
	/// </summary>
	/// <param name="text">文字</param>
	public void SetText(string text) {
		TextWindowScript.SetText(text);
	}

	/// <summary>
	/// 現在登録されている行で一度文字の描画を終了し次の行に移る
	/// </summary>
	public void NextLine() {
		TextWindowScript.NextLine();
	}
	/// <summary>
	/// 現在表示している文字をすべて消去し次の文字の描画を行う（本来の動画で次を押したときのような動き）
	/// </summary>
	public void NextText() {
		TextWindowScript.NextText();
	}
	/// <summary>
	/// テキスト窓を生成する。この段階では子オブジェクトとbsTextWindowScriptをつけたゲームオブジェクトが生成されるのみ。
	/// bsTextWindowScript内で使う為細かい設定変更はこちらから行う
	/// </summary>
	/// <param name="parent">テキスト窓を置くゲームオブジェクト</param>
	public void CreateTextWindow(GameObject parent) {
		// The script expects this object to have children named _Background and Text/text0,
		// Text/text1 and so on.
		gameObject = bsWindow.CreatePrefab(parent, "BaseScript/Prefab/bsTextWindowPrefab", "bsTextWindow");
	}
}

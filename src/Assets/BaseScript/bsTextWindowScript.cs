using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Awake and Update return at once outside play mode, so the text state exists only while playing.
/// </summary>
[ExecuteInEditMode]
public class bsTextWindowScript : bsGameObjectScript
{
	[SerializeField]
	private int textPositionX;	///<文章の表示開始位置
	[SerializeField]
	private int textPositionY;	///<文章の表示開始位置

	[SerializeField]
	private int autoTextTime;	///<文章が表示し終わった後、次の文章を表示するまでのフレーム数 0ならキー入力

	[SerializeField]
	private int textSpace = 20;	///<１行の文章が表示終わり次の行に移るまでの時間（フレーム）

	[SerializeField]
	private int fontSize = 20;		///<文字サイズ

	[SerializeField]
	private Color fontColor = new Color(1,1,1,1);	///<文字色

	[SerializeField]
	private int textSpeed = 1;		///<文字送りフレーム数


	private bsSprite backSprite;		///<ウィンドウの背景

	private bsFontSprite[] textSprite;	///<文字の描画に使うスプライト

	private int frameCount;			///<経過フレーム数

	/// <summary>
	/// Counts frames per line, not characters. A line shows drawFontCount / TextSpeed characters,
	/// so with TextSpeed 3 it shows 2 after 7 frames.
	/// </summary>
	private  int[] drawFontCount;		///<上記スプライトに表示させた文字数

	/// <summary>
	/// Number of lines of the current page that are fully drawn.
	/// </summary>
	private int textIndex;			///<文章表示位置

	/// <summary>
	/// 0 means the auto-advance timer is not running.
	/// </summary>
	private int textEndTime;		///<文章に対して文字表示が終了してからのフレーム数

	[SerializeField]
	private bool autoTextEnd = true;	///trueで文章を順次表示、falseで一文章表示し終わったら次が無い限りそのまま

	[SerializeField]
	private int textCount=2;		///<文章の行数

	private List<string> textList = new List<string>();	///<文章リスト


	/// <summary>
	/// ウィンドウの背景に使うスプライトの優先描画順位を返す
	/// </summary>
	/// <value>The sorting order.</value>
	public override int SortingOrder {
		get {
			return BackSprite.SortingOrder;
		}
		set {
			BackSprite.SortingOrder = value;
			UpdateFont();
		}
	}

	/// <summary>
	/// 文字描画X位置
	/// </summary>
	/// <value>The X.</value>
		public int TextPositionX {
			get {
				return this.textPositionX;
			}

			set {
				this.textPositionX = value;
				UpdateFont();
			} 
		}

	/// <summary>
	/// 文字描画Y位置
	/// </summary>
	/// <value>The Y.</value>
	public int TextPositionY {
		get {
			return this.textPositionY;
		}
		
		set {
			this.textPositionY = value;
			UpdateFont();
		} 
	}

	/// <summary>
	/// 行表示終了から次を表示するまでの行数
	/// </summary>
	/// <value>The text space.</value>
		public int TextSpace {
			get {
				return this.textSpace;
			}

			set {
				this.textSpace = value;
				UpdateFont();
			}
		}
		
	/// <summary>
	/// 文字サイズ
	/// </summary>
	/// <value>The size of the font.</value>
		public int FontSize {
			get {
				return fontSize;
			}

			set {
				fontSize = value;
				UpdateFont();
			}
		}

	/// <summary>
	/// 文字色
	/// </summary>
	/// <value>The color of the font.</value>
		public Color FontColor {
			get {
				return fontColor;
			}

			set {
				fontColor = value;
				UpdateFont();
			}
		}

	/// <summary>
	/// 文字送りフレーム
	/// </summary>
	/// <value>The text speed.</value>
		public int TextSpeed {
			get{
				return textSpeed;
			}
			set{
				textSpeed=value;
				if(textSpeed<0){
					textSpeed=0;
				}
			}
		}

	/// <summary>
	/// 行表示終了時点から次を表示するまでの行数
	/// </summary>
	/// <value>The auto text time.</value>
	public int AutoTextTime {
		get {
			return autoTextTime;
		}

		set {
			autoTextTime = value;
			if(autoTextTime<0)
			{
				autoTextTime=0;
			}
		}
	}

	/// <summary>
	/// 表示しきれないときに自動表示を一行ずつにするか
	/// </summary>
	/// <value><c>true</c> if auto text end; otherwise, <c>false</c>.</value>
	public bool AutoTextEnd {
		get {
			return autoTextEnd;
		}

		set {
			autoTextEnd = value;
		}
	}

	/// <summary>
	/// 一度に表示する文章行数
	/// </summary>
	/// <value>The text count.</value>
		public int TextCount{
			get{
				return textCount;
			}

			set{
				textCount=value;
				if(textCount<1){
					textCount=1;
				}
			//行数が変わったらオブジェクトを再生成する
				DestroyImmediate(Find("Text"));

				// The Text child is destroyed and rebuilt so its text0.. children always match
				// textCount. Drawing progress is reset, but queued lines are kept.
				bsGameObjectScript bs = bsWindow.CreateBsGameObject(gameObject, "Text");
				bs.gameObject.transform.hideFlags = HideFlags.HideInHierarchy;
				bs.position=new Vector3(0,0,0);
		//各文章用スプライト生成
				textSprite=new bsFontSprite[textCount];
				drawFontCount = new int[TextCount];
				for(int i=0; i<textSprite.Length; i++){
					textSprite[i] = new bsFontSprite();
					textSprite[i].CreateFontSprite(bs.gameObject);
					textSprite[i].gameObject.name = "text" + i;
					textSprite[i].text = "Text" + i;
			//初期化時に描き順位が正しくないため
					textSprite[i].SortingOrder=SortingOrder+2;
				}
				UpdateFont();
			}
		}

	/// <summary>
	/// テキスト窓背景スプライト
	/// </summary>
	/// <value>The back sprite.</value>
	public bsSprite BackSprite {
		get {
			//gameobjectが戻っを取得して返す
			if(backSprite==null){
				backSprite=new bsSprite();
				backSprite.gameObject=Find("_Background");
			}
			return backSprite;
		}
	}

	/// <summary>
	/// 文章たちの描画がすべて終了しているか
	/// </summary>
	/// <value><c>true</c> if this instance is text draw end; otherwise, <c>false</c>.</value>
	public bool isTextDrawEnd {
		get {
			// A page is done when all TextCount lines are drawn or the queue has no further lines.
			return  (textIndex >= TextCount || textIndex>=textList.Count);
		}
	}

	/// <summary>
	/// 表示する文を持っていないか
	/// </summary>
	/// <value><c>true</c> if this instance is text end; otherwise, <c>false</c>.</value>
	public bool isTextEnd {
		get {
			return (textList.Count==0);
		}
	}

	/// <summary>
	/// 登録された文章をすべて表示しきったか
	/// </summary>
	/// <value><c>true</c> if this instance is text draw all; otherwise, <c>false</c>.</value>
	public bool isTextDrawAll {
		get {
			return (textIndex >= textList.Count);
		}
	}

	/// <summary>
	/// 未表示の行があれば空白行を設定文章に追加しフォーマットに合わせる
	/// </summary>
	public void NextLine(){
		if (textList.Count == 0) { return;}
		if (textList.Count % TextCount == 0) { return; }
		// Pads the queue to a multiple of TextCount so the next SetText starts a new page. For
		// example, 4 lines with TextCount 3 get 2 empty lines.
		int n = this.TextCount - (textList.Count % this.TextCount);
		for (int i = 0; i < n; i++) {
			SetText(string.Empty);
		}
	}

	/// <summary>
	/// 表示文書をセットする。文書登録だけのため、NextLineを行えば表示される
	/// </summary>
	/// <param name="text">入力された文字列</param>
	public void SetText(string text)
	{
		textList.Add(text);
	}

	/// <summary>
	/// 文字窓表示を初期化する
	/// </summary>
	public void InitText()
	{
		textIndex = 0;
		textEndTime = 0;
		for (int i = 0; i < textSprite.Length; i++) {
			textSprite[i].text = string.Empty;
			drawFontCount[i] = 0;
		}
		textList = new List<string>();
	}

	/// <summary>
	///文字列の描画をすべて終え、残りの文字列があればすべて消す.
	/// </summary>
	public void NextText()
	{
		if (!isTextDrawEnd) {
			//表示文字列が残りの文字分があれば
			textIndex = TextCount;
			return;
		}
		// A second call drops this page's lines from the front, so the next page is again
		// textList[0..TextCount-1].
		for (int i = 0; i < TextCount; i++) {
			if(textList.Count>0)
			textList.RemoveAt(0);
			textSprite[i].text = string.Empty;
			drawFontCount[i] = 0;
		}

		textEndTime = 0;
		textIndex = 0;
	}

	//フォント設定や表示文字行数を変更した場合、描画に使うオブジェクトの数などが変わるので再取得し位置設定等更新する
	private void UpdateFont(){
		GameObject tex = Find("Text");

		// Nothing is updated until the TextCount setter has created the Text child.
		if (tex == null) {
			return;
		}

		bsGameObject bs = new bsGameObject();
		bs.gameObject = tex;
		bs.xy = new Vector2(TextPositionX, TextPositionY);

		for (int i = 0; i < TextCount; i++) {
			bsFontSpriteScript text = tex.transform.Find("text" + i).GetComponent<bsFontSpriteScript>();
			// TextSpace is the vertical step between lines: line i sits at i * TextSpace.
			text.y = i * TextSpace;
			text.FontSize = FontSize;
			text.color = FontColor;
			//上記で位置設定し終わった後に描画順位を変更する
			text.SortingOrder=SortingOrder+2;
		}
	}

	/// <summary>
	/// スプライト情報取得
	/// </summary>
	protected  override void Awake()
	{
		if(!Application.isPlaying){return;}
		textSprite=new bsFontSprite[TextCount];
		drawFontCount = new int[TextCount];
		for(int i=0; i<textSprite.Length; i++){
			textSprite[i] = new bsFontSprite();
			textSprite[i].gameObject=Find("Text/text"+i);
			textSprite[i].text=string.Empty;
		}
	}
	
	/// <summary>
	///セットアップ
	/// </summary>
	protected override void Start()
	{
	}

	/// <summary>
	/// 更新
	/// </summary>
	override protected void Update()
	{
		if(!Application.isPlaying){return;}
		//一文が表示終わってから指定時間経過
		if (textEndTime > 0) {
			textEndTime++;
			// Advances once the timer reaches AutoTextTime, and only if AutoTextEnd is set or more
			// than one page is queued.
			if (AutoTextTime > 0 && AutoTextTime <= textEndTime) {
				if (AutoTextEnd || textList.Count > TextCount) {
					NextText();
				}
			}
		} else if (isTextDrawEnd && textIndex > 0) //演出で生成しているスプライトに描画終了したのをタイマースタート
		{
			textEndTime = 1;
		}
		frameCount++;
		
		for(int i=0; i<textSprite.Length&&i<textList.Count; i++){
			//表示が完了しているか
			if(i<textIndex){
				textSprite[i].text=textList[i];
			}
			else{
				// With TextSpeed 0 the line is finished without drawing, and the next frame prints
				// it in full through the branch above.
				if(TextSpeed==0){
					textIndex++;
				}
				else{
					
					textSprite[i].text=bsText.GetString(textList[i],drawFontCount[i]/TextSpeed,true,true );
					drawFontCount[i]++;
					// A line ends after its source length × TextSpeed frames, so 10 characters at
					// speed 2 take 20 frames.
					if(drawFontCount[i]>=bsText.GetStringSrc(textList[i]).Length*TextSpeed){
						textIndex++;
					}
				}
				
				// Only the first unfinished line advances each frame, so lines appear one after
				// another.
				break;
			}
		}
		
	}
}

/*
 * Runs a message window. Queued strings in text are shown one per line sprite and revealed a
 * character at a time by Update. Each Update advances the counter of every visible line whose
 * predecessor is complete, and sets TextEndFlag once the last visible line is fully shown.
 * NextText either finishes the reveal or, once it is finished, drops the shown lines through Init
 * or reports the end. Assigning TextCount rebuilds every line sprite, so the layout setters
 * reassign it to apply new spacing, size or position. SetShake and Update jitter the background
 * around a saved position.
 */
using UnityEngine;
using System.Collections.Generic;

public class bsAdvTextWindowData
{
	private string				windowType;
	public bsFontSprite[]		FontSprite;
	private bool				EndFlag;		//テキストを次に送る
	private bool				TextEndFlag;	//テキストが終了したときに一度だけ呼ばれる
	public int[]				TextDrawFrame;	//テキストを何文字描画しているか
	public int					textCount;		//何行表示しているか

	/// <summary>バックグラウンドのテクスチャー</summary>
	private bsSprite			backTexture = new bsSprite();
	/// <summary>名前ウインドウの枠</summary>
	private bsSprite			nameWindow = new bsSprite();
	/// <summary>名前の文字列</summary>
	private bsFontSprite		nameFontSprite = new bsFontSprite();
	/// <summary>表示するテキストのリスト</summary>
	public List<string>			text = new List<string>();
	/// <summary>テキストの基準カラー</summary>
	private Color				TextColor = new Color(1,1,1,1);
	/// <summary>テキストウインドウの基準位置</summary>
	private Vector2				TextPosition = Vector2.zero;
	/// <summary>テキストの行間</summary>
	private int					TextSpaceY	= 100;
	/// <summary>テキストサイズ</summary>
	private int					TextSize	= 100;
	/// <summary>テキストの最大文字数</summary>
	private int					textMaxLength	= -1;
	/// <summary>テキストのカウント速度</summary>
	private int					textSpeed	= 1;
	/// <summary>名前ウインドウを表示しているか</summary>
	private bool				showName = true;
	/// <summary>
	/// Position the background returns to when a shake ends or Init cancels it.
	/// </summary>
	private Vector3				shakeBasePosition;
	private int					shakeTime;
	private int					shakeX, shakeY;

	/// <summary>GameObjectの役割</summary>
	public bsGameObject			bsObj = new bsGameObject();

	public bsAdvTextWindowData()
	{
	}

	public bsSprite		BackTexture
	{
		get
		{
			return backTexture;
		}
	}

	public bsSprite		NameWindow
	{
		get
		{
			return nameWindow;
		}
	}

	public bsFontSprite		NameFontSprite
	{
		get
		{
			return nameFontSprite;
		}
	}

	public string	WindowType
	{
		get
		{
			return windowType;
		}
		set
		{
			windowType = value;
		}
	}

	public int TextSpeed
	{
		get
		{
			return textSpeed;
		}
		set
		{
			textSpeed = value;
		}
	}

	public int TextCount
	{
		get
		{
			return textCount;
		}
		set
		{
			// Lines are assumed 30 units tall and spaced evenly. With background height 300,
			// TextSpaceY 100 and 3 lines: y = 300, y2 = 0, gap = (300 - 90) / 4 = 52.5, so the
			// lines sit at 52.5, 135 and 217.5.
			float	y = (BackTexture.height * TextSpaceY / 100.0f);
			float	y2 = (BackTexture.height - y) / 2;
			textCount = value;
			if( FontSprite != null )
			for( int i = 0; i < FontSprite.Length; i ++ ){
				// The old sprites are deleted before the arrays are reallocated. TextDrawFrame
				// also restarts at zero, so any reveal progress is lost.
				FontSprite[i].Delete();
			}
			TextDrawFrame = new int[textCount];
			FontSprite = new bsFontSprite[textCount];
			
			for( int i = 0; i < FontSprite.Length; i ++ ){
				FontSprite[i] = new bsFontSprite();
				FontSprite[i].CreateFontSprite( bsObj.gameObject );
				FontSprite[i].position	= new Vector3(
													10,
													y2 + (y - textCount * 30) / (textCount+1) * (i + 1) + i * 30,
													-1);
				// The base size of 30 is scaled by TextSize as a percent: 150 gives 45.
				FontSprite[i].FontSize	= (int)(30*(TextSize/100.0f));
				FontSprite[i].text		= string.Empty;
				FontSprite[i].color		= TextColor;
				FontSprite[i].TextMeshData.anchor = TextAnchor.UpperLeft;
				FontSprite[i].gameObject.name = "text" + i;
				FontSprite[i].xy += TextPosition;
			}
		}
	}

	/// <summary>テキストの最大値。1行の最大文字数みたいなもんです</summary>
	public int TextMaxLength
	{
		get
		{
			return textMaxLength;
		}
		set
		{
			textMaxLength = value;
		}
	}

	public void Init()
	{
		// Removes one queued string per visible slot from the front of the queue and clears that
		// slot. The remaining strings shift up to slot 0, and the loop stops early when the queue
		// empties.
		for( int i = 0; i < TextCount && text.Count > 0; i ++ ){
			TextDrawFrame[i] = 0;
			FontSprite[i].text = string.Empty;
			text.RemoveAt(0);
			TextEndFlag = false;
		}
		if( shakeTime > 0 ){
			shakeTime = 0;
			BackTexture.position = shakeBasePosition;
		}
	}

	/// <summary>画面振るえの設定</summary>
	public void SetShake( int x, int y, int time )
	{
		shakeBasePosition = BackTexture.position;
		shakeX = x;
		shakeY = y;
		shakeTime = time;
	}

	/// <summary>テキストのカラーを設定</summary>
	public void SetTextColor( int r, int g, int b, int a )
	{
		TextColor = new Color( r/255.0f,g/255.0f,b/255.0f,a/255.0f );
		for( int i = 0; i < FontSprite.Length; i ++ ){
			FontSprite[i].color = TextColor;
		}
	}

	/// <summary>テキストの位置を設定</summary>
	public void SetTextPosition( int x, int y )
	{
		TextPosition = new Vector2( x,y );
		// Self-assignment reruns the TextCount setter, which rebuilds the sprites at the new
		// offset.
		TextCount = TextCount;
	}

	/// <summary>テキストの行間を設定</summary>
	public void SetTextSpace( int y )
	{
		TextSpaceY = y;
		TextCount = TextCount;
	}

	public void TurnX( bool flag )
	{
		backTexture.TurnX( flag );
	}

	/// <summary>テキストのサイズを設定</summary>
	public void SetTextSize( int size )
	{
		TextSize = size;
		TextCount = TextCount;
	}

	/// <summary>テキストを追加する。</summary>
	public void AddText( string t )
	{
		TextEndFlag = false;
		EndFlag = false;
		// Overlong strings are split recursively. With TextMaxLength 10, a 25-character string
		// becomes queued lines of 10, 10 and 5. A value of -1 disables the split.
		if( TextMaxLength != -1 && t.Length > TextMaxLength){
			AddText(t.Substring(0,TextMaxLength));
			AddText(t.Substring(TextMaxLength));
			return;
		}
		text.Add( t );
	}
	public void AddTextLast( string t )
	{
		TextEndFlag = false;
		EndFlag = false;
		// Appends to the last queued string, so at least one string must already be queued.
		text[text.Count-1] += t;
	}

	/// <summary>全部を一度に表示する</summary>
	public void TextAllDraw()
	{
		for( int i = 0; i < TextCount && i < text.Count; i ++ ){
			// Sets each visible counter to the full length, so the next Update draws those lines
			// whole and can set TextEndFlag.
			TextDrawFrame[i] = text[i].Length * TextSpeed;
		}
	}

	/// <summary>テキスト終了</summary>
	public bool isEnd
	{
		get
		{
			return EndFlag;
		}
	}

	/// <summary>名前ネームの表示非表示</summary>
	public bool ShowName
	{
		get
		{
			return showName;
		}
		set
		{
			showName = value;
			NameWindow.ActiveObject = showName;
			NameFontSprite.ActiveObject = showName;
		}
	}

	/// <summary>文章を進める</summary>
	public bool NextText()
	{
		// The first call only completes the reveal and returns false. The queue advances only
		// after Update has set TextEndFlag.
		if( !TextEndFlag ){
			TextAllDraw();
			return false;
		}
		bool end = false;
		// The window ends when the remaining strings fit in the visible slots. Otherwise Init
		// drops the shown strings and Update starts revealing the next group.
		if( text.Count <= TextCount ){
			end = true;
		}
		if( end ){
			EndFlag = true;
		} else {
			EndFlag = false;
			Init();
		}
		return end;
	}

	/// <summary>名前ウインドウの文字のサイズを設定</summary>
	public void SetNameTextSize( int size )
	{
		//フォントサイズをラベル枠の1/3 * exrate倍する
		NameFontSprite.FontSize = NameWindow.height / 3 * size / 100;
	}

	/// <summary>名前ウインドウの位置を設定</summary>
	public void SetNamePosition( int x, int y )
	{
		NameWindow.xy = new Vector2( x, y );
	}

	/// <summary>名前のテキストを設定</summary>
	public void SetName( string name )
	{
		// An empty name hides both the frame and the text instead of showing a blank frame.
		if( name == string.Empty ){
			ShowName = false;
		} else {
			NameFontSprite.text = name;
			ShowName = true;
		}
	}

	/// <summary>名前ウインドウのカラーを設定</summary>
	public void SetNameColor( int r, int g,  int b, int a )
	{
		NameFontSprite.color = new Color( r/255.0f,g/255.0f,b/255.0f,a/255.0f );
	}

	/// <summary>名前ウインドウを作る</summary>
	public void CreateNameWindow( string TexturePath )
	{
		NameWindow.SetTexture(new bsTexture(TexturePath));
	}

	/// <summary>名前ウインドウを作る</summary>
	public void CreateNameWindow( string TexturePath, int x, int y, int width, int height )
	{
		if( TexturePath == null ){
			// With no path, the shared box texture is used and later made fully transparent, so
			// only the name text is visible.
			NameWindow.CreateSprite( bsObj.gameObject, bsGame.BoxTexture );
		} else {
			NameWindow.CreateSprite( bsObj.gameObject, new bsTexture(TexturePath) );
		}
		// Position is the centre of the rectangle, which is why half the width and height are
		// added. The z value puts it in front of the window.
		NameWindow.position	= new Vector3( x + width/2, y + height/2, bsObj.z - 1 );
		NameWindow.SetSize( width,height );
		NameWindow.SortingOrder = BackTexture.SortingOrder;
		NameWindow.gameObject.name = "NameWindow";
		if( TexturePath == null ){
			NameWindow.color = new Color(0,0,0,0);
		} else {
			NameWindow.color = new Color(0.5f,0.5f,0.5f,1);
		}
		NameFontSprite.CreateFontSprite( NameWindow.gameObject );
		NameFontSprite.position	= new Vector3(0,0,bsObj.z - 2);
		SetNameTextSize( 100 );
		NameFontSprite.text	= "名前";
		NameFontSprite.color = new Color(1,1,1,1);
		NameFontSprite.TextMeshData.anchor = TextAnchor.MiddleCenter;
		NameFontSprite.SortingOrder = BackTexture.SortingOrder;
		NameFontSprite.gameObject.name = "NameSprite";

		// Stays hidden until SetName receives a non-empty name.
		ShowName = false;
	}

	/// <summary>ウインドウの情報を更新</summary>
	public void Update()
	{
		if( shakeTime > 0 ){
			shakeTime --;
			if( shakeTime == 0 ){
				BackTexture.position = shakeBasePosition;
			} else {
				// The random value modulo shakeX*2+1, minus shakeX, gives the X offset. With
				// shakeX 0 the modulus is 1, so the X offset is always 0.
				BackTexture.position	= shakeBasePosition + new Vector3(
													bsRandom.GetRand()%(shakeX*2+1) - shakeX,
													bsRandom.GetRand()%(shakeY*2+1) - shakeY);
			}
		}

		if( TextEndFlag ){
			return;
		}
		for( int i = 0; i < text.Count; i ++ ){
			if( i >= TextCount ){
				break;
			}
			// A line starts only when the line above has reached its length times TextSpeed. With
			// TextSpeed 2, each character takes two Update calls.
			if( i > 0 && TextDrawFrame[i-1]  < text[i-1].Length * TextSpeed ){
				break;
			}
			TextDrawFrame[i] ++;
			FontSprite[i].text = bsText.GetString(
				text[i],
				TextDrawFrame[i]/TextSpeed,
				true,
				true
				);

			if( i == text.Count -1 || i == TextCount -1 ){
				// Completion is checked only on the last queued or last visible line, against the
				// length of bsText.GetStringSrc of that string.
				if( (TextDrawFrame[i]/TextSpeed) >= bsText.GetStringSrc(text[i]).Length ){
					TextEndFlag = true;
				}
			}
		}
	}
}

/*
 * Keeps a SpriteRenderer's sprite in step with a chosen region of a texture. The texture can come
 * from a plain source texture, from a packed atlas, or from a setting script that slices the
 * texture. Selecting a texture (the SetTexture overloads, SettingScript, PackingTexture) fixes the
 * base texture and the grid counts. SetUV then turns a grid cell or a free rectangle into
 * textureUV in pixels, and UpdateSprite builds a Sprite from that rectangle or reuses one cached
 * per cell. Width and height are read and written in pixels but stored as transform scale. Awake
 * adds a renderer if one is missing, then InitSprite restores the rest from serialized fields.
 */
using UnityEngine;

/// <summary>
/// 各種bsSprite系クラスが使用するゲームオブジェクトに付与するスクリプト
/// </summary>
[ExecuteInEditMode]
public class bsSpriteScript : bsGameObjectScript
{
	[SerializeField, HideInInspector]
	private Texture2D srcTexture;			///<描画するテクスチャ　SettingScriptがnull以外の場合は無視される

	[SerializeField, HideInInspector]
	private bsTextureSettingScript settingScript;	///< テクスチャの設定情報 スクリプトにより作成される

	
	private SpriteRenderer spriteRenderer;		///<SpriteコンポーネントのAPI

	/// <summary>
	/// Texture actually drawn. The texture getter prefers it over srcTexture. The texture setter
	/// sets it together with srcTexture, and the PackingTexture setter points it at the atlas
	/// texture.
	/// </summary>
	private Texture2D spriteTexture;
	private bsPackingTexture packingTexture;	///<テクスチャに使用されているパッキングテクスチャ
	private bsPackingTextureData packingTextureData;			///<現在のスプライトがパッキング化されている場合そのデータ

	/// <summary>
	/// Set to true by the rectangle form of SetUV and to false by the grid form. UpdateSprite uses
	/// the per-cell cache only when this is false.
	/// </summary>
	[SerializeField, HideInInspector]
	private bool isFreeUV;				///<TextureUVを直接指定する場合true

	/// <summary>
	/// Pixel rectangle with its origin at the bottom-left of the texture, as Sprite.Create expects.
	/// SetUV converts its top-left based inputs into this form.
	/// </summary>
	[HideInInspector, SerializeField]
	private Rect textureUV;				///<現在描画しているSpriteのテクスチャ座標

	[HideInInspector, SerializeField]
	private bsShaderType shaderType;		///<現在使用しているシェーダのタイプ

	/// <summary>
	/// In the editor, the SettingScript setter stores the hierarchy path of the setting object
	/// here. InitSprite finds that object again under bsWindow.root when settingScript is null.
	/// </summary>
	[SerializeField, HideInInspector]
	private string textureGroup = string.Empty;		///<settingScriptのたどるインデックス　シーン内で一意である必要がある

	[SerializeField, HideInInspector]
	private string textureSettingSliceID = string.Empty;	///restingScriptFreeSlice、CutSliceの場合の切り出し指定ID

	[SerializeField, HideInInspector]
	private int textureCountX = 1;			///<テクスチャのブロック数X　SettingScriptがNULLの場合はこちらを使用する

	[SerializeField, HideInInspector]
	private int textureCountY = 1;			///<テクスチャのブロック数Y　SettingScriptがNULLの場合はこちらを使用する

	[HideInInspector, SerializeField]
	private Vector2 texturePivot = new Vector2(0.5f, 0.5f);	///<スプライトのテクスチャ内位置

	/// <summary>
	/// A value of -1 makes SetTexture(bsTextureSettingScript) start at cell 0 instead of reusing
	/// the stored cell.
	/// </summary>
	[SerializeField, HideInInspector]
	private int textureTU = -1;				///<SetTextureによるブロック指定 -1は無指定

	[HideInInspector, SerializeField]
	private int textureTV = -1;				///<SetTextureによるブロック指定 -1は無指定


	private bsSpriteAutoAnimationScript autoAnimation;	///<自動でスプライト変更アニメーションスクリプト

	/// <summary>
	/// Indexed [row, column], that is [TextureTV, TextureTU]. InitCashSprite sizes it to
	/// TextureCountY by TextureCountX and must run again whenever those counts or the pivot change.
	/// </summary>
	private Sprite[,] cashSprite;			///<Spriteのキャッシュ

	/// <summary>
	///テクスチャのグループ
	/// </summary>
	public string TextureGroup {
		get { return this.textureGroup; }
	}


	/// <summary>
	///指定しているテクスチャ
	/// </summary>
	public Texture2D SrcTexture {
		get {
			return this.srcTexture;
		}
	}

	/// <summary>
	///テクスチャの設定によるスプライトの切り出し情報
	/// </summary>
	public bsTextureSettingScript SettingScript {
		get {
			return this.settingScript;
		}

		// The grid counts and group reset only when an existing setting is replaced by null.
		// Setting null when none was set keeps the current counts. A non-null setting goes through
		// the texture setter, which drops any packing data.
		set {
			//今持っていたものをなしに設定した場合リセット
			if(this.settingScript != null)
			if (value == null) {
				textureCountX = 1;
				textureCountY = 1;
				textureGroup = string.Empty;
			}
			this.settingScript = value;

			if (this.settingScript != null) {
				texture = this.settingScript.texture;
			}

			if (this.settingScript != null) 
				if (!Application.isPlaying) {
					textureGroup = bsWindow.GetObjectPath(this.settingScript.gameObject);
				}
		}
	}

	/// <summary>
	///切り出し設定に使用するID
	/// </summary>
	public string TextureSettingSliceID {
		get {
			return this.textureSettingSliceID;
		}

		set {
			this.textureSettingSliceID = value;
			// Re-applies the slice rectangle at once, so the sprite follows the new ID.
			UpdateSliceSprite();
		}
	}

	/// <summary>
	///切り出しタイプがbsSliceType.FreeSliceか
	/// </summary>
	public bool isFreeSlice {
		get {
			if (SettingScript == null) { return false; }
			if (SettingScript.SliceType == bsSliceType.FreeSlice) {
				return true;
			} 
			return false;
		}
	}
	
	/// <summary>
	/// 切り出し設定。isFreeSLice以外ではnull
	/// </summary>
	public bsSpriteSlice slice{
		get {
			if (!isFreeSlice) { return null; }

			bsSpriteSlice ret;
			// Looks up the slice by ID and falls back to the first slice. The result can still be
			// null if the setting has no slices.
			ret = SettingScript.GetSprite(TextureSettingSliceID);
			if(ret != null)
			{ return ret; }
			
			return SettingScript.GetSprite(0);
		}
	}


	/// <summary>
	/// ボタン動作クラス
	/// </summary>
	public bsButton Button {
		get {
			return this.gameObject.GetComponent<bsButton>();
		}
	}

	///スプライトレンダラー
	public SpriteRenderer sprite {
		get {
			if (spriteRenderer == null) {
				spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			}
			return spriteRenderer;
		}
	}

	///描画するテクスチャ
	public Texture2D texture {
		// Lookup order: spriteTexture (the atlas or an assigned texture), then srcTexture, then
		// the texture of the renderer's current sprite.
		get {

			//Spriteのテクスチャの張替えをする場合
			if (spriteTexture != null) {
				return spriteTexture;
			}
			//すべてnullの場合srcTextureを返す
			if (srcTexture != null) {
				return srcTexture;
			}
			//設定していない場合を考慮
			if (sprite.sprite == null) { return null; }
			//なければspriteから生成されたテクスチャを返す
			return sprite.sprite.texture;
		}
		// Clears the packing data so that UpdateSprite uses textureUV without an atlas offset.
		set {
			if (packingTexture != null) {
				packingTexture = null;
			}
			if (packingTextureData != null) {
				packingTextureData = null;
			}
			//TextureとsrcTextureはちがう
			spriteTexture = srcTexture = value;
		}
	}

	///スプライトに使用するテクスチャ、もしくはパッキングテクスチャ
	public bsPackingTexture PackingTexture {
		get {
			return this.packingTexture;
		}

		// Looks up the atlas entry for the current SrcTexture, so srcTexture must already be set.
		// SetTexture(bsTextureSettingScript) ensures this by assigning SettingScript first. While
		// a SettingScript is present, TextureCountX/Y still report that script's counts rather
		// than the ones copied here.
		set {
			this.packingTexture = value;
			if (this.packingTexture == null) {
				packingTextureData = null;
				return;
			}
			packingTextureData = packingTexture.GetPackingTextureData(SrcTexture);
			textureCountX = packingTextureData.TextureCountX;
			textureCountY = packingTextureData.TextureCountY;

			spriteTexture = PackingTexture.PackingTexture;	
		}
	}

	///テクスチャのブロック数X
	public int TextureCountX {
		get {
			if (SettingScript != null) {
				return SettingScript.TextureCountX;
			}
			return this.textureCountX;
		}
	}

	///テクスチャのブロック数Y
	public int TextureCountY {
		get {
			if (SettingScript != null) {
				return SettingScript.TextureCountY;
			}
			return this.textureCountY;
		}
	}

	///現在のスプライト幅
	public virtual int width{
		get{
			int ret = 0;
			if(isFreeSlice)
			{ret = slice.width;}
			else if(packingTextureData == null)
			{
				if(SrcTexture != null)
				{ret = SrcTexture.width;}
				else
				{ret = texture.width;}
			}
			else
			{ret=packingTextureData.w;}
			// Pixel size times scale, rounded half away from zero, then divided by the cell count.
			// Example: a 256 px texture at scale 1 with 4 columns gives (int)(256 + 0.5) / 4 = 64.
			return  (int)(ret * gameObject.transform.localScale.x+ (gameObject.transform.localScale.x >=0?0.5f:-0.5f)) / (isFreeSlice?1:TextureCountX);
		}
		set {
			if (isFreeSlice) {
				gameObject.transform.localScale = new Vector3((float)value / slice.width, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
			} else {
				// A texture width of zero leaves the scale unchanged instead of dividing by zero.
				// Example: value 64, TextureWidth 256, 4 columns gives scale 64 / 256 * 4 = 1.
				if (TextureWidth == 0) { return; }
				gameObject.transform.localScale = new Vector3((float)value / TextureWidth * TextureCountX, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
			}

		}
	}

	///現在のスプライト高さ
	public virtual int height{
		get{
			int ret=0;
			if(isFreeSlice)
			{ret = slice.height;}
			else if(packingTextureData == null)
			{
				if(SrcTexture != null)
				{ret = SrcTexture.height;}
				else
				{ret = texture.height;}
			}
			else
			{ret=packingTextureData.h;}
			return (int)(ret*gameObject.transform.localScale.y+ (gameObject.transform.localScale.y >=0?0.5f:-0.5f)) / (isFreeSlice?1:TextureCountY);
		}
		set {
			if (isFreeSlice) {
				gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, (float)value / slice.height, gameObject.transform.localScale.z);
			} else {
				if (TextureHeight == 0) { return; }
				gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, (float)value / TextureHeight * TextureCountY, gameObject.transform.localScale.z);
			}

		}
	}

	///元画像（texture)の幅を返す
	public int TextureWidth {
		get {
			// With no texture, falls back to srcTexture and then to the renderer's sprite texture,
			// returning 0 if none exists. In a packed atlas, the entry's width is used instead of
			// the whole atlas width.
			if (texture == null) {
				if (SrcTexture != null) {
					return SrcTexture.width;
				}
				if (sprite == null || sprite.sprite == null || sprite.sprite.texture == null) { return 0; }
				return sprite.sprite.texture.width;
			} else {
				if (packingTextureData == null) {
					return texture.width;
				}
				return packingTextureData.w;
			}
		}
	}

	///元画像（texture)の高さを返す
	public int TextureHeight {
		get {
			if (texture == null) {
				if (SrcTexture != null) {
					return SrcTexture.height;
				}
				if (sprite == null || sprite.sprite == null || sprite.sprite.texture == null) { return 0; }
				return sprite.sprite.texture.width;
			} else {
				if (packingTextureData == null) {
					return texture.height;
				}
				return packingTextureData.h;
			}
		}
	}

	/// <summary>
	///描画先テクスチャの幅を返す
	/// </summary>
	public int DrawTextureWidth{
		get{
			// Integer division, so a remainder is dropped. Example: 250 / 4 = 62.
			return TextureWidth/TextureCountX;
		}
	}

	/// <summary>
	///描画先テクスチャの高さを返す
	/// </summary>
	public int DrawTextureHeight{
		get{
			return TextureHeight/TextureCountY;
		}
	}

	/// <summary>
	///描画先テクスチャ中心位置　左上0,0　1,1で右下
	/// </summary>
	public Vector2 TexturePivot {
		get {
			return this.texturePivot;
		}
		set {
			// Callers give the pivot with a top-left origin, and it is stored flipped for
			// Sprite.Create. Example: (0.5, 0.2) is stored and returned as (0.5, 0.8). The cache
			// is reset because cached sprites carry the old pivot.
			this.texturePivot = new Vector2(value.x , 1f -value.y);
			InitCashSprite();
			UpdateSprite();
		}
	}

	/// <summary>
	///現在のSpriteのテクスチャ座標
	/// </summary>
	public Rect TextureUV {
		get {

			return this.textureUV;
		}

	}

	///X方向のスプライトの位置　
	public int TextureTU {
		get {
			return this.textureTU;
		}

		set {
			// Clamped to 0..TextureCountX-1 here. SetUV clamps again, so a TextureTV of -1 becomes
			// 0.
			this.textureTU = value;
			if (this.textureTU < 0) {
				this.textureTU = 0;
			} else if (this.textureTU > TextureCountX - 1) {
				this.textureTU = TextureCountX - 1;
			}
			SetUV(TextureTU, TextureTV);
		}
	}

	///Y方向のスプライトの位置　
	public int TextureTV {
		get {
			return this.textureTV;
		}

		set {
			this.textureTV = value;
			if (this.textureTV < 0) {
				this.textureTV = 0;
			} else if (this.textureTV > TextureCountY - 1) {
				this.textureTV = TextureCountY - 1;
			}

			SetUV(TextureTU, TextureTV);
		}
	}


	///現在のスプライトの明度
	public Color color {
		get { return this.sprite.color; }
		set { this.sprite.color = value; }
	}

	/// <summary>
	///現在使用しているシェーダのタイプ
	/// </summary>
	public bsShaderType ShaderType {
		get {
			return this.shaderType;
		}

		set {
			this.shaderType = value;
			string path = string.Empty;
			switch (ShaderType) {
			case bsShaderType.Normal:
				path = "bsSpriteMaterial";
				break;
			case bsShaderType.Mask:
				path = "bsSpriteMaterialMask";
				break;
			case bsShaderType.MaskIn:
				path = "bsSpriteMaterialMaskIn";
				break;
			case bsShaderType.MaskOut:
				path = "bsSpriteMaterialMaskOut";
				break;
			}
			// Materials are kept in a static array shared by every instance and indexed by enum
			// value. Each one is loaded from Resources on first use.
			if (shaderMaterial[(int)ShaderType] == null) {
				shaderMaterial[(int)ShaderType] = (Material)Resources.Load("BaseScript/Material/" + path);
			}

			sprite.material = shaderMaterial[(int)ShaderType];
		}
	}

	//自動スプライト設定スクリプト
	public bsSpriteAutoAnimationScript AutoAnimation {
		get {
			if (autoAnimation == null) {
				autoAnimation = gameObject.GetComponent<bsSpriteAutoAnimationScript>();
			}
			return autoAnimation;
		}
	}

	static private Material[] shaderMaterial = new Material[4];

	// 負荷低減のためスプライトのキャッシュ化
	private void InitCashSprite()
	{
		cashSprite = new Sprite[TextureCountY,TextureCountX];
	}

	/// <summary>
	/// SetUVにより変更されたテクスチャ領域に従い再度スプライトを生成する
	/// </summary>
	public void UpdateSprite(){
		// In the packed branch, the atlas entry's x,y offset is added to textureUV for both free
		// and grid rectangles.
		if (packingTextureData != null) {
			//パッキングテクスチャが使われているが、切り出しが通常の場合（都合上パッキングテクスチャじゃない）
			//もしくは切り出しがFreeUVの場合は直接に座標を指定するとパッキングテクスチャの座標はずれるのでx,yを足す
			if (isFreeUV) {
				Rect r = new Rect (TextureUV.x + packingTextureData.x, TextureUV.y + packingTextureData.y, TextureUV.width, TextureUV.height);

				sprite.sprite = Sprite.Create (texture, r, TexturePivot);
			} else {
				//キャッシュ化
				if (cashSprite [TextureTV, TextureTU] != null) {
					sprite.sprite = cashSprite [TextureTV, TextureTU];
				} else {
					Rect r = new Rect (TextureUV.x + packingTextureData.x, TextureUV.y + packingTextureData.y, TextureUV.width, TextureUV.height);
					
					sprite.sprite = Sprite.Create (texture, r, TexturePivot);
					cashSprite [TextureTV, TextureTU] = sprite.sprite;
				}
			}
		} else {
			//通常の場合は通常の形で座標指定
			if (!isFreeUV && Application.isPlaying) {
				//キャッシュ化
				if (cashSprite [TextureTV, TextureTU] != null) {
					sprite.sprite = cashSprite [TextureTV, TextureTU];
				} else {
					sprite.sprite = Sprite.Create (texture, TextureUV, TexturePivot);
					cashSprite [TextureTV, TextureTU] = sprite.sprite;
				}
			} else {
				sprite.sprite = Sprite.Create (texture, TextureUV, TexturePivot);
			}
		}
	}


	/// <summary>
	/// 表示するスプライトのUV座標を変更する。１ブロックを基準にeditor上で使う
	/// 描画するSpriteは元となるTextureの TextureWidth * width / TextureCountX, TextureHeight * height / TextureCountYとなる
	/// </summary>
	/// <param name="tu">x方向X ブロック数で基準左上0</param>
	/// <param name="tv">Y方向 ブロック数で基準左上0</param>
	public void SetUV(int tu, int tv){
		textureTU = tu;
		textureTV = tv;
		if (this.textureTU < 0) {
			this.textureTU = 0;
		} else if (this.textureTU > TextureCountX - 1) {
			this.textureTU = TextureCountX - 1;
		}
		if (this.textureTV < 0) {
			this.textureTV = 0;
		} else if (this.textureTV > TextureCountY - 1) {
			this.textureTV = TextureCountY - 1;
		}
		// Example: a 256×128 texture with 4×2 cells at tu=1, tv=0 gives x=64, y=128-64-0=64, w=64,
		// h=64. Row 0 is the upper half, because the rectangle is measured from the bottom.
		textureUV = new Rect(
			(int)((float)TextureWidth/TextureCountX * textureTU),
			(int)(TextureHeight - (float)TextureHeight/TextureCountY - (float)TextureHeight/TextureCountY * textureTV),
			(int)((float)TextureWidth/TextureCountX),
			(int)((float)TextureHeight/TextureCountY)
			);
		isFreeUV = false;
		UpdateSprite();
	}

	/// <summary>
	/// 表示するスプライトのUV座標を変更する。TextureCountYX分を前提に横向きに数える形のため
	/// TextureCountX、TextureCountYは使われない
	/// </summary>
	/// <param name="uv">x,y方向ブロック数で基準左上0</param>
	public void SetUV(int uv){
		// Example: with 4 columns, uv 6 becomes tu 6 % 4 = 2 and tv 6 / 4 = 1.
		SetUV(uv % TextureCountX, uv / TextureCountX);
	}

	/// <summary>
	/// 表示するスプライトのUV座標を変更する。任意の位置指定。下まで表示したいときはスプライトのサイズを１にして
	/// スケール変更をすると良い
	/// </summary>
	/// <param name="x">作成スプライト左上位置</param>
	/// <param name="y">作成スプライト左上位置</param>
	/// <param name="w">作成スプライト幅</param>
	/// <param name="h">作成スプライト高さ</param>
	/// <param name="flag">falseでtextureサイズを基準左上で描画、trueでテクスチャ1ブロックサイズを基準に左上に描画</param>
	public void SetUV(int x,int y,int w, int h, bool flag=false){
		if (!flag) {
			// Flips y from the top edge. Example: height 128, y=10, h=20 gives 128 - 10 - 20 = 98.
			textureUV = new Rect(x, TextureHeight - y - h, w, h);
		} else {
			//tuv分、TextureCountX * textureTU, TextureCountX * textureTVの位置
			textureUV = new Rect((int)((float)TextureWidth / TextureCountX * textureTU + x),
			                    (int)(TextureHeight - (float)TextureHeight / TextureCountY * TextureTV -h-y) ,w, h);
		}
		isFreeUV = true;
		UpdateSprite();
	}

	/// <summary>
	/// テクスチャを設定してSprite表示を行う
	/// </summary>
	/// <param name="tex">表示するテクスチャ</param>
	public void SetTexture(bsTexture tex)
	{
		// Clearing the setting first means the counts assigned below are not overridden by the
		// setting script's counts.
		SettingScript = null;
		texture = tex.texture;
		textureCountX = tex.TextureCountX;
		textureCountY = tex.TextureCountY;
		InitCashSprite();
		SetUV(0,0);
	}

	/// <summary>
	/// テクスチャを設定してSprite表示を行う
	/// </summary>
	/// <param name="tex">表示するテクスチャ</param>
	public void SetTexture(Texture2D tex)
	{
		// The grid counts reset to 1×1 only if a setting script was set before. Otherwise the
		// previous counts stay.
		texture=tex;
		SettingScript = null;
		InitCashSprite();
		SetUV(0,0);
	}

	/// <summary>
	/// テクスチャをパッキングテクスチャを使って設定してSprite表示を行う。
	/// </summary>
	/// <param name="tex">Tex.</param>
	public void SetTexture(bsPackingTexture tex)
	{
		// PackingTexture looks up its entry by the current SrcTexture, not by anything taken from
		// tex.
		SettingScript = null;
		PackingTexture = tex;
		InitCashSprite();
		SetUV(0,0);
	}

	/// <summary>
	/// テクスチャの設定情報に基づいてSprite表示を行う
	/// </summary>
	/// <param name="setting">Setting.</param>
	public void SetTexture(bsTextureSettingScript setting)
	{
		if(setting == null){return;}

		// SettingScript is assigned first so that srcTexture holds the setting's texture before
		// the atlas lookup. A null atlas for the group clears the packing data.
		SettingScript = setting;

		PackingTexture = bsGame.GetPackingTexture(setting.GroupName);

		InitCashSprite();
		if (TextureTU == -1 || TextureTV == -1) {
			SetUV (0);
		} else {
			SetUV(TextureTU,TextureTV);
		}
	}


	/// <summary>
	/// スプライトのサイズ設定
	/// </summary>
	/// <param name="w">幅</param>
	/// <param name="h">高さ</param>
	public void SetSize(int w, int h){
		width = w;
		height = h;
	}

	/// <summary>
	/// スプライトのサイズ設定
	/// </summary>
	/// <param name="size">Vector2で障害かるよう</param>
	public void SetSize(Vector2 size){
		width = (int)size.x;
		height =(int) size.y;
	}

	/// <summary>
	///  スプライトの回転設定
	/// </summary>
	/// <param name="r">Z方向角度</param>
	public void SetSpin(float r){
		// Resets the rotation and then applies it, so the angle is absolute. The three-axis
		// overload adds to the current rotation.
		gameObject.transform.localRotation= Quaternion.identity;
		gameObject.transform.Rotate(0,0,r%360);
	}

	///<summary>
	/// スプライトの回転設定
	/// </summary>
	/// <param name="x">X方向角度</param>
	/// <param name="y">Y方向角度</param>
	/// <param name="z">Z方向角度</param>
	public void SetSpin(float x,float y,float z){
		gameObject.transform.Rotate(x,y,z);
	}

	/// <summary>
	/// スプライトのサイズを設定する
	/// </summary>
	/// <param name="size">スプライトサイズ</param>
	public void SetSize(float size){
		// Sets the raw scale, not a pixel size.
		gameObject.transform.localScale = new Vector3(size,size,1.0f);
	}

	/// <summary>
	/// ゲームオブジェクト変更時の処理
	/// </summary>
	protected override void OnChangeGameObject() {
		base.OnChangeGameObject();
	}

	/// <summary>
	/// ブロック指定の切り出し仕様のスプライトのUV座標設定更新
	/// </summary>
	public void UpdateSliceSprite() {
		// In FreeSlice mode, applies the named slice's rectangle. If the name is not found, it
		// falls back to the first slice and stores that slice's name. With no slices at all, it
		// shows grid cell 0.
		if (SettingScript == null) { return; }
		//切り出しがフリースライスの場合切り出しに指定された座標のスプライトに切り替える
		if (isFreeSlice) {
			bsSpriteSlice sl;
			sl = SettingScript.GetSprite(TextureSettingSliceID);
			if (sl == null) {
				sl = SettingScript.GetSprite(0);
				if (sl == null) {
					SetUV(0);
					return;
				}
				TextureSettingSliceID = sl.SpriteName;
			}
			SetUV((int)sl.SpriteRect.x, (int)sl.SpriteRect.y, (int)sl.SpriteRect.width, (int)sl.SpriteRect.height);
		}
	}

	///スクリプト生成時に呼ばれスプライト情報を初期化する
	private void InitSprite() {
		// Restores the setting object from its stored path when the direct reference is missing. A
		// failed lookup is only logged.
		if (SettingScript == null && TextureGroup.Length>0) {
			Transform t = bsWindow.root.transform.Find(TextureGroup);
			if (t != null) {
				SettingScript = t.GetComponent<bsTextureSettingScript>();
			}
			if (t == null || settingScript == null) {
				bsDebug.LogError(TextureGroup + " にbsTextureSettingScriptがありません");
			}
		}

		//プレイ時でtextureSettingがnullでなければ
		if (Application.isPlaying)
		if (SettingScript != null) {
			SetTexture(SettingScript);
		} 

		//テクスチャが登録されていない
		if (texture == null) {
			//textureかsrcTextureがあると（uUVはあとだが）
			if (srcTexture != null) {
				texture = srcTexture;
				SetUV(TextureTU, TextureTV);
			}
		}

		// Applies any slice rectangle first, then rebuilds the sprite from the resulting
		// textureUV.
		UpdateSliceSprite();
		UpdateSprite();
	}

	/// <summary>
	/// スクリプト初期化
	/// </summary>
	protected override void Awake()
	{
		// A missing renderer is added and given bsGame.BoxTexture in grey with the Normal
		// material.
		base.Awake();

		//スプライトが無ければ
		if (sprite == null)
		{
			gameObject.AddComponent<SpriteRenderer>();
			SetTexture(bsGame.BoxTexture);
			sprite.color = new Color(0.5f,0.5f,0.5f,1.0f);
			ShaderType = bsShaderType.Normal;
		}
		sprite.hideFlags = HideFlags.HideInInspector;
		// The cache is sized before InitSprite because InitSprite's UpdateSprite may index it.
		InitCashSprite();
		InitSprite();
	}

	/// <summary>
	/// ゲーム開始
	/// </summary>
	protected override void Start()
	{
		base.Start();
	}

	override protected void Update()
	{
		base.Update();
	}

}

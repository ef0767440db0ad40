/*
 * Wraps a Unity TextMesh as a component that exposes text, color, size, sort order and material
 * choice. It can also drive a drop shadow, which is a child object named "_ShadowFontSprite" that
 * carries its own copy of this component. Most setters write to this object's TextMesh and then
 * forward the same change to the shadow, which is looked up by name on every access. CreateShadow
 * builds that child. It then calls UpdateShadow, which copies size, material, anchor, font, style
 * and text across and hides the child in the hierarchy.
 */
using UnityEngine;

/// <summary>
/// BS＿FontSprite_オリジナル版.
/// </summary>
public class bsFontSpriteScript : bsGameObjectScript {
	// 描画シェーダー.
	public enum ShaderName {
		Normal,
		Mask,
		MaskIn,
		MaskOut,
	}

	//
	// ########################## 変数 ##########################
	//

	// テキスト作成に必要なデータ.
	private TextMesh textMeshData = null;

	// 影フラグ.
	[SerializeField] private bool shadowFlag = false;

	// 描画シェーダー.
	private ShaderName shaderType = ShaderName.Normal;

	// フォント描画時のサイズ.
	[SerializeField] private int fontSize = 32;
	
	//
	// ########################## プロパティ ##########################
	//

	// ソートオーダー.
	public override int SortingOrder {
		get { return base.SortingOrder; }
		set {
			base.SortingOrder = value;
			// 影フォントスプライト.
			if (ShadowFontSpriteScript != null) {
				// The shadow is kept one sort order below the text so that it draws behind it.
				ShadowFontSpriteScript.SortingOrder = value - 1;
			}
		}
	}

	/// <summary>
	/// テキスト作成に必要なデータ.
	/// </summary>
	public TextMesh TextMeshData {
		get {
			if (this.textMeshData == null) {
				// The component is fetched once and then cached, so later reads avoid
				// GetComponent.
				this.textMeshData = gameObject.GetComponent<TextMesh>();
			}
			return this.textMeshData;
		}
	}

	/// <summary>
	/// テキスト内容.
	/// </summary>
	public string text {
		get {
			return this.TextMeshData.text;
		}
		set {
			// The main text and the shadow text come from two different bsText.GetString calls, so
			// the shadow's string is produced by the overload with extra arguments rather than
			// copied.
			this.TextMeshData.text = bsText.GetString(value);
			// 影フォントスプライト.
			if (ShadowFontSpriteScript != null) {
				ShadowFontSpriteScript.text = bsText.GetString(value, value.Length, true, false);
			}
		}

	}

	/// <summary>
	/// カラー.
	/// </summary>
	public Color color {
		get{
			return this.TextMeshData.color;
		}
		set{
			// 影フォントスプライト.
			if (ShadowFontSpriteScript != null) {
				// Only alpha is copied to the shadow, which keeps its own RGB (black from
				// CreateShadow), so fading the text fades its shadow with it.
				ShadowFontSpriteScript.color = new Color(ShadowFontSpriteScript.color.r, ShadowFontSpriteScript.color.g, ShadowFontSpriteScript.color.b, value.a);
			}
			TextMeshData.color = value;
		}
	}
	
	// フォント描画時のサイズ.
	public int FontSize {
		get {
			return this.fontSize;
		}
		set {
			this.fontSize = value;
			// Sizes below 1 are clamped to 1, so zero or negative input still yields visible text.
			if (this.fontSize < 1) {
				this.fontSize = 1;
			}
			// サイズ拡大率.
			float sizeRate = (0.1f * this.fontSize) / 32f;
			// 文字列全体サイズ変更.
			TextMeshData.characterSize = sizeRate;
			// フォントサイズ.
			int fsiz = (int)((48f * this.fontSize) / 32f);
			if (fsiz > 64) { fsiz = 64; }
			TextMeshData.fontSize = fsiz;
			// 影フォントスプライト.
			if (ShadowFontSpriteScript != null) {
				// The shadow receives the raw value and applies the same clamping and scaling in
				// its own setter.
				ShadowFontSpriteScript.FontSize = value;
			}
		}
	}

	/// <summary>
	/// 影フォントスプライト.
	/// </summary>
	public bsFontSpriteScript ShadowFontSpriteScript {
		get {
			// The shadow is found by child name on every access rather than cached, so renaming
			// the child breaks the link.
			GameObject obj = Find("_ShadowFontSprite");
			if (obj == null) { return null; }
			return obj.GetComponent<bsFontSpriteScript>();
		}
	}

	/// <summary>
	/// 影フラグ.
	/// </summary>
	public bool isShadow {
		get {
			return this.shadowFlag;
		}
	}
	
	//
	// ########################## 関数 ##########################
	//

	/// <summary>
	/// 描画シェーダー.
	/// </summary>
	public ShaderName ShaderType {
		get{
			return this.shaderType;
		}
		set{
			this.shaderType = value;
			// Each enum value maps to a material asset under Resources/BaseScript/Material.
			// Assigning Renderer.material gives this renderer its own material instance.
			string name = string.Empty;
			switch (this.ShaderType)
			{
			case ShaderName.Normal:
				name = "bsFontMaterial";
				break;
			case ShaderName.Mask:
				name = "bsFontMaterialMask";
				break;
			case ShaderName.MaskIn:
				name = "bsFontMaterialMaskIn";
				break;
			case ShaderName.MaskOut:
				name = "bsFontMaterialMaskOut";
				break;
			}
			GetComponent<Renderer>().material = (Material)Resources.Load("BaseScript/Material/" + name);
		}
	}

	// 文字列フォント設定.
	public void SetFont(Font font) {
		TextMeshData.font = font;
	}

	// 文字影削除.
	public void DeleteShadow() {
		// With no shadow child there is nothing to remove.
		if (ShadowFontSpriteScript == null) { return; }
		// Destroy is not allowed outside play mode, so edit-mode calls use DestroyImmediate
		// instead.
		if (!Application.isPlaying) {
			DestroyImmediate(ShadowFontSpriteScript.gameObject);
		} else {
			Destroy(ShadowFontSpriteScript.gameObject);
		}
	}

	// 文字影作成.
	public void CreateShadow(Vector2 pos) {
		// The shadow is built as a child of this object, offset by pos pixels, drawn one order
		// below and coloured opaque black. It must get its name before UpdateShadow runs, because
		// ShadowFontSpriteScript finds it only by that name.
		bsFontSprite fontSp = new bsFontSprite();
		fontSp.CreateFontSprite(gameObject);
		fontSp.SortingOrder = SortingOrder - 1;
		fontSp.position += (Vector3)pos;
		fontSp.color = new Color(0,0,0,1);
		fontSp.FontSpriteScript.shadowFlag = true;
		fontSp.gameObject.name = "_ShadowFontSprite";

		// オブジェクト更新.
		UpdateShadow();
	}

	// 文字影更新.
	private void UpdateShadow() {
		if (ShadowFontSpriteScript != null) {
			// フォントサイズ
			if (ShadowFontSpriteScript.FontSize != FontSize) {
				ShadowFontSpriteScript.FontSize = FontSize;
			}
			// 描画シェーダー.
			if (ShadowFontSpriteScript.ShaderType != ShaderType) {
				ShadowFontSpriteScript.ShaderType = ShaderType;
			}
			// 文字内容.
			if (ShadowFontSpriteScript.text != text) {
				// Assigning text to itself re-runs this object's text setter, which is what pushes
				// the string to the shadow.
				text = text;
			}
			// 文字列位置.
			if (ShadowFontSpriteScript.TextMeshData.anchor != TextMeshData.anchor) {
				ShadowFontSpriteScript.TextMeshData.anchor = TextMeshData.anchor;
			}
			// 文字列のフォント設定.
			if (ShadowFontSpriteScript.TextMeshData.font != TextMeshData.font) {
				ShadowFontSpriteScript.TextMeshData.font = TextMeshData.font;
			}
			// フォントスタイル.
			if (ShadowFontSpriteScript.TextMeshData.fontStyle != TextMeshData.fontStyle) {
				ShadowFontSpriteScript.TextMeshData.fontStyle = TextMeshData.fontStyle;
			}
			// オブジェクトの非表示.
			if (ShadowFontSpriteScript.transform.hideFlags != HideFlags.HideInHierarchy) {
				ShadowFontSpriteScript.transform.hideFlags = HideFlags.HideInHierarchy;
			}
			// 描画設定.
			MeshRenderer myRend = ShadowFontSpriteScript.gameObject.GetComponent<MeshRenderer>();
			// The shadow shares this object's sharedMaterial, so both draw with the same material
			// asset.
			if (myRend.sharedMaterial != gameObject.GetComponent<MeshRenderer>().sharedMaterial) {
				myRend.sharedMaterial = gameObject.GetComponent<MeshRenderer>().sharedMaterial;
			}
		}
	}

	// ゲームオブジェクトを変更した時.
	protected override void OnChangeGameObject() {
		base.OnChangeGameObject();
	}

	//
	// ########################## ゲーム内の処理 ##########################
	//

	// この関数は，インスタンスの初期化時にインスペクターがオフ／オンされると，アクティブで有効になっている各スクリプト上で一度だけインスペクターから呼び出される。
	protected override void Awake() {
		base.Awake();
	}
	
	// この関数は，スクリプトのインスタンスがアクティブ化された後，フレーム更新が行われる前，一度だけ呼び出される。
	// （スクリプトのライフサイクルの中で，このコールバック関数が呼び出されるのは1回限り）
	protected override void Start() {
		base.Start();
	}
	
	// この関数は，スクリプトのインスタンスが毎フレーム呼び出される。フレーム更新時の呼び出しはここが対応する。
	// この更新がコルーチンに従って起こるようにするために，インスタンスがenabledであるとみなされる。
	protected override void Update() {
		base.Update();
	}
}

/*
 * Draws a horizontal gauge from two child bsSprites: a background filling width by height, and a
 * bar inset by LineWidth on every side. The bar's texture is cut by UV to the fraction GaugeValue
 * divided by GaugeValueMax. Every setter ends in UpdateSprite, so the drawing always follows the
 * latest values. Awake creates the two children only when "_GaugeSprite" is absent, so saved
 * objects reuse theirs.
 */
using UnityEngine;

[ExecuteInEditMode]
public class bsGaugeSpriteScript : bsGameObjectScript {

	// 幅.
	[SerializeField] private int gaugeWidth = 0;
	// 高さ.
	[SerializeField] private int gaugeHight = 0;
	// ゲージ.
	private bsSprite gaugeSprite = null;
	// 背景.
	private bsSprite backSprite = null;
	// ゲージMAX.
	[SerializeField] private int gaugeValueMax = 1;
	// ゲージの値.
	[SerializeField] private int gaugeValue = 1;
	// ラインの太さ.
	[SerializeField] private int lineWidth = 2;
	
	//
	// ########################## プロパティ ##########################
	//
	
	// ソートオーダー.
	override public int SortingOrder {
		// The order is read from the bar; the background is kept one order lower so the bar draws
		// on top.
		get { return GaugeSprite.SortingOrder; }
		set {
			GaugeSprite.SortingOrder = value;
			BackSprite.SortingOrder = value - 1;
		}
	}
	// ゲージMAX.
	public int GaugeValueMax {
		get { return this.gaugeValueMax; }
		set { this.gaugeValueMax = value;
			// The maximum is kept at 1 or above, so the division in UpdateSprite never divides by
			// zero.
			if (gaugeValueMax < 1) {
				gaugeValueMax = 1;
			}
			UpdateSprite();
		}
	}
	// ゲージの値.
	public int GaugeValue {
		get { return this.gaugeValue; }
		set { this.gaugeValue = value;
			// The value is clamped to 0 through GaugeValueMax; lowering the maximum later does not
			// re-clamp it.
			if (gaugeValue < 0) {
				gaugeValue = 0;
			} else if (gaugeValue > GaugeValueMax) {
				gaugeValue = GaugeValueMax;
			}
			UpdateSprite();
		}
	}
	// 幅.
	public int width {
		get {
			return this.gaugeWidth;
		}
		set {
			this.gaugeWidth = value;
			UpdateSprite();
		}
	}
	// 高さ.
	public int height {
		get {
			return this.gaugeHight;
		}
		set {
			this.gaugeHight = value;
			UpdateSprite();
		}
	}
	// ラインの太さ.
	public int LineWidth {
		get {
			return this.lineWidth;
		}
		set {
			this.lineWidth = value;
			// Negative line widths become 0, so the bar is never larger than the background.
			if (this.lineWidth < 0) {
				this.lineWidth = 0;
			}
			UpdateSprite();
		}
	}
	// ゲージ用スプライト.
	public bsSprite GaugeSprite{
		get {
			if (gaugeSprite == null) {
				gaugeSprite = new bsSprite();
				// Both children are found by name on first use and then cached.
				gaugeSprite.gameObject = this.gameObject.transform.Find("_GaugeSprite").gameObject;
			}
			return gaugeSprite;
		}
	}
	// 背景用スプライト.
	public bsSprite BackSprite{
		get {
			if (backSprite == null) {
				backSprite = new bsSprite();
				backSprite.gameObject = this.gameObject.transform.Find("_BackSprite").gameObject;
			}
			return backSprite;
		}
	}
	// ゲージのカラー.
	public Color color {
		get {
			return this.GaugeSprite.color;
		}
		set {
			this.GaugeSprite.color = value;
		}
	}
	// 背景のカラー.
	public Color BackColor {
		get {
			return this.BackSprite.color;
		}
		set {
			this.BackSprite.color = value;
		}
	}
	//
	// ########################## 関数 ##########################
	//

	// テクスチャの変更.
	public void SetBackTexture(Texture2D texture) {
		// In edit mode the texture is written straight into the sprite's script; in play mode it
		// goes through SetTexture.
		if(!Application.isPlaying) {
			this.BackSprite.SpriteScript.texture = texture;
		} else {
			this.BackSprite.SetTexture (texture);
		}
		UpdateSprite();
	}

	// テクスチャの変更.
	public void SetBackTexture(bsTextureSettingScript texture) {
		if(!Application.isPlaying) {
			this.BackSprite.SpriteScript.SettingScript = texture;
		} else {
			this.BackSprite.SetTexture(texture);
		}
		UpdateSprite();
	}
	
	// テクスチャの変更.
	public void SetTexture(Texture2D texture) {
		if(!Application.isPlaying) {
			this.GaugeSprite.SpriteScript.texture = texture;
		} else {
			this.GaugeSprite.SetTexture(texture);
		}
		UpdateSprite();
	}
	
	// テクスチャの変更.
	public void SetTexture(bsTextureSettingScript texture) {
		if(!Application.isPlaying) {
			this.GaugeSprite.SpriteScript.SettingScript = texture;
		} else {
			this.GaugeSprite.SetTexture(texture);
		}
		UpdateSprite();
	}

	// 表示を更新.
	private void UpdateSprite() {
		// 背景.
		BackSprite.TexturePivot = new Vector2(0, 0);
		// The background sits at the gauge origin with a (0, 0) pivot and fills the whole width
		// and height.
		BackSprite.x = 0;
		BackSprite.y = 0;
		BackSprite.width = width;
		BackSprite.height = height;

		// ゲージ.
		GaugeSprite.TexturePivot = new Vector2(0, 0);
		// With width 200, height 20 and LineWidth 2, the bar sits at (2, 2) and is 196 by 16.
		GaugeSprite.x = LineWidth;
		GaugeSprite.y = LineWidth;
		GaugeSprite.width = width - LineWidth * 2;
		GaugeSprite.height = height - LineWidth * 2;

		// 割合.
		float rw = (float)GaugeValue / (float)GaugeValueMax;
		if (rw > 1) {
			rw = 1;
		}
		GaugeSprite.SetUV(0, 0, (int)((float)GaugeSprite.DrawTextureWidth * rw), GaugeSprite.DrawTextureHeight, true);
	}
	
	// この関数は，インスタンスの初期化時にインスペクターがオフ／オンされると，アクティブで有効になっている各スクリプト上で一度だけインスペクターから呼び出される。
	override protected void Awake() {
		base.Awake();
		// 初回表示.
		Transform aObj = this.gameObject.transform.Find("_GaugeSprite");
		// First build only. The bar is created before the background, and both exist before the
		// setters below call UpdateSprite.
		if (aObj == null) {

			// ゲージ.
			bsSprite sprite = new bsSprite();
			sprite.CreateSprite(this.gameObject, bsGame.BoxTexture);
			sprite.gameObject.name = "_GaugeSprite";
			sprite.color = new Color(0f, 0.5f, 0f, 1f);

			// 背景.
			sprite = new bsSprite();
			sprite.CreateSprite(this.gameObject, bsGame.BoxTexture);
			sprite.gameObject.name = "_BackSprite";

			// ステータス.
			GaugeValueMax = 100;
			GaugeValue = 100;
			width = 200;
			height = 20;

			// 非表示フラグを立てる.
			this.BackSprite.gameObject.transform.hideFlags = HideFlags.HideInHierarchy;
			this.GaugeSprite.gameObject.transform.hideFlags = HideFlags.HideInHierarchy;
		}
		UpdateSprite();
	}
}

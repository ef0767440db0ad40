/*
 * Wrapper object for a gauge, forwarding width, height, line width, colours and values to its
 * bsGaugeSpriteScript, which does the drawing. CreateGaugeSprite builds the object, parents it and
 * sets the starting sort order.
 */
using UnityEngine;

public class bsGaugeSprite : bsGameObject {

	/// <summary>
	/// Cached script component, fetched on first use and cleared by Delete.
	/// </summary>
	[SerializeField] private bsGaugeSpriteScript gaugeSpriteScript = null;
	
	//
	// ########################## プロパティ ##########################
	//
	
	// ゲームオブジェクト.
	override public GameObject gameObject {
		get { return base.gameObject; }
		set { 
			// Only the base setter runs, so a cached gaugeSpriteScript is not reset here; only
			// Delete clears it.
			base.gameObject = value;
		}
	}
	// ゲームオブジェクトのスクリプトクラス.
	public bsGaugeSpriteScript GaugeSpriteScript {
		get {
			if (this.gaugeSpriteScript == null) {
				this.gaugeSpriteScript = gameObject.GetComponent<bsGaugeSpriteScript>();
			}
			return this.gaugeSpriteScript;
		}
	}
	// 幅.
	public int width {
		get {
			return this.GaugeSpriteScript.width;
		}
		set {
			this.GaugeSpriteScript.width = value;
		}
	}
	// 高さ.
	public int height {
		get {
			return this.GaugeSpriteScript.height;
		}
		set {
			this.GaugeSpriteScript.height = value;
		}
	}
	// ラインの太さ.
	public int LineWidth {
		get {
			return this.GaugeSpriteScript.LineWidth;
		}
		set {
			GaugeSpriteScript.LineWidth = value;
		}
	}
	// ゲージ用スプライト.
	public bsSprite GaugeSprite {
		get {
			return this.GaugeSpriteScript.GaugeSprite;
		}
	}
	// 背景用スプライト.
	public bsSprite BackSprite {
		get {
			return this.GaugeSpriteScript.BackSprite;
		}
	}
	// ゲージのカラー.
	public Color color {
		get {
			return this.GaugeSpriteScript.color;
		}
		set {
			this.GaugeSpriteScript.color = value;
		}
	}
	// 背景のカラー.
	public Color BackColor {
		get {
			return this.GaugeSpriteScript.BackColor;
		}
		set {
			this.GaugeSpriteScript.BackColor = value;
		}
	}
	// ゲージMAX.
	public int GaugeValueMax {
		get {
			return this.GaugeSpriteScript.GaugeValueMax;
		}
		set {
			this.GaugeSpriteScript.GaugeValueMax = value;
		}
	}
	// ゲージの値.
	public int GaugeValue {
		get {
			return this.GaugeSpriteScript.GaugeValue;
		}
		set {
			this.GaugeSpriteScript.GaugeValue = value;
		}
	}
	//
	// ########################## 関数 ##########################
	//

	public override void Delete ()
	{
		base.Delete ();
		this.gaugeSpriteScript = null;
	}

	// スプライト作成.
	public void CreateGaugeSprite(GameObject obj) {
		// The gauge script is added before assigning gameObject. Because it derives from
		// bsGameObjectScript, the base setter finds it and adds no second script.
		GameObject gobj = new GameObject("bsGaugeSprite");
		gobj.AddComponent<bsGaugeSpriteScript>();
		gameObject = gobj;
		parent = obj;
		isLocalPosition = true;
		position = new Vector3(0,0,0);
		// Order 1 puts the gauge at 1 and its background at 0 through the script's SortingOrder.
		SortingOrder = 1;
	}
}

/*
 * Draws a rectangular window from five sprites: a center fill and four border lines, each a child
 * object found by name under this object. Awake creates the children from bsGame.BoxTexture when
 * "_WindowSprite" is missing, and the sprite properties find and cache them lazily on first use.
 * Setting width, height or LineWidth clamps the value and calls UpdateSprite, which lays out the
 * children so the border surrounds the fill. Color applies to the center only, LineColor to the
 * four lines, and SortingOrder to all five. The script also runs in edit mode, so the children are
 * built in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class bsWindowSpriteScript : bsGameObjectScript {
	[SerializeField]
	private int windowWidth;
	[SerializeField]
	private int windowHeight;

	private bsSprite centerSprite;

	private bsSprite topSprite;

	private bsSprite rightSprite;

	private bsSprite leftSprite;

	private bsSprite buttomSprite;

	/// <summary>
	/// Border thickness, in the same units as width and height.
	/// </summary>
	private int lineWidth = 2;

	public override int SortingOrder {
		get {
			// Reading returns the center sprite's order, which stands for all five because the
			// setter gives each the same value.
			return CenterSprite.SortingOrder;
		}
		set {
			CenterSprite.SortingOrder = value;
			TopSprite.SortingOrder = value;
			RightSprite.SortingOrder = value;
			ButtomSprite.SortingOrder = value;
			LeftSprite.SortingOrder = value;
		}
	}

	public int width {
		get { return windowWidth; }
		set { 
			windowWidth = value;
			// The value is clamped to at least 1 before the layout is redone.
			if (windowWidth < 1) {
				windowWidth = 1;
			}
			UpdateSprite();
		}
	}

	public int height {
		get { return windowHeight; }
		set { 
			windowHeight = value;
			if (windowHeight < 1) {
				windowHeight = 1;
			}
			UpdateSprite();
		}
	}

	public int LineWidth {
		get { return lineWidth; }
		set { 
			lineWidth = value;
			if (lineWidth < 0) {
				lineWidth = 0;
			}
			UpdateSprite();
		}
	}

	public bsSprite CenterSprite {
		get {
			if (centerSprite == null) {
				centerSprite = new bsSprite();
				// Throws if the named child does not exist, so these properties rely on Awake
				// having built the children.
				centerSprite.gameObject = gameObject.transform.Find ("_WindowSprite").gameObject; 
			}
			return centerSprite;
		}
	}

	public bsSprite TopSprite {
		get {
			if (topSprite == null) {
				topSprite = new bsSprite();
				topSprite.gameObject = gameObject.transform.Find ("_LineTop").gameObject; 
			}
			return topSprite;
		}
	}


	public bsSprite RightSprite {
		get {
			if (rightSprite == null) {
				rightSprite = new bsSprite();
				rightSprite.gameObject = gameObject.transform.Find ("_LineRight").gameObject; 
			}
			return rightSprite;
		}
	}

	public bsSprite LeftSprite {
		get {
			if (leftSprite == null) {
				leftSprite = new bsSprite();
				leftSprite.gameObject = gameObject.transform.Find ("_LineLeft").gameObject; 
			}
			return leftSprite;
		}
	}

	public bsSprite ButtomSprite {
		get {
			if (buttomSprite == null) {
				buttomSprite = new bsSprite();
				buttomSprite.gameObject = gameObject.transform.Find ("_LineButtom").gameObject; 
			}
			return buttomSprite;
		}
	}

	/// <summary>
	/// ウィンドウの色を取得／設定します。
	/// </summary>
	public Color color {
		get { return CenterSprite.color; }
		set {
			CenterSprite.color = value;
		}
	}

	/// <summary>
	/// 線の色を取得／設定します。
	/// </summary>
	public Color LineColor {
		// Returns the top line's color, since the setter gives all four lines the same one.
		get { return TopSprite.color; }
		set {
			TopSprite.color = value;
			RightSprite.color = value;
			ButtomSprite.color = value;
			LeftSprite.color = value;
		}
	}

	/// <summary>
	/// Worked example: width 100, height 60 and LineWidth 2 give a 96x56 fill at (2,2), top and
	/// bottom lines of 100x2 at y 0 and 58, and right and left lines of 2x60 at x 98 and 0. Each
	/// pivot is (0,0), and each child is hidden in the hierarchy.
	/// </summary>
	private void UpdateSprite() {
		CenterSprite.TexturePivot = new Vector2 (0, 0);
		CenterSprite.width = width - LineWidth * 2;
		CenterSprite.height = height - LineWidth * 2;
		CenterSprite.x = LineWidth;
		CenterSprite.y = LineWidth;
		CenterSprite.gameObject.transform.hideFlags = HideFlags.HideInHierarchy;
		TopSprite.TexturePivot = new Vector2 (0, 0);
		TopSprite.width = width;
		TopSprite.height = LineWidth;
		TopSprite.x = 0;
		TopSprite.y = 0;
		TopSprite.gameObject.transform.hideFlags = HideFlags.HideInHierarchy;
		ButtomSprite.TexturePivot = new Vector2 (0, 0);
		ButtomSprite.width = width;
		ButtomSprite.height = LineWidth;
		ButtomSprite.x = 0;
		ButtomSprite.y = height - LineWidth;
		ButtomSprite.gameObject.transform.hideFlags = HideFlags.HideInHierarchy;
		RightSprite.TexturePivot = new Vector2 (0, 0);
		RightSprite.width = LineWidth;
		RightSprite.height = height;
		RightSprite.x = width - LineWidth;
		RightSprite.y = 0;
		RightSprite.gameObject.transform.hideFlags = HideFlags.HideInHierarchy;
		LeftSprite.TexturePivot = new Vector2 (0, 0);
		LeftSprite.width = LineWidth;
		LeftSprite.height = height;
		LeftSprite.x = 0;
		LeftSprite.y = 0;
		LeftSprite.gameObject.transform.hideFlags = HideFlags.HideInHierarchy;
	}

	protected override void OnChangeGameObject() {
		base.OnChangeGameObject();
	}

	private void OnChangeWindowSprite() {

	}

	protected override void Awake() {
		base.Awake();
		// Whether the center child exists decides whether all five children are created.
		Transform trans = gameObject.transform.Find("_WindowSprite");
		if(trans == null) {
			bsSprite sprite = new bsSprite();
			sprite.CreateSprite(gameObject, bsGame.BoxTexture);
			sprite.gameObject.name = "_WindowSprite";
			// Loop indices 0 to 3 name the top, right, left and bottom lines that the sprite
			// properties later look up.
			for(int i = 0; i < 4; i++) {
				sprite = new bsSprite();
				sprite.CreateSprite(gameObject, bsGame.BoxTexture);
				switch(i) {
				case 0:
					sprite.gameObject.name = "_LineTop";
					break;
				case 1:
					sprite.gameObject.name = "_LineRight";
					break;
				case 2:
					sprite.gameObject.name = "_LineLeft";
					break;
				case 3:
					sprite.gameObject.name = "_LineButtom";
					break;
				}
			}
		}
	}

	protected override void Start () {
		base.Start();
	}
	
	protected override void Update () {
		base.Update();
	}
}

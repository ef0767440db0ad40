/*
 * Draws a polygon chart with one vertex per status entry. The background is a regular polygon, and
 * the foreground polygon has each vertex pulled toward the centre by its value ratio. Both shapes
 * are rendered as textures by bsTexture.CreateTriangle onto the child "_BackSprite" and its own
 * child "_GraphSprite". Fewer than three entries hide the chart. Awake creates the children and
 * five default entries when "_BackSprite" is absent.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class bsGraphScript : bsGameObjectScript {
	// ステータス構造体.
	[System.Serializable]
	public class GraphStatus {
		[SerializeField] private string graphName = null;
		[SerializeField] private int graphValue = 0;
		/// <summary>
		/// A maximum of zero or below makes CreateGraph use GraphDefoultValue instead.
		/// </summary>
		[SerializeField] private int graphMaxValue = -1;
		public string GraphName {
			get{ return this.graphName; }
			set{ this.graphName = value;}
		}
		public int GraphValue {
			get{ return this.graphValue; }
			set{ this.graphValue = value;}
		}
		public int GraphMaxValue {
			get{ return this.graphMaxValue; }
			set{ this.graphMaxValue = value;}
		}
	}

	// 背景.
	private bsSprite backSprite = null;
	// グラフ.
	private bsSprite graphSprite = null;

	// ステータス.
	[SerializeField] private List<GraphStatus> status = new List<GraphStatus>();

	// グラフ表示サイズ.
	[SerializeField] private int graphSize = 300;
	// ステータス最大値.
	[SerializeField] private int graphDefoultValue = 500;
	
	//
	// ########################## プロパティ ##########################
	//
	
	// ソートオーダー.
	override public int SortingOrder {
		get { return BackSprite.SortingOrder; }
		set {
			BackSprite.SortingOrder = value;
			// The graph is kept one order above the background so it draws on top.
			GraphSprite.SortingOrder = value + 1;
		}
	}

	// グラフ表示サイズ.
	public int GraphSize {
		get {return this.graphSize; }
		set { this.graphSize = value;}
	}
	// ステータスの最大値.
	public int GraphDefoultValue {
		get {return this.graphDefoultValue; }
		set { this.graphDefoultValue = value;}
	}

	// 要素数取得.(3以上).
	public int GraphCount {
		get {
			return status.Count;
		}
	}
	// 背景用スプライト.
	public bsSprite BackSprite{
		get {
			if (backSprite == null) {
				backSprite = new bsSprite();
				backSprite.gameObject = Find("_BackSprite");
			}
			return backSprite;
		}
	}
	// グラフ用スプライト.
	public bsSprite GraphSprite{
		get {
			if (graphSprite == null) {
				graphSprite = new bsSprite();
				// The graph sprite is a child of the background sprite, so it is found through
				// BackSprite rather than from this object.
				graphSprite.gameObject = BackSprite.Find("_GraphSprite");
			}
			return graphSprite;
		}
	}
	//
	// ########################## 関数 ##########################
	//
	
	// ステータス要素追加.
	public void AddStatus(string name, int v, int max = -1) {
		GraphStatus graphStatus = new GraphStatus();
		graphStatus.GraphName = name;
		graphStatus.GraphValue = v;
		graphStatus.GraphMaxValue = max;
		status.Add(graphStatus);
	}

	// ステータス要素.
	public GraphStatus this[int index]{
		get { return status[index]; }
	}

	// 値が変更されたら.
	private void OnChangeGraph() {
		CreateGraph(GraphSize);
	}

	// グラフ生成.
	public void CreateGraph(int size) {
		// A polygon needs three vertices, so with fewer entries the background, and the graph
		// under it, is hidden and nothing is drawn.
		if (status.Count < 3) {
			BackSprite.ActiveObject = false;
			return;
		}
		BackSprite.ActiveObject = true;
		GraphSize = size;
		Vector2[] pos = new Vector2[GraphCount];
		// 円の中心.
		float cx = GraphSize / 2f;
		float cy = GraphSize / 2f;
		// 開始位置.
		float x, y;
		// Vertex 0 starts at the top centre (size/2, 0), and each next vertex is rotated by 360/n
		// degrees about the centre. For size 300 and n 5, vertex 1 is about (292.7, 103.6).
		float sx = GraphSize / 2f;
		float sy = 0;
		float rotate = 360f / GraphCount;
		
		// 背景.
		for (int i = 0; i < pos.Length; i++) {
			x = (sx - cx) * Mathf.Cos(rotate * i * Mathf.Deg2Rad) - (sy - cy) * Mathf.Sin(rotate * i * Mathf.PI / 180) + cx;
			y = (sx - cx) * Mathf.Sin(rotate * i * Mathf.Deg2Rad) + (sy - cy) * Mathf.Cos(rotate * i * Mathf.PI / 180) + cy;
			pos[i] = new Vector2(x, y);
		}
		BackSprite.SetTexture(bsTexture.CreateTriangle(pos, GraphSize, GraphSize));

		// ステータス.
		float rw = 0;
		for (int i = 0; i < pos.Length; i++) {
			// Each ratio is clamped to 0.1 through 1 so no vertex collapses into the centre. With
			// max -1 and value 100 the ratio is 100/500 = 0.2, so sy is 150 × 0.8 = 120 and the
			// vertex lies 30 pixels from the centre at size 300.
			rw = (float)status[i].GraphValue / (status[i].GraphMaxValue <= 0 ? GraphDefoultValue : status[i].GraphMaxValue);
			if (rw < 0.1f) {
				rw = 0.1f;
			} else if (rw > 1) {
				rw = 1;
			}
			sy = (float)GraphSize / 2 * (1 - rw);
			x = (sx - cx) * Mathf.Cos(rotate * i * Mathf.Deg2Rad) - (sy - cy) * Mathf.Sin(rotate * i * Mathf.PI / 180) + cx;
			y = (sx - cx) * Mathf.Sin(rotate * i * Mathf.Deg2Rad) + (sy - cy) * Mathf.Cos(rotate * i * Mathf.PI / 180) + cy;
			pos[i] = new Vector2(x, y);
		}
		GraphSprite.SetTexture(bsTexture.CreateTriangle(pos, GraphSize, GraphSize));
	}
	
	// この関数は，インスタンスの初期化時にインスペクターがオフ／オンされると，アクティブで有効になっている各スクリプト上で一度だけインスペクターから呼び出される。
	override protected void Awake() {
		base.Awake();
		// 初回表示.
		Transform aObj = this.gameObject.transform.Find("_BackSprite");
		// First build only: the fields are assigned directly, so the lazy getters are not needed
		// here.
		if (aObj == null) {

			// 背景.
			backSprite = new bsSprite();
			backSprite.CreateSprite(this.gameObject, bsGame.BoxTexture);
			backSprite.gameObject.name = "_BackSprite";
			backSprite.color = new Color(0, 0.5f, 0.5f, 1);

			// グラフ.
			graphSprite = new bsSprite();
			graphSprite.CreateSprite(backSprite.gameObject, bsGame.BoxTexture);
			graphSprite.gameObject.name = "_GraphSprite";
			graphSprite.color = new Color(0.5f, 0.5f, 0, 1);

			// ステータス.
			status.Clear();
			for (int i=0; i<5; i++) {
				AddStatus("status" + i, 100, -1);
			}

			// 表示更新.
			CreateGraph(300);
		}
	}
	
	// この関数は，スクリプトのインスタンスがアクティブ化された後，フレーム更新が行われる前，一度だけ呼び出される。
	// （スクリプトのライフサイクルの中で，このコールバック関数が呼び出されるのは1回限り）
	override protected void Start() {
		base.Start();
	}
	
	// この関数は，スクリプトのインスタンスが毎フレーム呼び出される。フレーム更新時の呼び出しはここが対応する。
	// この更新がコルーチンに従って起こるようにするために，インスタンスがenabledであるとみなされる。
	override protected void Update() {
		base.Update();
	}
}

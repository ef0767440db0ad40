/*
 * Wrapper for a bsGraphScript chart: AddStatus appends an entry, and UpdateGraph redraws at the
 * current GraphSize. CreateGraph builds the object with its script and parents it in local
 * coordinates.
 */
using UnityEngine;

public class bsGraph : bsGameObject {

	private bsGraphScript graphScript = null;
	
	public bsGraph() {}
	
	//
	// ########################## プロパティ ##########################
	//
	
	// ゲームオブジェクト.
	override public GameObject gameObject {
		get { return base.gameObject; }
		set { base.gameObject = value; }
	}
	
	// ゲームオブジェクトのスクリプトクラス.
	public bsGraphScript GraphScript {
		get {
			if (this.graphScript == null) {
				this.graphScript = this.gameObject.GetComponent<bsGraphScript>();
			}
			return this.graphScript;
		}
	}

	// ステータス要素.
	public bsGraphScript.GraphStatus this[int index]{
		get { return this.GraphScript[index]; }
	}

	// グラフ表示サイズ.
	public int GraphSize {
		get { return this.GraphScript.GraphSize; }
		set { this.GraphScript.GraphSize = value;}
	}

	//
	// ########################## 関数 ##########################
	//

	// ステータス要素追加.
	public void AddStatus(string name, int v, int max = -1) {
		this.GraphScript.AddStatus(name, v, max);
	} 

	// グラフ更新.
	public void UpdateGraph() {
		// Adding or editing statuses does not redraw anything; this call is what rebuilds both
		// polygons.
		this.GraphScript.CreateGraph(this.GraphSize);
	}

	// グラフオブジェクト作成.
	public void CreateGraph(GameObject parentObject) {
		GameObject gobj = new GameObject("bsGraph");
		gobj.AddComponent<bsGraphScript>();
		gameObject = gobj;
		parent = parentObject;
		this.isLocalPosition = true;
	}

}

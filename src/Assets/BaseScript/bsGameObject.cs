/*
 * Plain C# wrapper, not a component, that holds one GameObject together with its
 * bsGameObjectScript. It forwards pixel position, sort order, visibility and parenting to that
 * script. Subclasses override gameObject, Delete and the creation methods to add their own script
 * types. CreateObject replaces any current object, parents the new one and zeroes its local pixel
 * position.
 */
using UnityEngine;

/// <summary>
/// Base Script用ベースゲームオブジェクトクラス.
/// サブクラス使用が前提
/// </summary>
public class bsGameObject
{
	//
	// ########################## 変数 ##########################
	//

	// ゲームオブジェクト.
	private GameObject gObject = null;
	// ゲームオブジェクトのスクリプトクラス.
	private bsGameObjectScript gameObjectScript = null;

	//
	// ########################## プロパティ ##########################
	//

	// ゲームオブジェクト.
	virtual public GameObject gameObject {
		get { return gObject; }
		// Setting the object clears the cached script. If the object has no bsGameObjectScript,
		// one is added and switched to local coordinates, so every wrapped object ends up with a
		// script.
		set {
			gObject = value;
			gameObjectScript = null;
			// スクリプトクラス.
			if(GameObjectScript == null) {
				gameObject.AddComponent<bsGameObjectScript>();
				GameObjectScript.isLocalPosition = true;
			}
		}
	}
	// ゲームオブジェクトの稼働設定
	public bool enabled {
		get{
			return this.GameObjectScript.enabled;
		}
		set{
			this.GameObjectScript.enabled = value;
		}
	}
	// ゲームオブジェクトが生成されているかどうか.
	public bool isCreate {
		get { return gameObject != null; }
	}
	// ゲームオブジェクトのスクリプトクラス.
	public bsGameObjectScript GameObjectScript {
		get {
			// Returns null while no object is wrapped, so the forwarding properties below need a
			// created object first.
			if (gameObject == null) { return null; }
			if (gameObjectScript == null) {
				gameObjectScript = gameObject.GetComponent<bsGameObjectScript>();
			}
			return gameObjectScript;
		}
	}
	// ローカル座標で指定するかどうか
	public bool isLocalPosition {
		get {
			return this.GameObjectScript.isLocalPosition;
		}
		set {
			this.GameObjectScript.isLocalPosition = value;
		}
	}
	// 生成直後のローカル位置座標.
	public Vector3 LocalPosition {
		get {
			return this.GameObjectScript.LocalPosition;
		}		
	}
	// 生成直後のワールド位置座標.
	public Vector3 WorldPosition {
		get {
			return this.GameObjectScript.WorldPosition;
		}		
	}
	// 画像X座標(ピクセル).
	public int x {
		get {
			return this.GameObjectScript.x;
		}
		set {
			this.GameObjectScript.x = value;
		}
	}
	// 画像Y座標(ピクセル).
	public int y {
		get {
			return this.GameObjectScript.y;
		}
		set {
			this.GameObjectScript.y = value;
		}
	}
	// 画像Z座標(ピクセル).
	public int z {
		get {
			return this.GameObjectScript.z;
		}
		set {
			this.GameObjectScript.z = value;
		}
	}
	// 画像の座標(ピクセル).
	public Vector3 position {
		get {
			return this.GameObjectScript.position;
		}
		set {
			this.GameObjectScript.position = value;
		}
	}
	// スプライト座標.
	public Vector2 xy {
		get {
			return new Vector2(this.x, this.y);
		}
		set {
			// Only x and y change; the current z is kept.
			this.GameObjectScript.position = new Vector3(value.x, value.y, this.z);
		}
	}
	// ソートオーダー.
	virtual public int SortingOrder {
		get { return this.GameObjectScript.SortingOrder; }
		set { this.GameObjectScript.SortingOrder = value; }
	}
	// 親オブジェクト.
	public GameObject parent {
		get {
			return this.gameObject.transform.parent.gameObject;
		}
		set {
			// A null parent means the shared bsWindow.world object, so wrapped objects are never
			// left at the scene root.
			if (value == null) {
				this.gameObject.transform.SetParent(bsWindow.world.transform);
			} else {
				this.gameObject.transform.SetParent(value.transform);
			}
		}
	}
	// ゲームオブジェクト表示設定
	public bool ActiveObject {
		get{
			return this.GameObjectScript.ActiveObject;
		}
		set{
			this.GameObjectScript.ActiveObject = value;
		}
	}

	//
	// ########################## 関数 ##########################
	//

	// 大きさ変更.
	public void SetScale(float s) {
		// Only x and y are scaled; z scale stays at 1.
		gameObject.transform.localScale = new Vector3(s,s,1);
	}

	// スプライト位置効果設定.
	public void SetSpritePosition(bsSpritePosition pos, bool loop) {
		this.GameObjectScript.SetSpritePosition(pos, loop);
	}

	// オブジェクト検索.
	public GameObject Find(string name) {
		return this.GameObjectScript.Find(name);
	}

	// オブジェクトを回転.
	public void SpinPosition(Vector2 center, float r){
		// The pixel centre is converted to units with y flipped and divided by 100, so (100, 50)
		// becomes (1, -0.5, 0). The rotation is r degrees about the z axis. The saved local
		// rotation is restored afterwards, so only the position orbits.
		Quaternion q = gameObject.transform.localRotation;
		gameObject.transform.RotateAround(new Vector3(center.x, -center.y, 0) / 100f, new Vector3(0, 0, 1), r);
		gameObject.transform.localRotation = q;
	}

	// スプライト削除.
	virtual public void Delete() {
		// Destroy is used in play mode and DestroyImmediate in edit mode. Both references are then
		// cleared, so isCreate becomes false.
		if (!Application.isPlaying) {
			GameObject.DestroyImmediate(gameObject);
		} else {
			GameObject.Destroy(gameObject);
		}
		gObject = null;
		gameObjectScript = null;
	}
	
	// スプライト作成.
	virtual public void CreateObject(GameObject obj) {
		// Any current object is destroyed first. isLocalPosition is set before position, so the
		// zero is applied relative to the parent.
		Delete();
		// ゲームオブジェクト.
		GameObject gobj = new GameObject("bsGameObject");
		gobj.AddComponent<bsGameObjectScript>();
		gameObject = gobj;
		parent = obj;
		isLocalPosition = true;
		position = new Vector3(0,0,0);
	}
}

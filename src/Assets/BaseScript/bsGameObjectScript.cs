/*
 * Component behind every Base Script object. It also runs in edit mode and converts between Unity
 * units and pixels at 100 pixels per unit, with y inverted so that pixel y grows downward. It
 * keeps its object under bsWindow.world and on its parent's layer. Update plays a bsSpritePosition
 * sequence by adding one offset per frame until the sequence ends, or indefinitely when looping.
 */
using UnityEngine;

/// <summary>
/// BS＿GameObject_オリジナル版.
/// </summary>
[ExecuteInEditMode]
public class bsGameObjectScript : MonoBehaviour
{
	// ローカル座標で生成するかどうか.
	[HideInInspector][SerializeField] private bool LocalPositionFlag = false;

	// スプライト位置.
	private bsSpritePosition spritePosition = null;
	// スプライト位置変更継続.
	private int spritePositionFrame = 0;
	/// <summary>
	/// When true, Update keeps the sequence after PositionCount is reached instead of dropping it.
	/// </summary>
	private bool spritePostionLoop = false;
	
	//
	// ########################## プロパティ ##########################
	//
	
	// ローカル座標で指定するかどうか
	public bool isLocalPosition {
		get { return this.LocalPositionFlag; }
		set { this.LocalPositionFlag = value; }
	}
	// 生成直後のX座標.
	public int x {
		get{
			float x = isLocalPosition ? this.gameObject.transform.localPosition.x : this.gameObject.transform.position.x;
			// Pixels are rounded half away from zero. For example, 1.234 units gives 123.9, which
			// truncates to 123, and -1.237 gives -124.2, which truncates to -124.
			return (int)((x * 100f) + ((x >= 0) ? 0.5f : -0.5f));
		}
		set{
			if (isLocalPosition) {
				// The other two axes are rebuilt from their own getters, so setting one axis also
				// snaps the others to whole pixels.
				this.gameObject.transform.localPosition = new Vector3(((float)value/100f), -(float)this.y/100f, (float)z/100f);
			} else {
				this.gameObject.transform.position = new Vector3(((float)value/100f), -(float)this.y/100f, (float)z/100f);
			}
		}
	}
	// 生成直後のY座標.
	public int y {
		get{
			float y = isLocalPosition ? this.gameObject.transform.localPosition.y : this.gameObject.transform.position.y;
			// The sign is flipped so pixel y increases downward. A localPosition.y of -0.5 reads
			// as pixel y 50.
			return -(int)((y * 100f) + ((y >= 0) ? 0.5f : -0.5f));
		}
		set{
			if (isLocalPosition) {
				this.gameObject.transform.localPosition = new Vector3((float)this.x/100f, -((float)value/100f), (float)z/100f);
			} else {
				this.gameObject.transform.position = new Vector3((float)this.x/100f, -((float)value/100f), (float)z/100f);
			}
		}
	}
	// 生成直後のZ座標.
	public int z {
		get{
			float z = isLocalPosition ? this.gameObject.transform.localPosition.z : this.gameObject.transform.position.z;
			return (int)((z * 100f) + ((z >= 0) ? 0.5f : -0.5f));
		}
		set{
			if (isLocalPosition) {
				this.gameObject.transform.localPosition = new Vector3((float)this.x/100f, -(float)this.y/100f, (float)value/100f);
			} else {
				this.gameObject.transform.position = new Vector3((float)this.x/100f, -(float)this.y/100f, (float)value/100f);
			}
		}
	}
	// 生成直後の位置座標.
	public Vector3 position {
		get{
			return new Vector3(x, y, z);
		}
		set{
			// Each axis is written separately and each write rebuilds the transform, so fractional
			// input is rounded to whole pixels.
			this.x = Mathf.RoundToInt(value.x);
			this.y = Mathf.RoundToInt(value.y);
			this.z = Mathf.RoundToInt(value.z);
		}
	}
	// 生成直後のローカル位置座標.
	public Vector3 LocalPosition {
		get{
			// Unlike x, y and z, this returns unrounded float pixels, still with y flipped.
			return new Vector3(
				this.gameObject.transform.localPosition.x,
				-this.gameObject.transform.localPosition.y,
				this.gameObject.transform.localPosition.z) * 100f;
		}		
	}
	// 生成直後のワールド位置座標.
	public Vector3 WorldPosition {
		get{
			return new Vector3(
				this.gameObject.transform.position.x,
				-this.gameObject.transform.position.y,
				this.gameObject.transform.position.z) * 100f;
		}		
	}
	// ソートオーダー.
	virtual public int SortingOrder {
		get { 
			// Objects without a Renderer read as order 0, and writes to them are ignored.
			if (gameObject.GetComponent<Renderer>() == null) { return 0; }
			return gameObject.GetComponent<Renderer>().sortingOrder;
		}
		set { 
			if (gameObject.GetComponent<Renderer>() == null) { return; }
			gameObject.GetComponent<Renderer>().sortingOrder = value;
		}
	}
	// スプライト表示設定
	public bool ActiveObject {
		get{
			return gameObject.activeSelf;
		}
		set{
			gameObject.SetActive(value);
		}
	}

	//
	// ########################## 関数 ############################
	//

	// スプライト位置効果設定.
	public void SetSpritePosition(bsSpritePosition pos, bool loop) {
		// Starts the new sequence from its first frame and replaces any sequence already running.
		spritePositionFrame = 0;
		spritePosition = pos;
		spritePostionLoop = loop;
	}

	// オブジェクト検索.
	public GameObject Find(string name) {
		Transform t = this.gameObject.transform.Find(name);
		if (t == null) { return null; }
		return t.gameObject;
	}

	/// <summary>
	/// Positiontoui.
	/// スプライトが持つオブジェクト位置をアンカーの位置に変更
	/// </summary>
	public void PositiontoUI() {
		// A missing anchor is only added; PositiontoUI is called only on an anchor that already
		// existed.
		bsPositionAnchor anchor = this.gameObject.GetComponent<bsPositionAnchor>();
		if (anchor ==null){
			anchor = this.gameObject.AddComponent<bsPositionAnchor> ();
		} else {
			anchor.PositiontoUI();
		}
	}

	// ゲームオブジェクトを変更した時.
	virtual protected void OnChangeGameObject() { }

	// 親オブジェクトが変更された時.
	private void OnTransformParentChanged() {
		// A detached object is put back under bsWindow.world, and its layer then follows whichever
		// parent it now has.
		if (this.gameObject.transform.parent == null) {
			this.gameObject.transform.SetParent(bsWindow.world.transform);
		}
		this.gameObject.layer = this.gameObject.transform.parent.gameObject.layer;
	}

	//
	// ########################## ゲーム内の処理 ##########################
	//
	
	// この関数は，インスタンスの初期化時にインスペクターがオフ／オンされると，アクティブで有効になっている各スクリプト上で一度だけインスペクターから呼び出される。
	virtual protected void Awake() {
	}
	
	// この関数は，スクリプトのインスタンスがアクティブ化された後，フレーム更新が行われる前，一度だけ呼び出される。
	// （スクリプトのライフサイクルの中で，このコールバック関数が呼び出されるのは1回限り）
	virtual protected void Start() {
		// Objects that start with no parent are moved under bsWindow.world.
		if(this.gameObject.transform.parent == null) {
			this.gameObject.transform.SetParent(bsWindow.world.transform);
		}
	}
	
	// この関数は，スクリプトのインスタンスが毎フレーム呼び出される。フレーム更新時の呼び出しはここが対応する。
	// この更新がコルーチンに従って起こるようにするために，インスタンスがenabledであるとみなされる。
	virtual protected void Update() {
		// スプライト位置変更.
		if (spritePosition != null) {
			// Offsets are added to the current position, so the sequence is a path of relative
			// steps, each rounded to whole pixels by the position setter.
			this.position += (Vector3)spritePosition.GetPosition(spritePositionFrame);
			spritePositionFrame++;
			// Without looping the sequence is dropped once all PositionCount frames have been
			// applied; the frame counter itself is not reset here.
			if(spritePositionFrame >= spritePosition.PositionCount) {
				if(!spritePostionLoop){
					spritePosition = null;
				}
			}
		}
	}

}

/*
 * Wraps a game object that carries bsWindowSpriteScript and forwards the frame's size, line width
 * and color to that script. The script reference is fetched lazily from gameObject and dropped on
 * Delete. CreateWindowSprite builds a new object under a given parent with default settings.
 */
using UnityEngine;

public class bsWindowSprite : bsGameObject {
	private bsWindowSpriteScript windowSpriteScript;

	#region enuModle
	/// <summary>
	/// 対応するゲームオブジェクト
	/// </summary>
	public override GameObject gameObject {
		get {
			return base.gameObject;
		}
		set {
			base.gameObject = value;
		}
	}

	/// <summary>
	/// bsWindowと対をなすスプライト描画用スクリプト
	/// </summary>
	public bsWindowSpriteScript WindowSpriteScript {
		get {
			if(windowSpriteScript==null){
				windowSpriteScript = gameObject.GetComponent<bsWindowSpriteScript>();
			}
			return windowSpriteScript;
		}
	}
	#endregion

	#region enuBehavior
	/// <summary>
	/// 表示枠の幅
	/// </summary>
	/// <value>The width.</value>
	public int width{
		get{
			return WindowSpriteScript.width;
		}
		set{
			WindowSpriteScript.width=value;
		}
	}

	/// <summary>
	/// 表示枠の高さ
	/// </summary>
	/// <value>The height.</value>
	public int height{
		get{
			return WindowSpriteScript.height;
		}
		set{
			WindowSpriteScript.height=value;
		}
	}

	/// <summary>
	/// 表示枠の線幅
	/// </summary>
	/// <value>The width of the line.</value>
	public int LineWidth{
		get{
			return WindowSpriteScript.LineWidth;
		}
		set{
			WindowSpriteScript.LineWidth=value;
		}
	}


	/// <summary>
	/// 表示枠の色
	/// </summary>
	/// <value>表示枠の色</value>
	public Color color {
		get {
			return WindowSpriteScript.color;
		}
		set {
			WindowSpriteScript.color = value;
		}
	}

	#endregion

	///<summary>スクリプト消去時スクリプトが持っている参照情報もなくす</summary>
	public override void Delete(){
		base.Delete();
		// Clearing the cached reference makes the next WindowSpriteScript access fetch it again
		// from whatever gameObject is set then.
		windowSpriteScript = null;
	}
	
	
	/// <summary>
	/// 新たに表示枠用オブジェクトを生成する
	/// </summary>
	/// <param name="obj">表示枠を置く親オブジェクト</param>
	public void CreateWindowSprite(GameObject obj){
		// temp must become gameObject before width, height and color are set, because those
		// setters reach the script through WindowSpriteScript, which reads gameObject. The
		// defaults are a 200×100 frame in color (0, 0.5, 0.5) at local origin.
		GameObject temp = new GameObject("bsWindowSprite");
		temp.AddComponent<bsWindowSpriteScript>();
		
		gameObject=temp;
		parent = obj;
		
		isLocalPosition = true;
		position = new Vector3(0,0,0);
		width = 200;
		height = 100;
		color = new Color(0,0.5f,0.5f,1.0f);
	}
}

/*
 * Keeps a 2D object over a linked 3D object, following its position and, if configured, scaling
 * and fading it by its distance from the main camera. Each frame while playing, Update calls
 * Update3DLinkObject. It projects the 3D position through the main camera into viewport space,
 * then back out through the GUI camera, and derives scale and alpha from the viewport depth.
 * SetAlpha pushes the alpha to every sprite and font sprite under this object. If a linked object
 * is later destroyed, this 2D object destroys itself.
 */
using UnityEngine;

//----------------------------------------------------------------------------------------
//  Class   bs3DObjectLink
//
/// <summary>
/// 3Dオブジェクトとのリンクを行なうスクリプト。<br />
/// 通常は「bs3DObjectLink.AddScript」関数により、2Dオブジェクトにアタッチして使用する。<br />
/// アタッチしたオブジェクトに3Dオブジェクトをリンクしておくと、<br />
/// 自分自身(2D)の座標とサイズとアルファ値を追従して変更する。
/// </summary>
//----------------------------------------------------------------------------------------
[ExecuteInEditMode]
public class bs3DObjectLink : bsGameObjectScript {
	#region メンバ変数
	[SerializeField] private GameObject link3DGameObject = null;	// 追従させる３Dオブジェクト
	[SerializeField] private Vector3 link3DGameObjectOffset = Vector3.zero;	// ３Dオブジェクトからのズレ量
	/// <summary>
	/// Set by the Link3DGameObject setter. Start also recomputes it, because a link assigned in the
	/// inspector bypasses the setter.
	/// </summary>
	private bool isLink3DObject = false;							// 有効なリンクオブジェクトを持っているか
	[SerializeField] private bool autoResize = false;				// サイズを自動計算するかどうかのフラグ
	[SerializeField] private float autoResizeBase = 0.1f;			// サイズ自動計算の基準値（Z＝100.0f付近の時にScaleXとScaleYの値になる）
	[SerializeField] private float autoAlpha = 0.0f;				// アルファ値を自動計算する範囲
	/// <summary>
	/// Compared against viewport depth divided by 100, the same unit AutoAlpha uses.
	/// </summary>
	[SerializeField] private float drawDistance = -1.0f;			// 描画を行なう距離（-1.0fの場合 自動計算を行なわない）
	#endregion

	#region プロパティ
	public GameObject Link3DGameObject {
		set { link3DGameObject = value; isLink3DObject = (link3DGameObject != null); }
		get { return link3DGameObject; }
	}
	public Vector3 Link3DGameObjectOffset {
		set { link3DGameObjectOffset = value; }
		get { return link3DGameObjectOffset; }
	}
	public bool AutoResize {
		set { autoResize = value; }
		get { return autoResize; }
	}
	public float AutoResizeBase {
		set { autoResizeBase = value; }
		get { return autoResizeBase; }
	}
	public float AutoAlpha {
		set { autoAlpha = value; }
		get { return autoAlpha; }
	}
	public float DrawDistance {
		set { drawDistance = value; }
		get { return drawDistance; }
	}
	#endregion

	#region メソッド
	//----------------------------------------------------------------------------------------
	//	関数		：3Dオブジェクトの追加更新処理
	//	内容		：3Dオブジェクト追従更新
	//					3Dオブジェクトの座標を取得し自身に反映
	//					表示範囲を取得しアルファ値を設定
	//----------------------------------------------------------------------------------------
	private void Update3DLinkObject() {
		// リンクしている３Dオブジェクトが削除された場合、自分を削除する
		if (isLink3DObject && Link3DGameObject == null) {
			// There is no return here. The null check below also sees the destroyed link as null,
			// so nothing more runs this frame.
			Destroy(gameObject);
		}

		// ３Dオブジェクトへ追従させる
		if(Link3DGameObject != null) {
			// The z of a viewport point is the depth in front of the main camera, and it is
			// negative behind it.
			Vector3 zPos = Camera.main.WorldToViewportPoint(Link3DGameObject.transform.position);
			position = ((bsWindow.GuiCamera).GetComponent<Camera>().ViewportToWorldPoint(zPos) * 100.0f) + Link3DGameObjectOffset;
			// Negates the vertical coordinate of the GUI camera result before it is used as the 2D
			// position.
			y *= -1;

			// カメラ後ろに存在する場合には、すべて描画しない
			if(zPos.z < 0.0f) {
				// Hides the object before any resize or distance fade, which would give wrong
				// values for negative depth.
				SetAlpha(0.0f);
				return;
			}

			// サイズ自動計算を行なう場合
			if(AutoResize == true) {
				// ３Dオブジェクトとの距離を見て２Dのサイズを計算する
				float size = 1.0f;	// カメラガObjectにめり込んだ場合（念のため）
				// size = AutoResizeBase / (z/100). With a base of 0.1, z = 50 gives 0.2, and z = 5
				// gives 2, which is capped to 1 so the sprite never grows past its own scale.
				if(zPos.z != 0.0f) {
					// 基準となるのサイズ（AutoResizeBase）を 基準値（Z＝100.0fの時）とする
					size = (AutoResizeBase / ((zPos.z / 100.0f)));
					// 本来の倍率を超えない様にする
					if(size > 1.0f) {
						size = 1.0f;
					}
				}
				gameObject.transform.localScale = new Vector3(size, size, 1.0f);
			}

			// 描画範囲計算を行なう場合
			if(DrawDistance >= 0.0f) {
				// アルファ値の自動計算を行わない場合
				if(AutoAlpha <= 0.0f) {
					// With no fade range this is a hard cutoff. For DrawDistance = 10, a depth of
					// 1000 or less shows fully and anything farther is hidden.
					if(zPos.z/100.0f > DrawDistance) {
						SetAlpha(0.0f);
					}else if(zPos.z/100.0f <= DrawDistance) {
						SetAlpha(1.0f);
					}
				}else if(AutoAlpha < (zPos.z/100.0f)) {
					// Fades linearly between AutoAlpha and DrawDistance. With AutoAlpha 5,
					// DrawDistance 10 and depth 750, alpha is (10 - 7.5) / (10 - 5) = 0.5. Past
					// DrawDistance the result is negative and SetAlpha clamps it to 0.
					SetAlpha(((DrawDistance - (zPos.z/100.0f)) / (DrawDistance - AutoAlpha)));
				}else {
					SetAlpha(1.0f);
				}
			}
		}
	}

	//----------------------------------------------------------------------------------------
	//	関数		：透明度（アルファ値）の設定
	//	引数		：alpha		.. 透明度
	//	戻り値		：無し
	//	内容		：透明度（アルファ値）を設定します。
	//----------------------------------------------------------------------------------------
	public void SetAlpha(float alpha) {
		// 値域判定
		if(alpha < 0.0f) {
			alpha = 0.0f;
		}else if(alpha > 1.0f) {
			alpha = 1.0f;
		}

		// スプライトのアルファ値を設定
		bsSpriteScript[] sprites = gameObject.GetComponentsInChildren<bsSpriteScript>();
		// GetComponentsInChildren includes this object itself, and only the alpha channel is
		// replaced.
		for (int i = 0; i < sprites.Length; i++) {
			sprites[i].sprite.color = new Color(sprites[i].sprite.color.r, sprites[i].sprite.color.g, sprites[i].sprite.color.b, alpha);
		}
		// フォントスプライトのアルファ値を設定
		bsFontSpriteScript[] fonts = gameObject.GetComponentsInChildren<bsFontSpriteScript>();
		for (int i = 0; i < fonts.Length; i++) {
			fonts[i].color = new Color(fonts[i].color.r, fonts[i].color.g, fonts[i].color.b, alpha);
		}
	}

	// スクリプトスタートイベント
	protected override void Start() {
		// エディタ起動時にも作動させる
		if(Application.isPlaying == false) {
			// In the editor, Update skips linking, so this single call places the object once when
			// the script starts.
			Update3DLinkObject();
		}else {
			// 有効なリンク３Dオブジェクトがあるかどうかチェック
			isLink3DObject = (Link3DGameObject != null);
		}
	}
	
	// スクリプトアップデートイベント
	protected override void Update() {
		if(Application.isPlaying == true) {
			Update3DLinkObject();
		}
	}
	#endregion
}

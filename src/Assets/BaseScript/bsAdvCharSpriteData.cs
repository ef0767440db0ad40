/*
 * Holds one character sprite's display settings and applies them to its bsSprite. Size and UV are
 * kept as percentages so SetTexture can reapply them to a new texture. It also handles a shadow
 * color that blocks SetColor, and a horizontal move toward a target X that advances one step per
 * Update call.
 */
using UnityEngine;


public class bsAdvCharSpriteData {

	// ID ： さいしょから状態を参照できるようにしておく
	public string id = "";

	// スプライト
	public bsGameObject sprite = new bsGameObject();
	public bsSprite texture = new bsSprite();

	// テクスチャサイズ
	private int textureSize = 100;
	private int textureTU = 100;
	private int textureTV = 100;

	// 影
	private Color ShadowColor;
	private bool ShadowFlag = false;

	// 横反転
	private bool turnX;

	// 横移動
	private int TargetX;
	private int MoveSpeed;

	//サイズ
	public void SetSize(int size) {
		textureSize = size;
		// 100 means scale 1, and 150 gives 1.5.
		texture.SetSize(textureSize / 100f);
	}

	//反転
	public void TurnX(bool flag) {
		turnX = flag;
		texture.TurnX(turnX);
	}


	//UV
	public void SetUV(int tu, int tv) {

		textureTU = tu;
		textureTV = tv;
		// The UV rectangle is a percentage of the current texture. For a texture 512 wide, tu = 50
		// gives a width of 256.
		texture.SetUV(0, 0, texture.TextureWidth * textureTU / 100, texture.TextureHeight * textureTV / 100, true);

	}

	//テクスチャ
	public void SetTexture(bsTexture tex) {
		texture.SetTexture(tex);
		// Reapplies the stored UV, flip and size, because the UV depends on the new texture's
		// dimensions.
		SetUV(textureTU, textureTV);
		TurnX(turnX);
		SetSize(textureSize);
	}


	//移動中判定
	public bool isMove {
		get {
			if (MoveSpeed == 0) {
				return false;
			} else {
				return true;
			}
		}
	}

	//影判定
	public bool isShadow{
		get {
			return ShadowFlag;
		}
	}

	//移動指定
	public void SetMove(int x, int mx) {
		TargetX = x;
		MoveSpeed = mx;
	}

	//影作成
	public void SetShadow(float r, float g, float b, float a) {
		ShadowColor  = new Color( r, g, b,a);
		texture.color = ShadowColor;
		ShadowFlag = true;
	}
	//影削除
	public void DeleteShadow() {
		// Only clears the flag. The shadow color stays on the texture until SetColor is called
		// again.
		ShadowFlag = false;
	}

	//影がついていれば色変更できない。
	public void SetColor(float r,float g,float b,float a){
		if (this.isShadow){ return;
		}
		texture.color = new Color( r, g, b,a);
	}


	//移動判定
	public void Update() {

		if (MoveSpeed > 0) {
			// The difference is truncated to int. A gap under one unit takes the leftward branch
			// and is then snapped to the target.
			int lr = (int)(TargetX - texture.position.x);
			if (lr > 0) {
				texture.xy += new Vector2(MoveSpeed, 0f);
				// Snaps on overshoot and stops. From x = 0 toward 10 at speed 4, it steps to 4, 8,
				// then 12, which snaps to 10.
				if (texture.position.x > TargetX) {
					texture.xy = new Vector2(TargetX, texture.position.y);
					MoveSpeed = 0;
				}
			} else {
				texture.xy += new Vector2(-MoveSpeed, 0f);
				if (texture.position.x < TargetX) {
					texture.xy = new Vector2(TargetX, texture.position.y);
					MoveSpeed = 0;
				}
			}
		}

	}

}

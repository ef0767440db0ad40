/*
 * Front end for a textured quad sprite: almost every member forwards to the bsSpriteScript
 * component on the wrapped GameObject. The component is found lazily and cached, and the cache is
 * cleared whenever the object is replaced or deleted, so it always follows the current object. The
 * CreateSprite overloads build the object from a prefab and then apply a texture.
 */
using UnityEngine;

/// <summary>
/// 四角ポリゴンにテクスチャを貼って2D表示をするクラスです。<br/>
/// 画像を複数使用することによるアニメーションやスプライトの情報によるクリッピングも可能です。
/// </summary>
public class bsSprite : bsGameObject
{
	private bsSpriteScript spriteScript = null;
	
	public override GameObject gameObject {
		set {
			base.gameObject = value;
			// Clearing the cache makes the next SpriteScript access look up the component on the
			// new object, not the old one.
			spriteScript = null;
		}
		get {
			return base.gameObject;
		}
	}
	
	public bsSpriteScript SpriteScript {
		get {
			if(spriteScript == null)
				spriteScript = gameObject.GetComponent<bsSpriteScript>();
			
			return spriteScript;
		}
	}
	
	public bsTextureSettingScript SettingScript {
		get {
			// Goes through SpriteScript, so the component must exist first.
			return SpriteScript.SettingScript;
		}
	}
	
	public Color color {
		get {
			return SpriteScript.color;
		}
		set {
			SpriteScript.color = value;
		}
	}
	
	public Vector2 TexturePivot {
		get {
			return SpriteScript.TexturePivot;
		}
		set {
			SpriteScript.TexturePivot = value;
		}
	}
	
	public Texture2D texture {
		get {
			return SpriteScript.texture;
		}
	}
	
	
	public int TextureCountX {
		get {
			return SpriteScript.TextureCountX;
		}
	}
	
	public int TextureCountY {
		get {
			return SpriteScript.TextureCountY;
		}
	}
	
	public bsPackingTexture PackingTexture {
		get {
			return SpriteScript.PackingTexture;
		}
	}

	public int width {
		get {
			return SpriteScript.width;
		}
		
		set {
			SpriteScript.width = value;
		}
	}
	
	public int height {
		get {
			return SpriteScript.height;
		}
		
		set {
			SpriteScript.height = value;
		}
	}
	
	public int TextureWidth {
		get {
			return SpriteScript.TextureWidth;
		}
	}
	
	public int TextureHeight {
		get {
			return SpriteScript.TextureHeight;
		}
	}

	public int DrawTextureWidth {
		get {
			return SpriteScript.DrawTextureWidth;
		}
	}
	
	public int DrawTextureHeight {
		get {
			return SpriteScript.DrawTextureHeight;
		}
	}
	
	public bsShaderType ShaderType {
		get {
			return SpriteScript.ShaderType;
		}
		set {
			SpriteScript.ShaderType = value;
		}
	}
	
	public string TextureSettingSliceID {
		set {
			SpriteScript.TextureSettingSliceID = value;
		}
		get {
			return SpriteScript.TextureSettingSliceID;
		}
	}
	
	public int TextureSettingSliceIndex {
		set {
			// Turns a slice index into its sprite name through the texture setting, then sets it
			// by name. There is no getter, so the index is not stored.
			SpriteScript.TextureSettingSliceID =  SpriteScript.SettingScript.GetSprite(value).SpriteName;
		}
	}
	
	public bsSpriteAutoAnimationScript AutoAnimation {
		get {
			// Returns null when the object has no auto-animation component.
			return SpriteScript.gameObject.GetComponent<bsSpriteAutoAnimationScript>();
		}
	}
	
	
	public void SetSize(int w, int h) {
		SpriteScript.SetSize (w, h);
	}
	
	public void SetSize(Vector2 size) {
		SpriteScript.SetSize (size);
	}
	
	public void SetSize(float size) {
		SpriteScript.SetSize (size);
	}
	
	public void TurnX(bool flag) {
		// The rotation is written directly. False sets the identity rotation (w = 1), and any
		// earlier rotation is replaced.
		gameObject.transform.rotation = new Quaternion (0.0f, flag ? 180 : 0, 0.0f, flag ? 0 : 1);
	}
	
	public void TurnY(bool flag) {
		gameObject.transform.rotation = new Quaternion (flag ? 180 : 0, 0.0f, 0.0f, flag ? 0 : 1);
	}
	
	public void SetUV(int tu, int tv) {
		SpriteScript.SetUV(tu, tv);
	}
	
	public void SetUV(int uv) {
		SpriteScript.SetUV(uv);
	}
	
	public void SetUV(int x, int y, int w, int h, bool flag) {
		SpriteScript.SetUV (x, y, w, h, flag);
	}
	
	public override void Delete ()
	{
		base.Delete ();
		
		// Dropping the cache after deletion stops later access from using a component on the
		// destroyed object.
		spriteScript = null;
	}
	
	public void SetSpin(float r) {
		SpriteScript.SetSpin (r);
	}
	
	public void SetSpin(float x, float y, float z) {
		SpriteScript.SetSpin (x, y, z);
	}
	
	public void SetPackingGroup(string name) {
		// Finds the packing group by name and asks it for the setting that matches the current
		// texture, so a texture must already be set.
		SpriteScript.SetTexture(bsGame.GetPackingTextureGroup(name).GetTextureSetting(texture));
	}
	
	public void SetTexture(bsTextureSettingScript setting) {
		SpriteScript.SetTexture (setting);
	}
	
	public void SetTexture(bsTexture tex) {
		SpriteScript.SetTexture (tex);
	}
	
	public void SetTexture(Texture2D tex) {
		SpriteScript.SetTexture (tex);
	}
	
	public void SetTexture(bsPackingTexture tex) {
		SpriteScript.SetTexture (tex);
	}
	
	private void CreateSprite(GameObject obj) {
		// Creating again deletes the previous object first, so one wrapper owns at most one
		// object.
		if (isCreate) {
			Delete ();
		}
		
		// The prefab is loaded from Resources at this path, then cloned.
		gameObject = (GameObject)GameObject.Instantiate(Resources.Load("BaseScript/Prefab/bsSpritePrefab"));
		parent = obj;
		isLocalPosition = true;
		// Position is set after the parent and local flag, so the zero means the parent's origin.
		position = new Vector3(0, 0, 0);
		ShaderType = bsShaderType.Normal;
	}
	
	/// <summary>
	/// Each public overload first builds the bare sprite, then applies its own texture type.
	/// </summary>
	public void CreateSprite(GameObject obj, Texture2D tex) {
		CreateSprite(obj);
		
		SetTexture (tex);
	}
	
	public void CreateSprite(GameObject obj, bsTextureSettingScript setting) {
		CreateSprite(obj);
	
		SetTexture (setting);
	}
	
	public void CreateSprite(GameObject obj, bsTexture tex) {
		CreateSprite(obj);

		SetTexture (tex);
	}
}

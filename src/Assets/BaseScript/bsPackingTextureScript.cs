/*
 * Keeps texture settings in a named group under a shared "TexturePacking" object beneath
 * bsWindow.root and builds one packed texture from them. Each texture is a child GameObject
 * carrying a bsTextureSettingScript, made through the CreateTextureSetting overloads.
 * UpdatePackTexture collects every such script under the group and feeds them to a fresh
 * bsPackingTexture. When asked at play time, it also has sprites whose setting belongs to this
 * group re-apply their textures. The component disables itself on Awake, so it does no per-frame
 * work.
 */
using UnityEngine;

public class bsPackingTextureScript : MonoBehaviour {

	public static bsPackingTextureScript CreateGroup(string name) {
		// The shared container is created on first use and reused afterwards, so several groups
		// sit side by side under it.
		Transform t = bsWindow.root.transform.Find ("TexturePacking");
		GameObject obj;
		if (t == null) {
			obj = new GameObject ("TexturePacking");
			obj.transform.SetParent (bsWindow.root.transform);
		} else {
			obj = t.gameObject;
		}
		GameObject g = new GameObject (name);
		g.transform.SetParent (obj.transform);
		return g.AddComponent<bsPackingTextureScript> ();
	}

	private bsPackingTexture packTexture;
	public bsPackingTexture PackTexture {
		get { return packTexture; }
	}

	[SerializeField]
	private FilterMode spriteFilterMode;
	public FilterMode SpriteFilterMode {
		get { return spriteFilterMode; }
		set { spriteFilterMode = value; }
	}

	/// <summary>
	/// パック処理の有無を取得／設定します
	/// </summary>
	[SerializeField]
	private bool packingFlag = true;
	/// <summary>
	/// パック処理の有無を取得／設定します
	/// </summary>
	public bool isPacking {
		get { return packingFlag; }
		set { packingFlag = value; }
	}

	/// <summary>
	/// 自動でパック処理を行うかを取得／設定します
	/// </summary>
	[SerializeField]
	private bool autoPacking = true;
	/// <summary>
	/// 自動でパック処理を行うかを取得／設定します
	/// </summary>
	public bool isAutoPacking {
		get { return autoPacking; }
		set { autoPacking = value; }
	}

	/// <summary>
	/// Looks up a direct child by GameObject name, which CreateTextureSetting sets from its name
	/// argument. A miss logs an error and returns null.
	/// </summary>
	public bsTextureSettingScript GetTextureSetting(string name) {
		Transform t = gameObject.transform.Find (name);
		if (t == null) {
			bsDebug.LogError ("Not Found TextureSetting " + gameObject.name + "/" + name);
			return null;
		}
		return t.GetComponent<bsTextureSettingScript> ();
	}

	/// <summary>
	/// Scans only direct children and skips any without the script. It returns the first whose
	/// texture is the same reference, or null when there are no children or no match.
	/// </summary>
	public bsTextureSettingScript GetTextureSetting(Texture2D tex) {
		int childCount = gameObject.transform.childCount;
		if (childCount == 0) {
			return null;
		}
		bsTextureSettingScript script = null;
		for (int i = 0; i < childCount; i++) {
			script = gameObject.transform.GetChild (i).GetComponent<bsTextureSettingScript> ();
			if(script == null) {
				continue;
			}
			if(script.texture == tex) {
				return script;
			}
		}
		return null;
	}

	/// <summary>
	/// テクスチャ設定を作成
	/// </summary>
	/// <param name="texturePath">Texture path.</param>
	/// <param name="name">Name.</param>
	/// <param name="TextureCountX">Texture count x.</param>
	/// <param name="TextureCountY">Texture count y.</param>
	public void CreateTextureSetting(Texture2D texture, string name, int TextureCountX, int TextureCountY) {
		if (texture == null) {
			return;
		}
		// Assigning name on the component renames this GameObject, so the texture's name is only
		// temporary and lookups by name later find the name argument.
		GameObject g = new GameObject (texture.name);
		bsTextureSettingScript s = g.AddComponent<bsTextureSettingScript> ();
		s.texture = texture;
		s.name = name;
		s.TextureCountX = TextureCountX;
		s.TextureCountY = TextureCountY;

		g.transform.SetParent (gameObject.transform);
	}

	/// <summary>
	/// テクスチャ設定を作成
	/// </summary>
	/// <param name="texturePath">Texture path.</param>
	/// <param name="name">Name.</param>
	/// <param name="TextureCountX">Texture count x.</param>
	/// <param name="TextureCountY">Texture count y.</param>
	public void CreateTextureSetting(string TexturePath, string name, int TextureCountX, int TextureCountY) {
		// A path that loads nothing reaches the null check below, and no setting is created.
		CreateTextureSetting ((Texture2D)Resources.Load (TexturePath), name, TextureCountX, TextureCountY);
	}
	
	/// <summary>
	/// テクスチャの更新を行います。
	/// </summary>
	public bsPackingTexture UpdatePackTexture(bool updateSprite = false) {
		// Returns null without building when packing is off or the group has no settings, and
		// leaves any earlier PackTexture in place.
		if(isPacking == false) {
			return null;
		}
		
		bsTextureSettingScript[] scripts = null;
		scripts = GetComponentsInChildren<bsTextureSettingScript> ();

		if(scripts.Length == 0) {
			return null;
		}

		// A new packer is built on each call, so the previous packed result is replaced rather
		// than extended.
		packTexture = new bsPackingTexture ();
		for(int i = 0; i < scripts.Length; i++) {
			packTexture.AddTexture(scripts[i]);
		}

		packTexture.CreatePackingTexture (SpriteFilterMode);

		// Sprites are matched by comparing their setting's GroupName with this GameObject's name,
		// which CreateGroup set.
		if (Application.isPlaying && updateSprite) {
			bsSpriteScript[] spriteScripts = bsWindow.root.GetComponentsInChildren<bsSpriteScript>();
			for(int i = 0; i < spriteScripts.Length; i++) {
				if(spriteScripts[i].SettingScript == null) {
					continue;
				}
				if(spriteScripts[i].SettingScript.GroupName != this.name) {
					continue;
				}
				spriteScripts[i].SetTexture(spriteScripts[i].SettingScript);
			}
		}
		
		return packTexture;
	}

	/// <summary>
	/// テクスチャ設定を作成
	/// </summary>
	/// <param name="TextureData">Texture data.</param>
	public void CreateTextureSetting(bsTexture TextureData) {
		// The texture's own name is used as the setting name.
		CreateTextureSetting (TextureData.texture, TextureData.texture.name, TextureData.TextureCountX, TextureData.TextureCountY);
	}

	void Awake() {
		enabled = false;
	}
}

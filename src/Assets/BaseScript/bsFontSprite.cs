/*
 * Wraps a font-sprite GameObject and forwards text, colour, size and shadow queries to its
 * bsFontSpriteScript. Width and height come from the renderer bounds rather than the script.
 * CreateFontSprite instantiates the prefab and applies default values. Delete also drops the
 * cached component so that a later object is looked up fresh.
 */
using UnityEngine;

/// <summary>
/// bsFontSprite登録・操作用クラス
/// </summary>
public class bsFontSprite : bsGameObject {

    override public GameObject gameObject {
        get {
            return base.gameObject;
        }
        set {
            base.gameObject = value;
        }
    }
    
    private bsFontSpriteScript fontSpriteScript;
    
    public bsFontSpriteScript FontSpriteScript {
        get {
            if (fontSpriteScript == null) {
                // The component is looked up once and cached until Delete clears it.
                fontSpriteScript = gameObject.GetComponent<bsFontSpriteScript>();
            }
            return fontSpriteScript;
        }
    }

    /// <summary>
    /// TextMeshデータを取得する
    /// </summary>
    /// <value>The text mesh.</value>
    public TextMesh TextMeshData {
        get {
            return FontSpriteScript.TextMeshData;
        }
    }
    
    public int FontSize {
        get {
            return FontSpriteScript.FontSize;
        }
        set {
            FontSpriteScript.FontSize = value;
        }
    }
    
    public int width {
        get {
            // Bounds are in world units, scaled by 100; for example, 1.28 gives 128. Fractions are
            // truncated by the int cast.
            return (int)(gameObject.GetComponent<Renderer> ().bounds.size.x * 100);
        }
    }
    
    public int height {
        get {
            return (int)(gameObject.GetComponent<Renderer> ().bounds.size.y * 100);
        }
    }

    public string text {
        get {
            return FontSpriteScript.text;
        }
        set {
            FontSpriteScript.text = value;
        }
    }

    public Color color {
        get {
            return FontSpriteScript.color;
        }
        set {
            FontSpriteScript.color = value;
        }
    }
    
    public bool isShadow {
        get {
            return FontSpriteScript.isShadow;
        }
    }

    override public void Delete() {
        base.Delete();
        // Without this reset the cached component would still point at the deleted object after
        // base.Delete.
        fontSpriteScript = null;
    }
    /// <summary>
    /// ゲームオブジェクト作成
    /// </summary>
    /// <param name="parentObject">親オブジェクト</param>
    public void CreateFontSprite(GameObject parentObject) {
        // gameObject is assigned before text and colour are set, because those setters reach the
        // component through FontSpriteScript.
        gameObject = (GameObject)MonoBehaviour.Instantiate ((GameObject)Resources.Load ("BaseScript/Prefab/bsFontSpritePrefab"));
        gameObject.name = "bsFontSprite";
        text = "FontSprite";
        parent = parentObject;
        color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        isLocalPosition = true;
        // The position is assigned after isLocalPosition is set, which places the sprite at
        // (0,0,0) under that setting.
        position = new Vector3(0.0f, 0.0f, 0.0f);
    }

    /// <summary>
    /// ゲームオブジェクト影作成処理
    /// </summary>
    /// <param name="pos">影を落とす位置</param>
    public void CreateShadowFontSprite(Vector2 pos) {
        FontSpriteScript.CreateShadow (pos);
    }
}

/*
 * Draws a circular gauge from four named child sprites: a left and a right half of one texture,
 * each paired with a mask drawn one sorting step below. The filled share is p = GaugeValue /
 * GaugeValueMax × MaxAngle / 360. UpdateGauge turns that share into mask rotations and hides one
 * mask for the first half. Setters clamp their value and cascade: size changes go through
 * UpdateSprite to UpdateGauge, and GaugeValueMax re-applies GaugeValue. Start applies the texture
 * and then reassigns isSpinRight to set up depth and draw the initial gauge.
 */
using UnityEngine;

/// <summary>
/// bsCircleGauge処理クラス
/// </summary>
[ExecuteInEditMode]
public class bsCircleGaugeScript : bsGameObjectScript {
    /// <summary>
    /// ソートオーダー
    /// </summary>
    /// <value>The sorting order.</value>
    public override int SortingOrder {
        get {
            // Only the right sprite is read, because the setter keeps all four parts in step.
            return RightSprite.SortingOrder;
        }
        set {
            LeftSprite.SortingOrder = RightSprite.SortingOrder = value;
            // The masks sit one sorting step below the halves they pair with.
            LeftMask.SortingOrder = RightMask.SortingOrder = value - 1;
        }
    }

    /// <summary>
    /// 画像
    /// </summary>
    [SerializeField]
    private Texture2D texture;

    /// <summary>
    /// 画像
    /// </summary>
    /// <value>The source texture.</value>
    public Texture2D SrcTexture {
        get {
            return texture;
        }
    }
    
    /// <summary>
    /// bsテクスチャ設定
    /// </summary>
    [SerializeField]
    private bsTextureSettingScript textureSetting;
    
    /// <summary>
    /// bsテクスチャ設定
    /// </summary>
    /// <value>The bs texture setting.</value>
    public bsTextureSettingScript TextureSetting {
        get {
            return textureSetting;
        }
        set {
            textureSetting = value;
        }
    }
    
    /// <summary>
    /// 画像の描画幅
    /// </summary>
    [SerializeField]
    private int circleWidth = 100;

    /// <summary>
    /// 画像の描画幅
    /// </summary>
    /// <value>The width.</value>
    public int CircleWidth {
        get {
            return circleWidth;
        }
        set {
            circleWidth = value;
            UpdateSprite();
        }
    }

    /// <summary>
    /// 画像の描画高さ
    /// </summary>
    [SerializeField]
    private int circleHeight = 100;

    /// <summary>
    /// 画像の描画高さ
    /// </summary>
    /// <value>The height.</value>
    public int CircleHeight {
        get {
            return circleHeight;
        }
        set {
            circleHeight = value;
            UpdateSprite();
        }
    }

    /// <summary>
    /// 最大角度
    /// </summary>
    [SerializeField]
    private int maxAngle = 360;

    /// <summary>
    /// 最大角度
    /// </summary>
    /// <value>The max angle.</value>
    public int MaxAngle {
        get {
            return maxAngle;
        }
        set {
            maxAngle = value;
            // Clamped to 0–360; for example, 400 becomes 360 and -10 becomes 0.
            if (maxAngle > 360) {
                maxAngle = 360;
            } else if (maxAngle < 0) {
                maxAngle = 0;
            }
            UpdateGauge();
        }
    }

    /// <summary>
    /// 右回転
    /// </summary>
    [SerializeField]
    private bool spinRight = true;

    /// <summary>
    /// 右回転
    /// </summary>
    /// <value><c>true</c> if is spin right; otherwise, <c>false</c>.</value>
    public bool isSpinRight {
        get {
            return spinRight;
        }
        set {
            spinRight = value;
            // The left pair or the right pair moves to z = -1 depending on direction. Both masks
            // are reactivated so that UpdateGauge can decide again which one to hide.
            if (spinRight) {
                LeftMask.z = -1;
                LeftSprite.z = -1;
                RightMask.z = 0;
                RightSprite.z = 0;
            } else {
                LeftMask.z = 0;
                LeftSprite.z = 0;
                RightMask.z = -1;
                RightSprite.z = -1;
            }
            LeftMask.ActiveObject = true;
            RightMask.ActiveObject = true;
            UpdateGauge ();
        }
    }

    /// <summary>
    /// 最大ゲージ値
    /// </summary>
    [SerializeField]
    private int gaugeValueMax = 100;

    /// <summary>
    /// 最大ゲージ値
    /// </summary>
    /// <value>The gauge value max.</value>
    public int GaugeValueMax {
        get {
            return gaugeValueMax;
        }
        set {
            gaugeValueMax = value;
            // A minimum of 1 keeps the division in UpdateGauge from dividing by zero.
            if (gaugeValueMax < 1) {
                gaugeValueMax = 1;
            }
            // Assigning the current value again re-clamps it to the new maximum and redraws. For
            // example, value 80 with the max set to 50 becomes 50.
            GaugeValue = gaugeValue;
        }
    }

    /// <summary>
    /// ゲージ値
    /// </summary>
    [SerializeField]
    private int gaugeValue = 100;

    /// <summary>
    /// ゲージ値
    /// </summary>
    /// <value>The gauge value.</value>
    public int GaugeValue {
        get {
            return gaugeValue;
        }
        set {
            gaugeValue = value;
            // Clamped to the range 0 through GaugeValueMax.
            if (gaugeValue < 0) {
                gaugeValue = 0;
            } else if (gaugeValue > GaugeValueMax) {
                gaugeValue = GaugeValueMax;
            }
            UpdateGauge();
        }
    }
    
    /// <summary>
    /// 色
    /// </summary>
    [SerializeField]
    private Color circleColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    
    /// <summary>
    /// 色
    /// </summary>
    /// <value>The color.</value>
    public Color color {
        get {
            return circleColor;
        }
        set {
            circleColor = value;
            RightSprite.color = circleColor;
            LeftSprite.color = circleColor;
        }
    }

    /// <summary>
    /// 右スプライトコンポーネント
    /// </summary>
    /// <value>The right sprite.</value>
    private bsSpriteScript RightSprite {
        get {
            // Each access runs transform.Find and GetComponent again. If the named child is
            // missing, GetComponent is called on null and throws.
            return transform.Find ("_RightSprite").GetComponent<bsSpriteScript> ();
        }
    }

    /// <summary>
    /// 左スプライトコンポーネント
    /// </summary>
    /// <value>The left sprite.</value>
    private bsSpriteScript LeftSprite {
        get {
            return transform.Find ("_LeftSprite").GetComponent<bsSpriteScript> ();
        }
    }

    /// <summary>
    /// 右マスクコンポーネント
    /// </summary>
    /// <value>The right mask.</value>
    private bsSpriteScript RightMask {
        get {
            return transform.Find ("_RightMask").GetComponent<bsSpriteScript> ();
        }
    }

    /// <summary>
    /// 左マスクコンポーネント
    /// </summary>
    /// <value>The left mask.</value>
    private bsSpriteScript LeftMask {
        get {
            return transform.Find ("_LeftMask").GetComponent<bsSpriteScript> ();
        }
    }
    
    /// <summary>
    /// スプライト更新
    /// </summary>
    private void UpdateSprite() {
        RightSprite.width = CircleWidth;
        RightSprite.height = CircleHeight;
        // Each mask is a square of 1.42 times the larger side; for example, 100×80 gives 142×142.
        // A square that size still spans the sprite's diagonal when rotated.
        RightMask.width = (int)(Mathf.Max (CircleWidth, CircleHeight) * 1.42f);
        RightMask.height = (int)(Mathf.Max (CircleWidth, CircleHeight) * 1.42f);
        
        LeftSprite.width = CircleWidth;
        LeftSprite.height = CircleHeight;
        LeftMask.width = (int)(Mathf.Max (CircleWidth, CircleHeight) * 1.42f);
        LeftMask.height = (int)(Mathf.Max (CircleWidth, CircleHeight) * 1.42f);
        
        UpdateGauge ();
    }
    
    /// <summary>
    /// ゲージ更新
    /// </summary>
    private void UpdateGauge() {
        // For example, value 50 with max 100 and MaxAngle 360 gives p = 0.5; with MaxAngle 180 it
        // gives 0.25.
        float p = (float)GaugeValue / (float)GaugeValueMax * ((float)MaxAngle / 360.0f);
        
        // Up to half full, one mask is hidden and the other rotates. For example, with p = 0.25
        // and spinning right, LeftMask turns to -90 degrees.
        if (p <= 0.5f) {
            if (isSpinRight) {
                RightMask.ActiveObject = false;
                LeftMask.SetSpin (-360.0f * (0.5f - p));
            } else {
                LeftMask.ActiveObject = false;
                RightMask.SetSpin (360.0f * (0.5f - p));
            }
        } else {
            // Past half, the first mask is reset to 0 and the second turns by the whole fraction.
            // For example, with p = 0.75 and spinning right, RightMask turns to 270 degrees.
            if (isSpinRight) {
                LeftMask.SetSpin (0.0f);
                RightMask.ActiveObject = true;
                RightMask.SetSpin (360.0f * p);
            } else {
                RightMask.SetSpin (0.0f);
                LeftMask.ActiveObject = true;
                LeftMask.SetSpin (-360 * p);
            }
        }
    }
    
    /// <summary>
    /// テクスチャ割り当て
    /// </summary>
    /// <param name="texture">テクスチャ</param>
    public void SetTexture(Texture2D texture) {
        // The settings asset is dropped only when a different texture is given, so passing the
        // current texture keeps it.
        if (this.texture != texture) {
            textureSetting = null;
        }
        this.texture = texture;
        RightSprite.SetTexture (texture);
        // The right sprite shows the right half of the texture and the left sprite the left half.
        // Both widths come from RightSprite's texture, so the halves meet at the centre.
        RightSprite.SetUV (RightSprite.TextureWidth / 2, 0, RightSprite.TextureWidth / 2, RightSprite.TextureHeight, false);
        LeftSprite.SetTexture (texture);
        LeftSprite.SetUV (0, 0, RightSprite.TextureWidth / 2, RightSprite.TextureHeight, false);
        
        UpdateSprite ();
    }
    
    /// <summary>
    /// テクスチャ割り当て
    /// </summary>
    /// <param name="texture">テクスチャ</param>
    public void SetTexture(bsTextureSettingScript texture) {
        // A null settings asset clears the plain texture too; otherwise the plain texture becomes
        // the asset's texture.
        textureSetting = texture;
        if (texture == null) {
            this.texture = null;
        } else {
            this.texture = texture.texture;
        }
        RightSprite.SetTexture (textureSetting);
        RightSprite.SetUV (RightSprite.TextureWidth / 2, 0, RightSprite.TextureWidth / 2, RightSprite.TextureHeight, false);
        LeftSprite.SetTexture (textureSetting);
        LeftSprite.SetUV (0, 0, RightSprite.TextureWidth / 2, RightSprite.TextureHeight, false);
        
        UpdateSprite ();
    }
    
    /// <summary>
    /// 解放
    /// </summary>
    private void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Hides the four generated children in the Hierarchy, so only the gauge object itself is shown
    /// there.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        RightSprite.transform.hideFlags = HideFlags.HideInHierarchy;
        LeftSprite.transform.hideFlags = HideFlags.HideInHierarchy;
        RightMask.transform.hideFlags = HideFlags.HideInHierarchy;
        LeftMask.transform.hideFlags = HideFlags.HideInHierarchy;
    }

    protected override void Start()
    {
        // The settings asset is applied only while playing; in edit mode the plain texture is used
        // instead.
        base.Start();
        
        // textureデータの読み込み
        if (textureSetting != null && Application.isPlaying) {
            SetTexture (textureSetting);
        } else {
            SetTexture (texture);
        }
        // Assigning the value to itself runs the setter, which sets mask depth and activity and
        // draws the initial gauge.
        isSpinRight = isSpinRight;
    }

    protected override void Update()
    {
        base.Update();
    }
}

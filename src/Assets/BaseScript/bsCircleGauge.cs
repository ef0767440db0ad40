/*
 * Wraps a circle-gauge GameObject so that callers work through plain properties. Every property
 * and SetTexture forward to the bsCircleGaugeScript on that object, which clamps the values and
 * redraws. CreateCircleGauge (or assigning gameObject) has to happen first, because every member
 * goes through GaugeScript.
 */
using UnityEngine;

/// <summary>
/// bsCircleGauge登録・操作用クラス
/// </summary>
public class bsCircleGauge : bsGameObject {

    override public GameObject gameObject {
        get {
            return base.gameObject;
        }
        set {
            base.gameObject = value;
        }
    }
    
    private bsCircleGaugeScript gaugeScript;

    public bsCircleGaugeScript GaugeScript {
        get {
            // The component is looked up on first use and then cached, so it stays bound to the
            // component found first even if gameObject is later replaced.
            if (gaugeScript == null) {
                gaugeScript = gameObject.GetComponent<bsCircleGaugeScript>();
            }
            return gaugeScript;
        }
    }

    /// <summary>
    /// Forwards to the gauge script, which gives both halves this order and puts the masks one
    /// below.
    /// </summary>
    public override int SortingOrder {
        get {
            return GaugeScript.SortingOrder;
        }
        set {
            GaugeScript.SortingOrder = value;
        }
    }

    public int width {
        get {
            return GaugeScript.CircleWidth;
        }
        set {
            GaugeScript.CircleWidth = value;
        }
    }
    
    public int height {
        get {
            return GaugeScript.CircleHeight;
        }
        set {
            GaugeScript.CircleHeight = value;
        }
    }

    /// <summary>
    /// The gauge script clamps this to 0–360 and redraws.
    /// </summary>
    public int MaxAngle {
        get {
            return GaugeScript.MaxAngle;
        }
        set {
            GaugeScript.MaxAngle = value;
        }
    }
    
    public int GaugeValueMax {
        get {
            return GaugeScript.GaugeValueMax;
        }
        set {
            GaugeScript.GaugeValueMax = value;
        }
    }
    
    /// <summary>
    /// The gauge script clamps this to 0 through GaugeValueMax and redraws.
    /// </summary>
    public int GaugeValue {
        get {
            return GaugeScript.GaugeValue;
        }
        set {
            GaugeScript.GaugeValue = value;
        }
    }

    /// <summary>
    /// 色データセット
    /// </summary>
    /// <value>色</value>
    public Color color {
        get {
            return GaugeScript.color;
        }
        set {
            GaugeScript.color = value;
        }
    }
    
    public bool isSpinRight {
        get {
            return GaugeScript.isSpinRight;
        }
        set {
            GaugeScript.isSpinRight = value;
        }
    }

    /// <summary>
    /// テクスチャ割り当て
    /// </summary>
    /// <param name="texture">テクスチャ</param>
    public void SetTexture(Texture2D texture) {
        GaugeScript.SetTexture (texture);
    }

    /// <summary>
    /// テクスチャ割り当て
    /// </summary>
    /// <param name="texture">テクスチャ</param>
    public void SetTexture(bsTextureSettingScript texture) {
        GaugeScript.SetTexture (texture);
    }

    /// <summary>
    /// ゲームオブジェクト作成
    /// </summary>
    /// <param name="parent">親オブジェクト</param>
    public void CreateCircleGauge(GameObject parent) {
        // Instantiates the gauge prefab under the given parent through bsWindow.CreatePrefab and
        // stores it as this wrapper's object.
        gameObject = bsWindow.CreatePrefab (parent, "BaseScript/Prefab/bsCircleGauge", "bsCircleGauage");
    }
}

/*
 * Turns touch statuses passed to OnbsTouch into visual feedback on the bsSpriteScript of the same
 * GameObject. On the first status of a press it records the sprite's colour, scale and rotation
 * and applies PushColor, PushSize and PushSpin. In Touch mode it also swaps in the push texture
 * while the press lasts. In Change mode each finished press toggles between the original and the
 * changed texture. OnbsTouchEnd and ReturnSprite put back what was recorded, and LateUpdate clears
 * an End status at the end of the frame. With CheckStartTouch set, a press only counts if a Start
 * status reached this button.
 */
using UnityEngine;

/// <summary>
/// bsButton処理クラス
/// </summary>
public class bsButton : MonoBehaviour
{
    /// <summary>
    /// Spriteの取得
    /// </summary>
    /// <value>The sprite.</value>
    public bsSpriteScript sprite
    {
        get {
            // GetComponent runs on every access, and the result is null when the object has no
            // bsSpriteScript, so each method checks for null before touching the sprite.
            return gameObject.GetComponent<bsSpriteScript>();
        }
    }
    
    /// <summary>
    /// ボタン時のスプライトの変化
    /// </summary>
    [SerializeField]
    private bsButtonSpriteChangeType spriteChangeType;

    /// <summary>
    /// スプライトの変更設定
    /// </summary>
    /// <value>The type of the sprite change.</value>
    public bsButtonSpriteChangeType SpriteChangeType {
        get {
            return spriteChangeType;
        }
        set {
            spriteChangeType = value;
        }
    }

    /// <summary>
    /// プッシュ時の画像
    /// </summary>
    [SerializeField]
    private Texture2D pushSprite; 

    /// <summary>
    /// プッシュ時の画像
    /// </summary>
    /// <value>The push sprite.</value>
    public Texture2D PushSprite {
        get {
            return pushSprite;
        }
        set {
            pushSprite = value;
        }
    }

    /// <summary>
    /// プッシュ時のサイズ
    /// </summary>
    [SerializeField]
    private Vector2 pushSize = new Vector2(1, 1);

    /// <summary>
    /// プッシュ時のサイズ
    /// </summary>
    /// <value>The push scale.</value>
    public Vector2 PushSize {
        get {
            return pushSize;
        }
        set {
            pushSize = value;
        }
    }

    /// <summary>
    /// プッシュ時の回転量
    /// </summary>
    [SerializeField]
    private Vector3 pushSpin = new Vector3(0, 0, 0);

    /// <summary>
    /// プッシュ時の回転量
    /// </summary>
    /// <value>The push spin.</value>
    public Vector3 PushSpin {
        get {
            return pushSpin;
        }
        set {
            pushSpin = value;
        }
    }

    /// <summary>
    /// プッシュ時のテクスチャ設定
    /// </summary>
    [SerializeField]
    private bsTextureSettingScript pushSetting;

    /// <summary>
    /// プッシュ時のテクスチャ設定
    /// </summary>
    /// <value>The push setting.</value>
    public bsTextureSettingScript PushSetting {
        get {
            return pushSetting;
        }
        set {
            pushSetting = value;
        }
    }

    /// <summary>
    /// ボタンフラグ
    /// </summary>
    [SerializeField]
    private bool buttonFlag = true;

    /// <summary>
    /// ボタンフラグ
    /// </summary>
    /// <value><c>true</c> if is button; otherwise, <c>false</c>.</value>
    public bool isButton {
        get {
            return buttonFlag;
        }
        set {
            buttonFlag = value;
        }
    }

    /// <summary>
    /// プッシュ時のカラー
    /// </summary>
    [SerializeField]
    private Color pushColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    /// <summary>
    /// プッシュ時のカラー
    /// </summary>
    /// <value>The push color.</value>
    public Color PushColor {
        get {
            return pushColor;
        }
        set { 
            pushColor = value;
        }
    }

    /// <summary>
    /// 変更時のカラー
    /// </summary>
    [SerializeField]
    private Color spriteColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    /// <summary>
    /// 変更時のカラー
    /// </summary>
    /// <value>The sprite color.</value>
    public Color SpriteColor {
        get {
            return spriteColor;
        }
        set { 
            spriteColor = value;
            // The colour is only pushed to the sprite while the changed texture is shown; in the
            // unchanged state the new value waits until ChangeSprite applies it.
            if (isChangeSprite && sprite != null) {
                sprite.color = spriteColor;
            }
        }
    }

    /// <summary>
    /// プッシュ時の画像と差し替えるテクスチャID
    /// </summary>
    [SerializeField]
    private string textureSettingSliceID = "0";

    /// <summary>
    /// プッシュ時の画像と差し替えるテクスチャID
    /// </summary>
    /// <value>The push sprite.</value>
    public string TextureSettingSliceID {
        get {
            return textureSettingSliceID;
        }
        set {
            textureSettingSliceID = value;
        }
    }

    /// <summary>
    /// プッシュ時の画像のTU
    /// </summary>
    [SerializeField]
    private int pushTU;

    /// <summary>
    /// プッシュ時の画像のTU
    /// </summary>
    /// <value>The push TU.</value>
    public int PushTU {
        get {
            return pushTU;
        }
        set {
            pushTU = value;
        }
    }

    /// <summary>
    /// プッシュ時の画像のTV
    /// </summary>
    [SerializeField]
    private int pushTV;

    /// <summary>
    /// プッシュ時の画像のTV
    /// </summary>
    /// <value>The push TV.</value>
    public int PushTV {
        get {
            return pushTV;
        }
        set {
            pushTV = value;
        }
    }

    /// <summary>
    /// 開始タッチチェック
    /// </summary>
    [SerializeField]
    private bool checkStartTouch;

    /// <summary>
    /// 開始タッチチェック
    /// </summary>
    /// <value><c>true</c> if check start touch; otherwise, <c>false</c>.</value>
    public bool CheckStartTouch {
        get {
            return checkStartTouch;
        }
        set {
            checkStartTouch = value;
        }
    }

    /// <summary>
    /// タッチステータス
    /// </summary>
    bsTouchStatus touchStatus;

    /// <summary>
    /// タッチステータス
    /// </summary>
    /// <value>The touch status.</value>
    public bsTouchStatus TouchStatus {
        get {
            // With CheckStartTouch set, an End that was not preceded by a Start on this button
            // reads as None. A touch that began elsewhere and was released over the button
            // therefore does not count.
            if (touchStatus == bsTouchStatus.End && CheckStartTouch) {
                if (isStartTouch) {
                    return bsTouchStatus.End;
                }
                return bsTouchStatus.None;
            } else {
                return touchStatus;
            }
        }
    }

    /// <summary>
    /// カラーベース
    /// </summary>
    private Color baseColor;

    /// <summary>
    /// 変更前の画像
    /// </summary>
    private Texture2D baseSprite;

    /// <summary>
    /// 変更前の設定ファイル
    /// </summary>
    private bsTextureSettingScript baseSetting;

    /// <summary>
    /// 変更前のTU
    /// </summary>
    private int baseTU;

    /// <summary>
    /// 変更前のTV
    /// </summary>
    private int baseTV;

    /// <summary>
    /// The sprite's free-slice ID saved by ChangeSprite, written back by ReturnSprite when the
    /// restored settings use FreeSlice.
    /// </summary>
    private string baseTextureSettingSliceID;

    /// <summary>
    /// 変更前のサイズ
    /// </summary>
    private Vector3 basePushSize = Vector3.zero;

    /// <summary>
    /// 変更前の回転量
    /// </summary>
    private Quaternion basePushSpin = new Quaternion();

    /// <summary>
    /// スプライト変更フラグ
    /// </summary>
    private bool isChangeSprite;

    /// <summary>
    /// Set when a Start status arrives and cleared in LateUpdate after an End; CheckStartTouch and
    /// the Change-mode toggle read it.
    /// </summary>
    private bool isStartTouch;

    /// <summary>
    /// ディセーブル
    /// </summary>
    private void OnDisable()
    {

        if (bsWindow.isQuit){
            return;
        }
        
        // Only during play: disabling the button in the middle of a press runs the end-of-touch
        // restore, so the sprite is not left in its pushed look.
        if (Application.isPlaying) {
            OnbsTouchEnd ();
        }
    }

    /// <summary>
    /// イネーブル
    /// </summary>
    private void OnEnable()
    {
    }

    /// <summary>
    /// スプライトを変更前の状態に戻す
    /// </summary>
    private void ReturnSprite() {
        // Only a change made by ChangeSprite is undone; the isChangeSprite guard makes repeated
        // calls do nothing.
        if (!isButton || sprite == null || !isChangeSprite) {
            return;
        }
        isChangeSprite = false;
        // ChangeSprite records either the settings asset or the plain texture, never both, so
        // exactly one branch matches what was there before.
        if (baseSetting != null) {
            sprite.SetTexture (baseSetting);
        } else if (baseSprite != null) {
            sprite.SetTexture (baseSprite);
        }
        // How the UV is restored depends on the slice type of the settings now on the sprite:
        // FreeSlice takes the saved ID, other types take the saved TU/TV grid cell.
        if (sprite.SettingScript != null) {
            if (sprite.SettingScript.SliceType == bsSliceType.FreeSlice) {
                sprite.TextureSettingSliceID = baseTextureSettingSliceID;
            } else {
                sprite.SetUV (baseTU, baseTV);
            }
        }
    }

    /// <summary>
    /// スプライトを変更済みの状態に変え
    /// </summary>
    private void ChangeSprite() {
        // The guard keeps the base values from being captured twice; a second capture would store
        // the pushed texture as the original.
        if (!isButton || sprite == null || isChangeSprite) {
            return;
        }
        isChangeSprite = true;
        
        // The base state is read before anything is swapped, since the calls below overwrite these
        // sprite values.
        baseTU = sprite.TextureTU;
        baseTV = sprite.TextureTV;
        baseTextureSettingSliceID = sprite.TextureSettingSliceID;
        
        if (sprite.SettingScript != null) {
            baseSetting = sprite.SettingScript;
            baseSprite = null;
        } else  {
            baseSetting = null;
            baseSprite = sprite.texture;
        }

        // PushSetting wins over PushSprite. If neither is set the texture stays as it is, and in
        // Change mode only the colour changes.
        if (PushSetting != null) {
            sprite.SetTexture (PushSetting);
            if (PushSetting.SliceType == bsSliceType.FreeSlice) {
                sprite.TextureSettingSliceID = TextureSettingSliceID;
            } else {
                sprite.SetUV (PushTU, PushTV);
            }
        } else if (PushSprite != null) {
            sprite.SetTexture (PushSprite);
        }
        
        if (SpriteChangeType == bsButtonSpriteChangeType.Change) {
            sprite.color = SpriteColor;
        }
    }

    /// <summary>
    /// タッチ時の呼び出し
    /// </summary>
    /// <param name="status">ステータス</param>
    private void OnbsTouch(bsTouchStatus status) {

        // isStartTouch stays true until LateUpdate clears it after the End of this press.
        if (status == bsTouchStatus.Start) {
            isStartTouch = true;
        }

		// Only the first status after None (the press beginning) applies the pushed look, so later
		// statuses of the same press do not reapply it.
		if (touchStatus == bsTouchStatus.None) {
            if (!CheckStartTouch || isStartTouch) {
                // 変化前の保存
                if (sprite != null) {
                    // Base values are captured only while the original texture is shown, so scale
                    // and rotation are always worked out from the unpushed state and do not build
                    // up. For example, a base scale of (2,2,1) with PushSize (0.9,0.9) gives
                    // (1.8,1.8,1) on every press.
                    if (!isChangeSprite) {
                        baseColor = sprite.color;
                        basePushSize = sprite.gameObject.transform.localScale;
                        basePushSpin = sprite.gameObject.transform.localRotation;
                    }
                    
                    // 変更後のスケーリングと回転
                    sprite.color = PushColor;
                    sprite.gameObject.transform.localScale = Vector3.Scale(basePushSize, new Vector3(PushSize.x, PushSize.y, 1));
                    // The rotation is reset to the base before PushSpin is added, so repeated
                    // presses do not keep turning the sprite further.
                    sprite.gameObject.transform.localRotation = basePushSpin;
                    sprite.gameObject.transform.Rotate(PushSpin);
                }
                
                if (SpriteChangeType == bsButtonSpriteChangeType.Touch) {
                    ChangeSprite();
                }
            }
            
            touchStatus = bsTouchStatus.Start;
        } else {
            
            // In Change mode, releasing a valid press toggles the texture. The changed state then
            // persists until the next release.
            if (status == bsTouchStatus.End && SpriteChangeType == bsButtonSpriteChangeType.Change) {
                if (isStartTouch || !CheckStartTouch) {
                    // ボタン変更フラグや開始連動フラグ
                    if (!isChangeSprite) {
                        ChangeSprite();
                    } else {
                        ReturnSprite();
                    }
                }
            }  
            
            // An End stored here stays readable for the rest of the frame; LateUpdate turns it
            // back into None.
            touchStatus = status;
        }
    }
    
    /// <summary>
    /// タッチ終了時の呼び出し
    /// </summary>
    private void OnbsTouchEnd()
    {
        // In Change mode the method only restores the look and returns early: touchStatus is not
        // reset here, and no toggle takes place. A sprite that shows the changed texture gets
        // SpriteColor back. Otherwise colour, scale and rotation return to the saved base.
        if (SpriteChangeType == bsButtonSpriteChangeType.Change) {
            if (sprite != null) {
                if (isChangeSprite) {
                    sprite.color = SpriteColor;
                } else {
                    sprite.color = baseColor;
                    sprite.gameObject.transform.localScale = basePushSize;
                    sprite.gameObject.transform.localRotation = basePushSpin;
                }
            }
            return;
        }
        
        // Other modes end the press fully: the status returns to None and the recorded colour,
        // scale and rotation are put back.
        touchStatus = bsTouchStatus.None;
        
        if (sprite != null) {
            sprite.color = baseColor;
            sprite.gameObject.transform.localScale = basePushSize;
            sprite.gameObject.transform.localRotation = basePushSpin;
        }

        // Touch mode undoes the texture swap made when the press began.
        if (SpriteChangeType == bsButtonSpriteChangeType.Touch) {
            ReturnSprite();
        } else if (SpriteChangeType == bsButtonSpriteChangeType.Change) {
            if (!isChangeSprite) {
                ChangeSprite();
            } else {
                ReturnSprite();
            }
        }
    }

    /// <summary>
    /// 開始呼び出し
    /// </summary>
    private void Awake()
    {
        // Captures an initial base state, so OnbsTouchEnd (for example from OnDisable) has values
        // to restore even if no press ever happened.
        if(sprite != null){
            baseColor = sprite.color;
            basePushSize = sprite.gameObject.transform.localScale;;
            basePushSpin = sprite.gameObject.transform.localRotation;;
        }
    }

    /// <summary>
    /// アップデート
    /// </summary>
	private void Update()
    {
    }

    /// <summary>
    /// アップデート
    /// </summary>
	void LateUpdate()
    {
        // Clearing an End only here leaves it visible to reads of TouchStatus later in the same
        // frame. It also resets isStartTouch for the next press.
        if (touchStatus == bsTouchStatus.End) {
            isStartTouch = false;
            touchStatus = bsTouchStatus.None;
        }
    }
}

/*
 * Steps a sprite through a run of cells in its texture grid. How long each cell shows comes from
 * frame data found by name in the sprite's texture setting. The sprite script is taken in Awake,
 * the frame data in Start, and Update advances the frames only in play mode when autoAnimation is
 * on.
 */
using UnityEngine;

/// <summary>
/// パターンに沿ったアニメーションの機能を提供します。
/// </summary>
public class bsSpriteAutoAnimationScript : MonoBehaviour
{
	private bsSpriteScript sprite;
	/// <summary>
	/// Tried first as an animation name. If that fails, it is parsed as an integer index.
	/// </summary>
	[SerializeField] private string animationFrameDataName = "0"; // アニメーションフレーム
	
	private int animationFrameDataNo;
	
	[SerializeField] private int animationSpeed = 1;
	[SerializeField] private bool loop = true;
	[SerializeField] private bool autoAnimation = false; // 自動アニメーション
	[SerializeField] private int animationStart = 0; // アニメーションする最初の画像
	[SerializeField] private int animationCount = 0; // アニメーションする画像の数
	[SerializeField] private bool animationResetTurn = false;
	[SerializeField] private bool animationIsX = false;

	private int animationIndex;
	private bool animationFront = true;
	/// <summary>
	/// A counter in tenths of a frame, compared against the frame data after dividing by 10.
	/// </summary>
	private int animationFrameCount = 0;

	private bsSpriteAnimationFrameCount animationFrameData; //フレーム情報
	
	public string AnimationFrameDataName {
		set {
			animationFrameDataName = value;
		}
		get {
			return animationFrameDataName;
		}
	}
	
	public int AnimationFrameDataNo {
		set {
			animationFrameDataNo = value;
		}
		get {
			return animationFrameDataNo;
		}
	}
	
	public bool AutoAnimation {
		set {
			autoAnimation = value;
		}
		get {
			return autoAnimation;
		}
	}
	
	public int AnimationStart {
		set {
			animationStart = value;
		}
		get {
			return animationStart;
		}
	}
	
	public int AnimationCount {
		set {
			animationCount = value;
		}
		get {
			return animationCount;
		}
	}
	
	public int AnimationSpeed {
		set {
			animationSpeed = value;
		}
		get {
			return animationSpeed;
		}
	}
	
	public bool isLoop {
		set {
			loop = value;
		}
		get {
			return loop;
		}
	}
	
	public bool AnimationResetTurn {
		set {
			animationResetTurn = value;
		}
		get {
			return animationResetTurn;
		}
	}
	
	public bool AnimationIsX {
		set {
			animationIsX = value;
		}
		get {
			return animationIsX;
		}
	}

	/// <summary>
	/// Starts horizontal animation at once from cell start with count cells, resetting direction
	/// and timing. It relies on Awake having found the sprite.
	/// </summary>
	public void SetAutoAnimationX(int start, int count, bool ResetTurn) {
		animationIsX = true;
		autoAnimation = true;
		animationFront = true;
		animationFrameCount = 0;
		animationStart = start;
		animationIndex = animationStart;
		animationCount = count;
		animationResetTurn = ResetTurn;

		sprite.SetUV (start);
	}

	
	private void AutoAnimationUpdate() {
		if (animationFrameData == null) {
			return;
		}
		// A positive speed adds 10×speed per frame. A negative speed adds 10/|speed| with integer
		// division, so -2 adds 5, -20 adds 0, and speed 0 never advances.
		if (AnimationSpeed < 0) {
			animationFrameCount += 10 / -AnimationSpeed;
		} else {
			animationFrameCount += 10 * AnimationSpeed;
		}
		// The current cell's display length is looked up by [TV, TU]. For example, at speed 2 and
		// a length of 4, the counter reaches 40 after two frames, and 40/10 = 4 switches the cell.
		if (animationFrameData[sprite.TextureTV, sprite.TextureTU] <= animationFrameCount/10) {
			animationFrameCount = 0;
			if (animationIsX) {
				if (animationFront) {
					++animationIndex;
					// Past the last cell the index steps back by 2. Then the object is destroyed
					// if not looping, turned backward if ResetTurn is set, or sent back to start.
					if(animationIndex >= animationStart+animationCount) {
						animationIndex -= 2;
						if(!isLoop) {
							Destroy(sprite.gameObject);
						} else {
							if (AnimationResetTurn) {
								animationFront = false;
							} else {
								animationIndex = animationStart;
							}
						}
					}
				} else {
					--animationIndex;
					// For start 0 and count 4, the ping-pong order is 0,1,2,3,2,1,0,1 and so on.
					if(animationIndex <= animationStart) {
						animationFront = true;
						animationIndex = animationStart;
					}
				}
			}
			// Without animationIsX the index never changes and the same cell is set again.
			sprite.SetUV (animationIndex);
		}
	}
	
	// Use this for initialization
	public void Awake () {
		sprite = gameObject.GetComponent<bsSpriteScript>();
	}
	
	void Start() {
		// Frame data is only loaded in play mode with a texture setting. Otherwise it stays null,
		// and AutoAnimationUpdate returns without doing anything.
		if (Application.isPlaying && sprite.SettingScript != null) {
			
			animationFrameData = sprite.SettingScript.GetAnimationData(AnimationFrameDataName);
			if (animationFrameData == null) {
				int no = 0;		
				if (int.TryParse(AnimationFrameDataName, out no)) {
					animationFrameData = sprite.SettingScript.GetAnimationData(no);
				}
			}
		}
		animationIndex = animationStart;
	}
	
	// Update is called once per frame
	void Update () {
		if (Application.isPlaying && autoAnimation) {
			AutoAnimationUpdate();
		}
	}
}

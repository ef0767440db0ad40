/*
 * Makes a sprite act as a line segment between two 2D points. The sprite's height becomes the
 * distance between them, and its spin points it from start to end. Because it runs in edit mode,
 * Update rebuilds the line whenever the transform is marked changed, so editor moves stay
 * consistent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class bsLineSpriteScript : bsSpriteScript {
	[SerializeField] private Vector2 endPoint = new Vector2 (0, 0);

	public Vector2 EndPoint {
		get {
			return endPoint;
		}
		set {
			// Setting the end point goes through SetEndPosition, so the size and spin are rebuilt,
			// not just the field.
			SetEndPosition(value);
		}
	}
	
	public void SetPosition(Vector2 start, Vector2 end) {
		// The width is kept and the height becomes the length. For example, (0,0) to (0,10) gives
		// height 10.
		SetSize(new Vector2(width, Mathf.Abs(Vector2.Distance(start, end))));
		// Atan2 takes (dx, dy), so the angle is measured from the +Y axis, and 57.29578 converts
		// radians to degrees. For (0,0) to (0,10) the angle is 0, plus 180, which gives 180.
		float f = Mathf.Atan2(end.x - start.x, end.y - start.y) * 57.29578f + 180;
		SetSpin(f);

		position = start;
		endPoint = end;

		// Marks the transform changed, so the next Update rebuilds the line once more from
		// position and endPoint.
		gameObject.transform.hasChanged = true;
	}
	
	public void SetPosition(Vector2 start) {
		SetPosition (start, EndPoint);
	}
	
	public void SetEndPosition(Vector2 end) {
		SetPosition (WorldPosition, end);
	}
	
	public void SetWidth(int width) {
		SetSize (width, height);
	}

	protected override void Awake() {
		base.Awake ();
	}

	// Use this for initialization
	protected override void Start () {
		base.Start ();
		TexturePivot = new Vector2 (0.5f, 1.0f);
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();

		// The flag is cleared after the rebuild, so the line is only recomputed after a change.
		if (gameObject.transform.hasChanged == true) {
			SetPosition (position, EndPoint);
			gameObject.transform.hasChanged = false;
		}
	}
}

/*
 * Wraps a line-shaped sprite: CreateLine builds a GameObject carrying bsLineSpriteScript, sets it
 * up through the inherited bsSprite members, and then hands the two endpoints to the script. The
 * script works out the length and rotation.
 */
using UnityEngine;

public class bsLineSprite : bsSprite
{
	private bsLineSpriteScript lineSpriteScript = null;

	public override GameObject gameObject {
		set {
			base.gameObject = value;
		}
		get {
			return base.gameObject;
		}
	}

	public bsLineSpriteScript LineSpriteScript {
		get {
			// The component is looked up once and then reused, so repeated calls skip
			// GetComponent.
			if (lineSpriteScript == null)
				lineSpriteScript = gameObject.GetComponent<bsLineSpriteScript> ();
		
			return lineSpriteScript;
		}
	}

	public Vector2 EndPoint {
		get {
			return LineSpriteScript.EndPoint;
		}
	}

	public void CreateLine(GameObject obj, Vector2 start, Vector2 end) {
		GameObject o = new GameObject("bsLineSprite");
		// The component is added before the object is assigned. The inherited SpriteScript lookup
		// then finds it as its bsSpriteScript, so SetTexture, width and TexturePivot below act on
		// this component.
		o.AddComponent<bsLineSpriteScript>();
	
		gameObject = o;
	
		parent = obj;

		SetTexture (bsGame.BoxTexture);
		width = 2;
		TexturePivot = new Vector2 (0.5f, 1.0f);
		SetPosition (start, end);
	}
	
	public void SetPosition(Vector2 start, Vector2 end) {
		LineSpriteScript.SetPosition (start, end);
	}
	
	public void SetPosition(Vector2 start) {
		// Moves only the start and keeps the end point the script has stored.
		LineSpriteScript.SetPosition (start, EndPoint);
	}

	public void SetEndPosition(Vector2 end) {
		// Keeps the end and takes WorldPosition as the start.
		LineSpriteScript.SetPosition (WorldPosition, end);
	}

	public void SetWidth(int width) {
		LineSpriteScript.SetSize (width, height);
	}
}

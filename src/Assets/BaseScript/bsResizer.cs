/*
 * Scales an object's local scale once in Awake by the ratio of canvas size to window size.
 * resizeType picks which axes are scaled and which ratio each one uses.
 */
using UnityEngine;

public class bsResizer : MonoBehaviour
{
	[SerializeField] private bsResizeType resizeType;
	[SerializeField] private bool isResize = true;
	
	void Awake()
	{
		if (!isResize) {
			return;
		}
		
		// Ratios get +0.005 added. For example, canvas 1280 over window 960 gives 1.3333 + 0.005 =
		// 1.3383.
		float x = (float)bsWindow.CanvasWidth/(float)bsWindow.width+0.005f;
		float y = (float)bsWindow.CanvasHeight/(float)bsWindow.height+0.005f;
		float width = gameObject.transform.localScale.x;
		float height = gameObject.transform.localScale.y;

		switch(resizeType) {
		case bsResizeType.Width:
			width *= x;
			break;
		case bsResizeType.Height:
			height *= y;
			break;
		case bsResizeType.WidthAndHeight:
			width *= x;
			height *= y;
			break;
		// Both axes use the width ratio, which keeps the aspect. HeightWithWidth below does the
		// same with the height ratio.
		case bsResizeType.WidthWithHeight:
			width *= x;
			height *= x;
			break;
		case bsResizeType.HeightWithWidth:
			width *= y;
			height *= y;
			break;
		}

		// z scale is left unchanged.
		gameObject.transform.localScale = new Vector3(width, height, gameObject.transform.localScale.z);
	}
}

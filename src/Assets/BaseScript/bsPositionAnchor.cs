/*
 * Places a UI object on screen from its stored position when play mode starts. Each axis uses its
 * own anchor mode: viewport-relative, fixed to an edge, or centred. The object needs a
 * bsGameObjectScript, whose position is read and then overwritten.
 */
using UnityEngine;

public class bsPositionAnchor : MonoBehaviour
{
	[SerializeField] private bsPositionAnchorX positionTypeX;
	[SerializeField] private bsPositionAnchorY positionTypeY;
	[SerializeField] private bool PositionToUI = true; 

	public bool isPositionToUI
	{
		set
		{ 
			PositionToUI = value;
		}
			
		get
		{
			return PositionToUI;
		}
	}
	
	
	public bsPositionAnchorX PositionTypeX {
		set
		{
			positionTypeX = value;
		}
		
		get
		{
			return positionTypeX;
		}
	}
	
	public bsPositionAnchorY PositionTypeY {
		set
		{
			positionTypeY = value;
		}
		
		get
		{
			return positionTypeY;
		}
	}	
	
	public void PositiontoUI()
	{
		bsGameObjectScript script = gameObject.GetComponent<bsGameObjectScript>();
		
		float x=0,y=0;
		switch(positionTypeX)
		{
		case bsPositionAnchorX.Viewport:
			// Viewport mode turns a pixel x into a 0..1 fraction of the window width, maps it
			// through the GUI camera, then scales by 100. For example, x 480 with width 960 gives
			// 0.5, the camera's horizontal middle.
			x = script.position.x/(float)bsWindow.width;
			x = bsWindow.GuiCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(x, 0, 0)).x*100;
			break;
		case bsPositionAnchorX.FixedLeft:
			x = -bsWindow.SpaceLeft+(float)script.x;
			break;
		case bsPositionAnchorX.FixedRight:
			// The expression simplifies to script.x + SpaceRight. For example, width 960 and x 900
			// give 900 + SpaceRight.
			x = bsWindow.width-((float)bsWindow.width-(float)script.x) + (float)bsWindow.SpaceRight;
			break;
		case bsPositionAnchorX.Center:
			// The window-half terms cancel, which leaves script.x.
			x = (float)bsWindow.width/2+((float)script.x-(float)bsWindow.width/2);
			break;
				
		}
		switch(positionTypeY)
		{
		case bsPositionAnchorY.Viewport:
			// The y fraction is inverted (1 - y/height) and the camera result is negated, so pixel
			// y grows downward while world y grows upward.
			y = 1-script.position.y/(float)bsWindow.height;
			y = bsWindow.GuiCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0, y, 0)).y*100;
			y *= -1;
			break;
		case bsPositionAnchorY.FixedTop:
			y = -bsWindow.SpaceTop+(float)script.y;
			break;
		case bsPositionAnchorY.FixedButtom:
			y = bsWindow.height-((float)bsWindow.height-(float)script.y)+(float)bsWindow.SpaceButtom;
			break;
		case bsPositionAnchorY.Center:
			y = (float)bsWindow.height/2+((float)script.y-(float)bsWindow.height/2);
			break;
		}
						
		// z is carried over from the script. An axis whose mode matches no case stays 0.
		script.position = new Vector3(x, y, (float)script.z);
	
	}
	
	
	void Awake() {
		// This runs only in play mode and only when PositionToUI is set, once per object in Awake.
		if (Application.isPlaying && PositionToUI) {
			PositiontoUI ();
		}
	}
}

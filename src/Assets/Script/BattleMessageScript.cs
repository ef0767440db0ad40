/*
 * Shows a short on-screen message that holds for 15 frames, then slides left faster each frame and
 * is destroyed at frame 30. CreateMessage instantiates the prefab and stores the text, and Start
 * copies that text into the sprite.
 */
using UnityEngine;

public class BattleMessageScript : MonoBehaviour {

	public static void CreateMessage(string str)
	{
		var msgObject = bsWindow.CreatePrefab (bsWindow.gui, "Battle/Prefab/Message", "msg");
		var msgScript = msgObject.GetComponent<BattleMessageScript> ();
		msgScript.msg = str;
	}
	
	string msg = string.Empty;
	int frameCount = 0;
	bsFontSprite textSprite = new bsFontSprite ();
	// Use this for initialization
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
		textSprite.gameObject = gameObject;
		textSprite.text = msg;
	}
	
	// Update is called once per frame
	void Update () {
		frameCount++;
		if(frameCount >= 15)
		{
			// The step grows with the square of the frames past 15. At frame 20 it moves 25 units.
			textSprite.x -= (frameCount-15)*(frameCount-15);
			if(frameCount >= 30)
			{
				Destroy(gameObject);
			}
		}
	}
}

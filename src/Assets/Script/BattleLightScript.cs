/*
 * Scales a light sprite over the player toward BattleMap.LightWidth, moving 20 units per frame
 * rather than jumping. A negative width hides the darkness overlay and collapses the sprite.
 */
using UnityEngine;

public class BattleLightScript : MonoBehaviour {

	bsSprite sprite = new bsSprite ();

	// Use this for initialization
	void Start () {
		sprite.gameObject = gameObject;
	}
	
	int lightSize;
	
	// Update is called once per frame
	void LateUpdate () {
		if (BattleMap.LightWidth < 0) {
			bsWindow.MainCamera.Find("DarkSprite").SetActive(false);
			lightSize = 0;
			sprite.SetSize(0);
			return;
		} 
		else {
			if(lightSize < BattleMap.LightWidth)
			{
				bsWindow.MainCamera.Find("DarkSprite").SetActive(true);
				lightSize+=20;
				if(lightSize > BattleMap.LightWidth)
				{
					lightSize = BattleMap.LightWidth;
				}
				// Converts width to pixels at 80 per 50 units, so a width of 100 gives 160.
				int size = (int)(80*(lightSize/50.0f));
				sprite.SetSize(size,size);
			}
			else if(lightSize > BattleMap.LightWidth)
			{
				bsWindow.MainCamera.Find("DarkSprite").SetActive(true);
				lightSize-=20;
				if(lightSize < BattleMap.LightWidth)
				{
					lightSize = BattleMap.LightWidth;
				}
				int size = (int)(80*(lightSize/50.0f));
				sprite.SetSize(size,size);
			}
		}
		// Keeps the light on the player, offset by 40 units on y.
		sprite.xy = BattlePlayerScript.player.CharacterObject.xy - new Vector2(0,40);
	}
}

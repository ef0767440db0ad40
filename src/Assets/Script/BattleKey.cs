/*
 * Caches the on-screen control buttons of the current key layout and reports their touch state.
 * Each button is looked up on first use under "ButtomStatus/Key{KeyType}/{name}". Setting KeyType
 * hides the old layout, shows the new one and clears the cache through Init.
 */
using UnityEngine;

public static class BattleKey{
	
	static int keyType = 0;
	
	public static int KeyType{get{
			return keyType;
		}set{
			bsWindow.FindGuiObject("ButtomStatus/Key"+keyType).SetActive(false);
			keyType = value;
			bsWindow.FindGuiObject("ButtomStatus/Key"+keyType).SetActive(true);
			Init();
		}}
	
	/// <summary>
	/// Indexed by the BattleKeyType value cast to int.
	/// </summary>
	static bsSprite[] key = new bsSprite[9];
	
	public static bsTouchStatus GetKeyStatus(BattleKeyType type)
	{
		if(key[(int)type] == null)
		{
			key[(int)type] = new bsSprite();
			key[(int)type].gameObject = bsWindow.FindGuiObject("ButtomStatus/Key"+keyType+"/"+type.ToString());
		}
		return bsTouch.GetTouchObject(key[(int)type].gameObject);
	}
	
	public static bsSpriteScript GetSprite(BattleKeyType type)
	{
		if(key[(int)type] == null)
		{
			key[(int)type] = new bsSprite();
			key[(int)type].gameObject = bsWindow.FindGuiObject("ButtomStatus/Key"+keyType+"/"+type.ToString());
		}
		return key[(int)type].SpriteScript;
	}
	
	public static void Init()
	{
		key = new bsSprite[9];
	}
}

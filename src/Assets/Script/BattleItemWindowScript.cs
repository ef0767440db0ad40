/*
 * Drives the battle menu that lists owned items in one column and skills in another, with one
 * highlight sprite marking the current choice. Open rebuilds both lists, selects the first entry
 * and pauses automatic text advance, and Close restores it. While the window is open, LateUpdate
 * turns taps and key presses into writes to the ItemOrSkill and SelectIndex properties. Those
 * setters wrap the index, rewrite the description text and move the highlight. Confirming closes
 * the window before the chosen item or skill is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleItemWindowScript : MonoBehaviour {
	static bsSprite windowObject = null;
	/// <summary>
	/// Holds one entry per owned unit, so an item held three times appears three times and a row
	/// index maps straight to an item ID.
	/// </summary>
	static List<int> itemList = new List<int> ();
	const int SKILL_NUM = 7;
	static bsSprite selectSprite = new bsSprite();
	static int copyAutoText = 0;
	
	public static bsSprite WindowObject{get{
			if (windowObject == null || windowObject.gameObject == null) {
				windowObject = new bsSprite ();
				windowObject.gameObject = bsWindow.FindGuiObject ("ItemWindow/Window");
			}
			return windowObject;
		}}
	
	enum itemOrSkill{Item,Skill};
	static itemOrSkill iors = itemOrSkill.Item;
	/// <summary>
	/// Places the highlight using the old index, then assigns SelectIndex to itself so its setter
	/// wraps it into the new column's range and redraws. For example, moving from skill 5 to a list
	/// of two items wraps 5 to 0.
	/// </summary>
	static itemOrSkill ItemOrSkill{get{return iors;}set{
			iors = value;
			float wx = (iors == itemOrSkill.Item) ? 30 : 350;
			float pyy = (iors == itemOrSkill.Item) ? 0 : 40;
			selectSprite.xy = new Vector2(wx,100+pyy+SelectIndex*40);
			SelectIndex=SelectIndex;}}
	static int selectIndex = 0;
	static int SelectIndex{get{return selectIndex;}
		set{
			// With no items the item column cannot hold a selection, so the setter falls over to
			// skills and itemList is never indexed while empty.
			if(itemList.Count == 0 && ItemOrSkill == itemOrSkill.Item)
			{ItemOrSkill = itemOrSkill.Skill;}
			selectSprite.ActiveObject = true;
			
			selectIndex = value;
			if(ItemOrSkill == itemOrSkill.Item)
			{
				// Wraps at both ends: with three items, -1 becomes 2 and 3 becomes 0.
				if(selectIndex < 0){selectIndex = itemList.Count-1;}
				else if(selectIndex >= itemList.Count){selectIndex = 0;}
			}
			else{
				if(selectIndex < 0){selectIndex = SKILL_NUM-1;}
				else if(selectIndex >= SKILL_NUM){selectIndex = 0;}
			}
			
			BattleMainScript.TextWindow.InitText();
			// Each entry has two description lines, and a line reading "NONE" is left out.
			for(int i=0;i<2;i++)
			{
				if(ItemOrSkill == itemOrSkill.Item)
				{
					if(BattleItemData.GetText(itemList[selectIndex],i) == "NONE"){continue;}
					BattleMainScript.TextWindow.SetText(BattleItemData.GetText(itemList[selectIndex],i));
				}
				else
				{
					if(BattleSkillData.GetText(selectIndex,i) == "NONE"){continue;}
					BattleMainScript.TextWindow.SetText(BattleSkillData.GetText(selectIndex,i));
				}
			}
			
			float wx = (ItemOrSkill == itemOrSkill.Item) ? 30 : 350;
			// Item rows sit 40 units above skill rows, matching how Awake lays them out. For
			// example, skill 2 gives y = 100 + 5 + 80 = 185.
			float pyy = (ItemOrSkill == itemOrSkill.Item) ? -35 : 5;
			selectSprite.xy = new Vector2 (wx, 100 + pyy + selectIndex * 40);
		}}
	
	public static bool isOpen{get{return WindowObject.ActiveObject;}}
	public static void Open()
	{
		GameObject.Find("Nend_Item").GetComponent<MyNendScript>().Show();
		WindowObject.ActiveObject = true;
		UpdateItemList ();UpdateSkillList ();
		SelectIndex = 0;
		// Saves the current delay for Close to restore, and sets it to -1 while the menu is open.
		copyAutoText=BattleMainScript.TextWindow.AutoTextTime;
		BattleMainScript.TextWindow.AutoTextTime = -1;
	}
	public static void Close()
	{
		WindowObject.ActiveObject = false;
		BattleMainScript.TextWindow.AutoTextTime = copyAutoText;
		BattleMainScript.TextWindow.InitText();
	}
	
	static void UpdateItemList()
	{
		itemList.Clear ();
		for(int i=0; i<BattleItemData.ITEMDATA_MAX; i++)
		{
			for(int j=0; j<UserItemData.GetItemCount(i); j++)
			{
				itemList.Add(i);
			}
		}
		// Only ten item rows exist, so entries past the tenth get no row, and rows past the list
		// end are hidden.
		for (int i=0; i<10; i++) {
			if(i>=itemList.Count)
			{
				WindowObject.Find("Item"+i).SetActive(false);
			}
			else{
				WindowObject.Find("Item"+i).SetActive(true);
				WindowObject.Find("Item"+i+"/Name").GetComponent<bsFontSpriteScript>().text = BattleItemData.GetName(itemList[i]);
			}
		}
	}
	static void UpdateSkillList()
	{
		for(int i=0; i<SKILL_NUM; i++)
		{
			WindowObject.Find("Skill"+i).SetActive(true);
			bsFontSpriteScript nameSprite = WindowObject.Find("Skill"+i+"/Name").GetComponent<bsFontSpriteScript>();
			bsFontSpriteScript spSprite = WindowObject.Find("Skill"+i+"/SP").GetComponent<bsFontSpriteScript>();
			nameSprite.text = BattleSkillData.GetName(i);
			// Right-aligns the SP cost in three characters.
			spSprite.text = string.Format("{0,3}",BattleSkillData.GetCostSP(i));
			// Greys out skills whose cost exceeds the player's current SP.
			if(BattlePlayerScript.player.Sp < BattleSkillData.GetCostSP(i))
			{
				nameSprite.color = Color.gray;
				spSprite.color = Color.gray;
			}
			else{
				nameSprite.color = Color.white;
				spSprite.color = Color.white;
			}
		}
	}
	// Use this for initialization
	void Awake () {
		// The WindowObject getter fills the windowObject field, which the skill loop below reads
		// directly.
		selectSprite.gameObject = WindowObject.Find ("Select");
		for (int i=0; i<10; i++) {
			bsWindow.CreatePrefab(WindowObject.gameObject,new Vector2(50,65+i*40),"Battle/Prefab/ItemMenu","Item"+i);
		}
		for (int i=0; i<SKILL_NUM; i++) {
			bsWindow.CreatePrefab(windowObject.gameObject,new Vector2(370,65+i*40+40),"Battle/Prefab/SkillMenu","Skill"+i);
		}
		UpdateItemList ();UpdateSkillList ();
	}

	void Start () {
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (!isOpen) {return;}
		// A tap on a row switches to that row's column and selects it.
		for (int i=0; i<itemList.Count; i++) {
			if(bsTouch.GetTouchObject(WindowObject.Find("Item"+i)) == bsTouchStatus.End)
			{
				ItemOrSkill = itemOrSkill.Item;
				SelectIndex = i;
			}
		}
		for (int i=0; i<SKILL_NUM; i++) {
			if(bsTouch.GetTouchObject(WindowObject.Find("Skill"+i)) == bsTouchStatus.End)
			{
				ItemOrSkill = itemOrSkill.Skill;
				SelectIndex = i;
			}
		}
		if(BattleKey.GetKeyStatus(BattleKeyType.Up)==bsTouchStatus.End)
		{
			SelectIndex--;
		}
		if(BattleKey.GetKeyStatus(BattleKeyType.Down)==bsTouchStatus.End)
		{
			SelectIndex++;
		}
		if(BattleKey.GetKeyStatus(BattleKeyType.Right)==bsTouchStatus.End  ||
		   BattleKey.GetKeyStatus(BattleKeyType.Left)==bsTouchStatus.End)
		{
			if(ItemOrSkill == itemOrSkill.Item)
			{ItemOrSkill = itemOrSkill.Skill;}
			else{ItemOrSkill = itemOrSkill.Item;}
		}
		// The window is closed before the choice is applied.
		if(BattleKey.GetKeyStatus(BattleKeyType.ButtonA)==bsTouchStatus.End)
		{
			Close();
			if(ItemOrSkill == itemOrSkill.Item)
			{BattlePlayerScript.player.UseItem(itemList[SelectIndex],false);}
			else{BattlePlayerScript.player.UseSkill(SelectIndex);}
		}
	}
}

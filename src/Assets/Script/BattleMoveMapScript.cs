/*
 * Marks a map tile that leads to another stage, area and level. Instances join a static list in
 * OnAwake and leave it in OnDestroy, and Init deletes all of them and clears the list.
 * CreateMoveMap attaches the script to a new child of the map object and stores the destination
 * and type. The type selects the "NextMap" texture in OnStart.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleMoveMapScript : BattleCharacterScript {

	static List<BattleMoveMapScript> moveMapList = new List<BattleMoveMapScript> ();
	public static List<BattleMoveMapScript> MoveMapList {
		get {
			return moveMapList;
		}
	}
	
	int stageID;public int StageID{get{return stageID;}}
	int areaID;public int AreaID{get{return areaID;}}
	int areaLV;public int AreaLV{get{return areaLV;}}
	string type = string.Empty;
	
	public static void Init()
	{
		for (int i=0; i<moveMapList.Count; i++) {
			moveMapList[i].Delete();
		}
		moveMapList.Clear ();
	}
	
	public static BattleMoveMapScript CreateMoveMap(int x,int y,string type, int stage,int area,int lv)
	{
		bsGameObject moveObject = new bsGameObject ();
		moveObject.CreateObject (BattleMap.MapObject.gameObject);
		var script = moveObject.gameObject.AddComponent<BattleMoveMapScript> ();
		script.SetPosition (x, y);
		// Must be set before OnStart reads it to choose the texture.
		script.type = type;
		script.stageID = stage;
		script.areaID = area;
		script.areaLV = lv;
		return script;
	}
	
	void OnMoveEnd ()
	{
	}

	void OnDestroy ()
	{
		moveMapList.Remove (this);
	}

	void OnAwake ()
	{
		sprite.SortingOrder = 2;
		moveMapList.Add (this);
	}

	void OnStart ()
	{
		sprite.SetTexture (bsGame.GetTextureSetting ("MapTexture", "NextMap" + type));
	}

	void OnUpdate ()
	{
	}
}

/*
 * Loads a map file into a grid of tiles and answers per-tile queries for the battle code.
 * CreateMap deletes the previous tiles and reads the map size, turn count, light width and enemy
 * level ranges. It then builds one sprite per tile and resets the enemy, item box and move-map
 * lists. Finally it places the file's objects, random item boxes, the player and random enemies.
 * The grid is indexed [y, x] while every accessor takes (x, y).
 */
using UnityEngine;
using System.Collections.Generic;

public static class BattleMap {
	public const int MAPCIP_SIZE = 80;
	
	static string mapName = string.Empty;
	static MapCipData[,] mapCipData = null;
	static bsGameObject mapObject = null;
	static int mapWidth;
	static int mapHeight;
	static int startEnemyMinLv, startEnemyMaxLv;
	static int enemyMinLv, enemyMaxLv;
	static int turnCount;
	static int eternalLightWidth;
	static int lightWidth;
	public static bsGameObject MapObject {
		get {
			if (mapObject == null) {
				mapObject = new bsGameObject ();
				mapObject.gameObject = bsWindow.FindWorldObject ("MapObject");
			}
			return mapObject;
		}
	}
	public static string MapName { get { return mapName; } }
	public static int MapWidth{get{return mapWidth;}}
	public static int MapHeight{get{return mapHeight;}}
	
	public static int StartEnemyMinLv{get{return startEnemyMinLv;}}
	/// <summary>
	/// Ignores the value read from the file and picks by difficulty: 0 gives 2, 1 gives 3, 2 gives
	/// 4, and anything else gives 3.
	/// </summary>
	public static int StartEnemyMaxLv{get{
			switch(BattlePlayerScript.Difficulty)
			{
			case 0:startEnemyMaxLv = 2; break;
			case 1:startEnemyMaxLv = 3; break;
			case 2:startEnemyMaxLv = 4; break;
			default: startEnemyMaxLv = 3; break;
			}
			return startEnemyMaxLv;
		}}
	public static int EnemyMinLv{get{return enemyMinLv;}}
	public static int EnemyMaxLv{get{
			switch(BattlePlayerScript.Difficulty)
			{
			case 0:enemyMaxLv = 2; break;
			case 1:enemyMaxLv = 3; break;
			case 2:enemyMaxLv = 4; break;
			default: enemyMaxLv = 3; break;
			}
			return enemyMaxLv;
		}}
	
	public static int TurnCount{get{return turnCount;}}
	
	public static int EternalLightWidth{get{return eternalLightWidth;}set{
			eternalLightWidth = value;}}
	public static int LightWidth{get{return lightWidth;}set{
			lightWidth = value;
		}}
	
	class MapCipData {
		public int textureID;
		public bool isMapHit;
		public bsSprite mapSprite = new bsSprite ();
	}

	/// <summary>
	/// Runs before the new size is read, so it walks the previous map's dimensions. Clearing
	/// mapObject makes the MapObject getter look the object up again.
	/// </summary>
	static void InitMapData ()
	{
		mapObject = null;
		if (mapCipData == null) {
			return;
		}
		for (int i=0; i<MapWidth; i++) {
			for (int j=0; j<MapHeight; j++) {
				mapCipData [j, i].mapSprite.Delete ();
			}
		}
	}
	
	public static int GetMapDamage(int x,int y)
	{
		// Tiles with texture ID 4 deal 10 damage, and every other tile deals 0.
		if (mapCipData [y, x].textureID == 4) { return 10;}
		return 0;
	}
	
	public static int GetMapPositionX (int x, int y)
	{
		return mapCipData [y, x].mapSprite.x;
	}
	
	public static int GetMapPositionY (int x, int y)
	{
		return mapCipData [y, x].mapSprite.y;
	}
	
	public static bool GetMapHitFlag (int x, int y)
	{
		return mapCipData [y, x].isMapHit;
	}
	
	/// <summary>
	/// Skips enemies without a character object and the enemy passed in, so an enemy can test a
	/// tile without finding itself.
	/// </summary>
	public static BattleEnemyScript GetEnemy (int x, int y, BattleEnemyScript enemy = null)
	{
		for (int i=0; i<BattleEnemyScript.EnemyList.Count; i++) {
			if(BattleEnemyScript.EnemyList[i].CharacterObject == null){continue;}
			if (BattleEnemyScript.EnemyList [i].MapX == x && BattleEnemyScript.EnemyList [i].MapY == y) {
				if (BattleEnemyScript.EnemyList [i] == enemy) {continue;}
				return BattleEnemyScript.EnemyList [i];
			}
		}
		return null;
	}
	
	public static BattleItemBoxScript GetItemBox (int x, int y)
	{
		for (int i=0; i<BattleItemBoxScript.ItemBoxList.Count; i++) {
			if (BattleItemBoxScript.ItemBoxList [i].MapX == x && BattleItemBoxScript.ItemBoxList [i].MapY == y) {
				return BattleItemBoxScript.ItemBoxList [i];
			}
		}
		return null;
	}
	
	public enum ObjectType{
		MoveMap,Enemy
	}
	
	public static void CreateMap (int stage, int area, int lv, bool isNew = false)
	{
		InitMapData ();
		bsFileReader fileReader = new bsFileReader ();
		fileReader.LoadList ("Battle/MapData/map" + stage + "_" + area + "_" + lv);
		mapName = fileReader.ReadListString ("MapName");
		mapWidth = fileReader.ReadListInt ("MapWidth");
		mapHeight = fileReader.ReadListInt ("MapHeight");
		turnCount = fileReader.ReadListInt ("TurnCount");
		LightWidth = fileReader.ReadListInt ("LightWidth") + EternalLightWidth;
		startEnemyMinLv = fileReader.ReadListInt ("StartEnemyMinLv");
		startEnemyMaxLv = fileReader.ReadListInt ("StartEnemyMaxLv");
		enemyMinLv = fileReader.ReadListInt ("EnemyMinLv");
		enemyMaxLv = fileReader.ReadListInt ("EnemyMaxLv");
		// When a file gives equal bounds, the max is raised by one. The public max getters replace
		// it by difficulty anyway.
		if (startEnemyMinLv == startEnemyMaxLv) {startEnemyMaxLv++;}
		if (enemyMinLv == enemyMaxLv) {enemyMaxLv++;}
		var px = fileReader.ReadListInt ("px");
		var py = fileReader.ReadListInt ("py");
		
		mapCipData = new MapCipData[MapHeight, MapWidth];
		for (int x=0; x<MapWidth; x++) {
			for (int y=0; y<MapHeight; y++) {
				mapCipData [y, x] = new MapCipData ();
				mapCipData [y, x].isMapHit = fileReader.ReadListBool ("mh" + x + "_" + y);
				mapCipData [y, x].textureID = fileReader.ReadListInt ("mt" + x + "_" + y);
				mapCipData [y, x].mapSprite.CreateSprite (MapObject.gameObject, bsGame.GetTextureSetting ("MapTexture", "map" + mapCipData [y, x].textureID));
				mapCipData [y, x].mapSprite.TexturePivot = new Vector2 (0.5f, 1);
				// With a bottom-centre pivot, tile (2,0) sits at x = 200 and y = 80. Each sprite
				// is one unit larger than its cell, so neighbours overlap.
				mapCipData [y, x].mapSprite.xy = new Vector2 (x * MAPCIP_SIZE + (MAPCIP_SIZE / 2), (y + 1) * MAPCIP_SIZE);
				mapCipData [y, x].mapSprite.SetSize (MAPCIP_SIZE + 1, MAPCIP_SIZE + 1);
				mapCipData [y, x].mapSprite.gameObject.name = x+"_"+y;
				// A texture ID of -1 hides the tile and makes it blocking.
				if (fileReader.ReadListInt ("mt" + x + "_" + y) == -1) {
					mapCipData[y,x].mapSprite.ActiveObject = false;
					mapCipData[y,x].isMapHit = true;
				}
			}
		}
		
		BattleEnemyScript.Init ();
		BattleItemBoxScript.Init ();
		BattleMoveMapScript.Init ();
		List<int> itemIDList = new List<int> ();
		int objectCount = fileReader.ReadListInt ("ObjectCount");
		// Type 0 objects are only collected, type 1 creates an enemy from the x, y and two mod
		// fields (the second read as a bool by comparing with 1), and other types are ignored.
		for (int i=0; i<objectCount; i++) {
			int type = fileReader.ReadListInt ("mot" + i);
			switch (type) {
			case 0:itemIDList.Add(i);break;
			case 1:BattleEnemyScript.CreateEnemy(fileReader.ReadListInt("mox" + i),
				                                     fileReader.ReadListInt("moy" + i), 
				                                     fileReader.ReadListInt("mod" + i+"_0")
				                                     ,1,fileReader.ReadListInt("mod" + i+"_1") == 1);break;
			}
		}
		for(int x=0;x<MapWidth;x++)
		{
			for(int y=0;y<MapHeight;y++)
			{
				// Gives each tile about a 5% chance of an item box. The player start, enemy tiles
				// and blocking tiles are skipped.
				if(bsRandom.GetRand()%100 >= 5){continue;}
				if(x == px && y == py){continue;}
				if(GetEnemy(x,y) != null){continue;}
				if(GetMapHitFlag(x,y)){continue;}
				BattleItemBoxScript.CreateItemBox(x,y);
			}
		}

		// A new run creates the player, and otherwise the existing player is moved to the start
		// tile.
		if(isNew){BattlePlayerScript.CreatePlayer (px, py);}
		else{BattlePlayerScript.player.SetPosition(px,py);}
		for (int x=0; x<MapWidth; x++)
		{
			for(int y=0;y<MapHeight;y++)
			{
				if(x == px && y == py){continue;}
				// Calls CreateEnemy for every tile except the player start. On normal with min 1,
				// the level is 1 + 1 + rand % 3, which is 2 to 4.
				BattleEnemyScript.CreateEnemy(x,y,
				                              1+StartEnemyMinLv + bsRandom.GetRand()%(StartEnemyMaxLv - StartEnemyMinLv+1),
				                              0,true);
			}
		}
		fileReader.Close ();
		BattleEnemyScript.UpdateBossRoot ();
	}
}

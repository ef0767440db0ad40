/*
 * Holds the battle scene's shared text window, sound and animation objects as statics. Awake loads
 * the data tables and builds the first map. Setting GameOver or isGameClear to true stops the
 * background music and plays the matching sound, and game over also opens its screen. After a
 * clear, once the text has fully drawn and the clear sound has ended, a tap anywhere submits the
 * turn count, stores it locally and loads the clear scene.
 */
using UnityEngine;

public class BattleMainScript : MonoBehaviour {
	static int frameCount = 0;
	public static int FrameCount{get{return frameCount;}}

	static bsTextWindow textWindow = new bsTextWindow ();
	public static bsTextWindow TextWindow{get{return textWindow;}}
	
	static bsSound sound = new bsSound ();
	public static bsSound Sound { get { return sound; } }
	
	static bsAnimation anime = new bsAnimation ();
	public static bsAnimation Anime { get { return anime; } }
	
	static bool gameOver = false;
	static bool gameClear = false;
	public static bool GameOver{get{return gameOver;}set{
			gameOver = value;
			if(GameOver)
			{
				Sound.GetSound("bgm").Stop();
				Sound.GetSound("GameOver").Play();
				BattleGameOverScript.Open();
			}
		}}
	public static bool isGameClear{get{return gameClear;}set{
			gameClear = value;
			if(gameClear)
			{
				Sound.GetSound("bgm").Stop();
				Sound.GetSound("GameClear").Play();
			}
		}}
	
	private static int areaID = 1;

	// Use this for initialization
	void Awake () {
		textWindow.gameObject = bsWindow.FindGuiObject ("ButtomStatus/TextWindow");
		sound.gameObject = bsWindow.FindObject ("Sound");
		
		BattleEnemyData.LoadEnemyData ();
		BattleItemData.LoadItemData ();
		BattleSkillData.LoadSkillData ();
		BattleKey.Init ();

		// Reset before CreateMap, because CreateMap adds it to the map's own light width.
		BattleMap.EternalLightWidth = 0;
		BattleMap.CreateMap (1, areaID, 1,true);
		frameCount = 0;
		GameOver = false;
		isGameClear = false;
	}

	// Use this for initialization
	void Start () {
		Sound.Mute=UserData.Sound;
		Sound.GetSound ("bgm").Play ();
		UserData.PlayCount ++;
	}

	/// <summary>
	/// Maps difficulty 0 to 2 onto a key name. Any other value returns null.
	/// </summary>
	string ScoreId{get{
			string result = null;
			switch(BattlePlayerScript.Difficulty)
			{
			case 0:result="LEADERBOARD_ID_EASY";break;
			case 1:result="LEADERBOARD_ID_NORMAL";break;
			case 2:result="LEADERBOARD_ID_HARD";break;
			}
			return result;
		}}

	// Update is called once per frame
	void Update () {
		frameCount ++;
		if (textWindow.isTextDrawAll && isGameClear) {
			if(!Sound.GetSound("GameClear").isPlaying && bsTouch.GetRectStatus(new Rect(0,0,bsWindow.width,bsWindow.height)) == bsTouchStatus.End)
			{
				GameObject.Find("ScoreManager").GetComponent<MyGooglePlayGamesScript>().SetScore(BattlePlayerScript.player.BattleTurnCount,ScoreId);
				// PlayerPrefs.GetInt returns 0 for a missing key, so the first clear on a
				// difficulty always saves. After that, only an equal or higher turn count replaces
				// the stored value.
				if(PlayerPrefs.GetInt(ScoreId) <= BattlePlayerScript.player.BattleTurnCount)
				{PlayerPrefs.SetInt(ScoreId,BattlePlayerScript.player.BattleTurnCount);}
				bsGame.LoadScene("Scene_GameClear");
			}
		}
	}
}

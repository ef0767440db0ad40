/*
 * Plays the logo sound and fades in the screen sprite over frames. It then moves to name setting
 * or to the title.
 */
using UnityEngine;

public class LogoMainScript : MonoBehaviour {

	int 	frameCount;
	bsSprite screenSprite = new bsSprite();
	bsSound  sound		  = new bsSound();

	//
	//	Start
	//
	void Start () {
		screenSprite.gameObject 	= bsWindow.FindGuiObject("ScreenSprite");
		sound.gameObject			= bsWindow.FindObject("Sound");
		sound.Mute					= UserData.Sound;

		//
		//	SE再生
		//

		sound.GetSound("LogoCall").Play();
	}

	//
	//	Update
	//
	void Update () {
		// Counts Update calls, so all timing here is in frames, not seconds.
		var frameCount 	= ++this.frameCount;

		//
		//	フェード
		//
		
		if(frameCount >= 60){
			// Alpha rises by 1/30 per frame from frame 60: it is 0 at frame 60, 0.5 at 75 and 1 at
			// 90.
			screenSprite.color = new Color(1.0f,1.0f,1.0f,(frameCount - 60) / 30.0f);
		}
		
		//
		//	シーン変更
		//	※ユーザーネームが未設定時ネーム設定シーンへ
		//
		
		if(frameCount >= 120){
			// A null or empty name sends the player to name entry first.
			if(UserData.UserName == null || UserData.UserName.Length == 0)
				bsGame.LoadScene("Scene_UserNameSetting");
			else
				bsGame.LoadScene("Scene_Title");
		}
	}
}

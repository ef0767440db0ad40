/*
 * Runs the game-clear scene. Start connects the sound and the text window, starts the BGM, builds
 * the clear message for the stored difficulty, and passes it to the window line by line. Update
 * loads the ending once the window has finished drawing and a touch on the whole screen ends.
 * Reading Difficulty also switches which of the two backgrounds is shown, so the background is set
 * when AddText runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameClearMainScript : MonoBehaviour {
	
	bsSound 	sound 		= new bsSound();
	bsTextWindow textWindow = new bsTextWindow();

	[SerializeField]
	GameObject[] Background			= new GameObject[2];


	List<string> setText 	= new List<string>();


	//
	//	難易度取得
	//
	//	-- 返値 --
	//	bool			True.難しい
	//
	bool Difficulty{
		// Each read has a side effect: it shows one background and hides the other. Both
		// Background elements must therefore be assigned in the inspector before the first read.
		// PlayerPrefs.GetInt returns 0 when the key is missing, so the hard branch runs only when
		// the stored value equals Difficult.
		get{

			//
			//	取得
			//

			bool getDifficulty = PlayerPrefs.GetInt("difficulty") == (int)global::Difficulty.Difficult ? true : false;

			//
			//	背景表示
			//

			if(getDifficulty){
				Background[0].SetActive(false);
				Background[1].SetActive(true);
			}
			else{
				Background[0].SetActive(true);
				Background[1].SetActive(false);
			}

			return getDifficulty;
		}
	}


	#region MonoBehaviour
	//
	//	Start
	//
	void Start(){


		//
		//	取得
		//


		sound.gameObject 		= bsWindow.FindObject("Sound");
		sound.Mute				= UserData.Sound;

		sound.GetSound("Bgm").Play();

		// Must be set before SetText, because every line is written through this window.
		textWindow.gameObject 	= bsWindow.FindGuiObject("TextWindow");

		//
		//	文言登録
		//

		AddText();

		//
		//	文字列設定
		//

		SetText();
	}

	//
	//	Update
	//
	void Update () {

		//
		//	テキストウィンドウ表示完了
		//

		if(textWindow.isTextDrawEnd && bsTouch.GetRectStatus(new Rect(0,0,bsWindow.width,bsWindow.height)) == bsTouchStatus.End){
			// Both conditions must hold, so a tap while the text is still drawing is ignored.
			bsGame.LoadScene("Scene_Ending");
		}
	}
	#endregion


	#region private Function
	//
	//	文言の登録
	//
	void AddText(){

		//
		//	ゲームクリア文言の登録 -- 難易度：難しい
		//

		if(Difficulty){
			setText.Add("「ゆうしゃよ、よくぞまおうをたおしてくれた！」");
			setText.Add("「これでこのくにもすくわれた。れいをもうすぞ」");
			setText.Add("「じつはな、ひめがおまえにほれているようだ・・・」");
			setText.Add("わしのあとをついで、このくにをおさめてくれないか」");

			setText.Add(string.Empty);

			// Concatenating a null UserName adds nothing to the string, so this line does not
			// throw when no name is stored.
			setText.Add("しかし" + UserData.UserName + "はいいました。");
			setText.Add("「ありがたいおことばですが、わたしはこれからたびに");
			setText.Add("でてせかいをみてまわりたいのです。おゆるしください」");

			setText.Add(string.Empty);

			setText.Add("「そうか、ざんねんだ。ならばひきとめはしない」");
			setText.Add("「ならば、ゆうしゃのたびじをみなでいわおう！」");
			setText.Add("「さぁしゅくふくのファンファーレを！」");
		}
		else{
		//
		//	ゲームクリア文言の登録 -- 難易度：簡単
		//


			setText.Add("「ゆうしゃよ、よくぞまおうをたおしてくれた！」");
			setText.Add("「これでこのくにもすくわれた。こころかられいをもうすぞ」");
			setText.Add("「どうじゃ、これからはしんえいたいちょうとして");
			setText.Add("わしやこのくにをまもってくれないか？」");

			setText.Add(string.Empty);

			setText.Add("しかし" + UserData.UserName + "はいいました。");
			setText.Add("「ありがたいおことばですが、わたしはこれからたびにでて");
			setText.Add("せかいをみてまわりたいのです。おゆるしください」");

			setText.Add(string.Empty);

			setText.Add("「そうか、ざんねんだ。ならばひきとめはしない」");
			setText.Add("「ならば、ゆうしゃのたびじをみなでいわおうではないか！」");
			setText.Add("「さぁしゅくふくのファンファーレを！」");
		}
	}


	//
	//	文字列の設定
	//
	void SetText(){

		// Lines are handed over in list order, so the order of the Add calls in AddText is the
		// order they are shown.
		foreach (string text in setText)
			textWindow.SetText(text);
	}
	#endregion
}

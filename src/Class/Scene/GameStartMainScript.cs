/*
 * Runs the opening scene before battle. Start applies the mute setting, plays the BGM, fills a
 * list with the story lines for the stored difficulty, and passes them to the text window in
 * order. Update loads the battle scene when a touch covering the whole screen ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStartMainScript : MonoBehaviour {
	
	bsSound 	sound 		= new bsSound();
	bsTextWindow textWindow = new bsTextWindow();

	List<string> setText 	= new List<string>();
	
	//
	//	難易度取得
	//
	//	-- 返値 --
	//	bool			True.難しい
	//
	bool Difficulty{
		// Unlike the game-clear scene, this only reads PlayerPrefs and changes nothing on screen.
		// A missing key reads as 0, which selects the easy text.
		get{
			
			//
			//	取得
			//
			
			bool getDifficulty = PlayerPrefs.GetInt("difficulty") == (int)global::Difficulty.Difficult ? true : false;
			
			return getDifficulty;
		}
	
	}

	void Start () {

		sound.gameObject 		= bsWindow.FindObject("Sound");
		sound.Mute				= UserData.Sound;

		sound.GetSound("Bgm").Play();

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

	void Update () {

		// There is no isTextDrawEnd check here, so a tap leaves the scene even while text is still
		// drawing.
		if(bsTouch.GetRectStatus(new Rect(0,0,bsWindow.width,bsWindow.height)) == bsTouchStatus.End){
			bsGame.LoadScene("Scene_Battle");
		}
	}


#region private 
	//
	//	文言の登録
	//
	void AddText(){

		//
		//	開始文言の登録 -- 難易度：難しい
		//

		if(Difficulty){
			setText.Add("「ひさしぶりだな、でんせつのゆうしゃよ」");
			setText.Add("「まことにいいにくいのだが・・・");
			setText.Add("じつは・・・まおうはいきておったのだ！」");
			setText.Add("「そなたがたおしたまおうはニセモノだったようだ」");
			setText.Add("「そして、あろうことかひめをさらっていってしまった」");
			setText.Add("「おねがいだ、まおうをたおせるのはおぬししかおらん」");
			setText.Add("「ふたたびダンジョンにいき、ひめをたすけてくれ！」");
			setText.Add("「たすけてくれたならば、ほうびはすきなだけやろう」");
			setText.Add("「ひめのうんめいは、おまえにかかっている」");
			setText.Add("「どうかたのんだぞ！でんせつのゆうしゃよ！」");
		}
		else{
		//
		//	開始文言の登録 -- 難易度：簡単
		//

			setText.Add("「よくぞまいった、でんせつのゆうしゃよ」");
			setText.Add("「まおうがねむりからさめ、せかいをほろぼそうとしている」");
			// A spoken line can span two entries. The leading spaces on the following entry indent
			// its continuation.
			setText.Add("「もうじかんがない。いますぐダンジョンにいき、まおうの");
			setText.Add("  ふっかつをそししてくれないか？」");
			setText.Add("「ダンジョンのなかはまものがいっぱい・・・");
			setText.Add(" ぎゅうぎゅうだ」");
			setText.Add("「どんなてきでもいちげきでたおせるという、");
			setText.Add("  ゆうしゃのつるぎをもっていゆくがよい」");
			setText.Add("「せかいのうんめいは、おまえにかかっている」");
			setText.Add("「たのんだぞ！でんせつのゆうしゃよ！」");
		}
	}
	
	
	//
	//	文字列の設定
	//
	void SetText(){
		// Each entry goes to the window in list order, one SetText call per entry.
		for(var i = 0;i < setText.Count;i++)
			textWindow.SetText(setText[i]);
	}
#endregion
}

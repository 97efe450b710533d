/*
 * Shows the help pages one at a time. Awake finds GameMng and shows page 1. Each Next replays the
 * button tween, raises the page and sets the sprite name, so page 3 gives "help03". Next is hidden
 * from page iMaxHelpNum on.
 */
using UnityEngine;

// ヘルプ画面の中身。GameMngがHelp生成時にPanel4へ追加する
public class Help : MonoBehaviour {
	private GameMng gcGame = null;
	private int iHelpNum = 1;	// 表示中のページ

	void Awake(){
		gcGame = GameObject.Find("GameMng").GetComponent<GameMng>();
		setHelpPage();
	}

	// Nextボタンから
	public void setHelpNext(){
		gcGame.S_Help.twsNext.ResetToBeginning();
		gcGame.S_Help.twsNext.Play();
		iHelpNum++;
		setHelpPage();
	}

	// 最後のページにはNextが無い
	private void setHelpPage(){
		gcGame.S_Help.uisContents.spriteName = "help"+iHelpNum.ToString("00");
		gcGame.S_Help.goNext.SetActive(iHelpNum < gcGame.iMaxHelpNum);
	}

	public void releaseMemory(){
		gcGame = null;
		Resources.UnloadUnusedAssets();
	}
}

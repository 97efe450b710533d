/*
 * Runs the item and shop pop-up, whose parts GameMng holds in S_ItemAndShop. It switches between
 * the Use and Shop tabs and keeps the purchase count within the limits. An action button gets its
 * collider and a white color only while the action is allowed, and grey otherwise. A purchase pays
 * through GameMng.updateHaveMoney, stores the new count in PPMng and hands over to
 * GameMng.ctrlItemBuyEnd.
 */
using UnityEngine;

// アイテムとショップ画面の中身。GameMngがItem&Shop生成時にPanel4へ追加する
public class ItemShop : MonoBehaviour {
	private GameMng gcGame = null;
	private PPMng gcPP = null;
	private int iBuyNum = 1;	// 購入する個数

	void Awake(){
		gcGame = GameObject.Find("GameMng").GetComponent<GameMng>();
		gcPP = gcGame.GetComponent<PPMng>();
	}

	// タブ切替。"Use":アイテム使用 "Shop":購入
	public void ctrlPopUpItemTab(string[] strArrArg){
		// Any argument other than "Use" opens the shop tab. The selected tab turns white with its
		// collider off, and the other turns grey and tappable. The buy dialog always closes.
		bool bUse = strArrArg[0] == "Use";
		gcGame.S_ItemAndShop.goUse.SetActive(bUse);
		gcGame.S_ItemAndShop.goItemBuy.SetActive(!bUse);
		gcGame.S_ItemAndShop.goShopDetail.SetActive(!bUse);
		gcGame.S_ItemAndShop.goShopBuy.SetActive(false);
		gcGame.S_ItemAndShop.bcItem.enabled = !bUse;
		gcGame.S_ItemAndShop.bcShop.enabled = bUse;
		gcGame.S_ItemAndShop.uisItem.color = getBtnColor(bUse);
		gcGame.S_ItemAndShop.uiwShop.color = getBtnColor(!bUse);

		//所持数と、使えるかどうか(所持していて使用中でない)
		gcGame.S_ItemAndShop.uilUseHaveNumTxt.text = gcPP.iHaveItem.ToString();
		bool bCanUse = 0 < gcPP.iHaveItem && !gcGame.bItemUseFlg;
		gcGame.S_ItemAndShop.bcUse.enabled = bCanUse;
		gcGame.S_ItemAndShop.uiwUse.color = getBtnColor(bCanUse);
	}

	// Useボタンから
	public void execItemUse(){
		gcGame.setItemUse(new string[]{"1"});
	}

	// BtnDetailから。購入画面を開く
	public void openShopBuy(){
		iBuyNum = 1;
		gcGame.S_ItemAndShop.goShopBuy.SetActive(true);
		setShopBuyView();
	}

	// NumUp("1")、NumDown("-1")から。1回の購入上限と所持上限の中で増減
	public void setShopBuyNum(string[] strArrArg){
		// The count is capped by the per-purchase limit and by the room left under iHaveMaxItem,
		// then floored at 1. With a limit of 10, a maximum of 99 and 95 held, the cap is 4, so "1"
		// at a count of 4 stays at 4. With 99 held the cap is 0 and the floor gives 1, which the
		// Ok check then turns down.
		iBuyNum = Mathf.Min(iBuyNum + int.Parse(strArrArg[0]), Mathf.Min(gcGame.iMaxItemBuyNum, gcGame.iHaveMaxItem - gcPP.iHaveItem));
		iBuyNum = Mathf.Max(iBuyNum, 1);
		setShopBuyView();
	}

	// お金が足りていて所持上限を超えない時だけOkを押せる
	private void setShopBuyView(){
		gcGame.S_ItemAndShop.uilBuyNumTxt.text = iBuyNum.ToString();
		gcGame.S_ItemAndShop.uilHaveMoneyTxt.text = gcPP.iHaveMoney.ToString();
		gcGame.S_ItemAndShop.uilHaveItemTxt.text = gcPP.iHaveItem.ToString();
		// At a price of 300, three items need at least 900 money.
		bool bOk = iBuyNum * gcGame.iItemPrice <= gcPP.iHaveMoney && gcPP.iHaveItem + iBuyNum <= gcGame.iHaveMaxItem;
		gcGame.S_ItemAndShop.bcShopBuyOk.enabled = bOk;
		gcGame.S_ItemAndShop.uisShopBuyOk.color = getBtnColor(bOk);
	}

	// Okから。支払ってアイテムを加える
	public void execShopBuy(){
		gcGame.updateHaveMoney(gcPP.iHaveMoney - iBuyNum * gcGame.iItemPrice);
		gcPP.setPPHaveItem(gcPP.iHaveItem + iBuyNum);
		gcGame.ctrlItemBuyEnd(true);
	}

	// 購入画面のCancelから
	public void closeShopBuy(){
		gcGame.S_ItemAndShop.goShopBuy.SetActive(false);
	}

	private Color getBtnColor(bool bEnable){
		return bEnable ? new Color32(255,255,255,255) : new Color32(140,140,140,255);
	}

	public void releaseMemory(){
		gcGame = null;
		gcPP = null;
		Resources.UnloadUnusedAssets();
	}
}

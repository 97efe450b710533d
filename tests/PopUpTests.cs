/*
 * Covers the popups on the game screen: item use and its fever, the shop's buy counter, the
 * gallery, help, settings and the app wall. Each test starts a run past the opening with Exp=5
 * plus its own saved lines, opens a popup through GameMng's openPopUp, then sends button messages
 * to Panel4 or GameMng. Checks read the popup's fields under GameMng's S_ members, treat a button
 * with an enabled BoxCollider as usable, and look in the log for ads and URLs. Starting again on
 * the same data folder shows which choices survive a new run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using MyLibrary;

public class PopUpTests
{
    // A saved game past the opening, then the game screen.
    static string Start(string prefs, string data = null)
    {
        // For "Item=2\n" the split gives "Opening=1", "Exp=5", "Item=2" and a final empty line.
        // When data is given, nothing is written and the run reuses that folder's saved data.
        data = data ?? Play.Saved(("Opening=1\nExp=5\n" + prefs).Split('\n'));
        Play.Start(data);
        Play.Wait(1);
        return data;
    }

    static void Open(string popUp) { Play.Send("GameMng", "openPopUp", popUp); Play.Wait(1); }
    static bool On(GameObject go) { return go.GetComponent<BoxCollider>().enabled; }
    static MyDataType.ObjPopUpItemAndShop Shop { get { return Play.Game.S_ItemAndShop; } }
    static Transform Header { get { return GameObject.Find("Header(Clone)").transform; } }
    static GameObject HeaderItem { get { return Header.FindChild("Item").gameObject; } }

    [Fact]
    public void UseStartsTheFeverWhichEndsAfterItsTimeAndGoesOnAfterANewStart()
    {
        string data = Start("Item=2\n");
        Open("Item");
        // With two items held, the use tab shows 2 and Use is on.
        Assert.Equal("2", Shop.uilUseHaveNumTxt.text);
        Assert.True(Shop.bcUse.enabled);

        Play.Send("Panel4", "execItemUse");
        // Foods are counted right after use, so the three extra found 9.2 s later are the ones the
        // fever brings.
        int iFoods = GameObject.FindGameObjectsWithTag("Food").Length;
        Play.Wait(9.2f);
        Assert.Equal("fever", Play.Playing("BGM"));
        Assert.Equal(1, Play.PP.iHaveItem);
        Assert.False(Play.Active("Item&Shop(Clone)"));
        Assert.False(On(HeaderItem));
        Assert.Equal(iFoods + 3, GameObject.FindGameObjectsWithTag("Food").Length);

        Play.Wait(10);
        // A new run on the same folder still plays the fever. It ends between 8 and 10.5 s into
        // that run, when BGM1 returns and the header's item button is on again.
        Start(null, data);
        Assert.Equal("fever", Play.Playing("BGM"));
        Assert.False(On(HeaderItem));
        Play.Wait(8);
        Assert.Equal("fever", Play.Playing("BGM"));
        Play.Wait(2.5f);
        Assert.Equal("BGM1", Play.Playing("BGM"));
        Assert.True(On(HeaderItem));
        Assert.Equal(1, Play.PP.iHaveItem);
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void ShopBuyPaysAddsTheItemsAndShowsTheCount()
    {
        Start("Money=1000\nItem=2\n");
        Open("Item");
        Play.Send("Panel4", "ctrlPopUpItemTab", "Shop");
        Play.Send("Panel4", "openShopBuy");
        // Two +1 presses take the count from 1 to 3. The money and held-item texts stay at 1000
        // and 2 until the purchase.
        Play.Send("Panel4", "setShopBuyNum", "1");
        Play.Send("Panel4", "setShopBuyNum", "1");
        Assert.Equal(new[] { "3", "1000", "2" }, new[] { Shop.uilBuyNumTxt.text, Shop.uilHaveMoneyTxt.text, Shop.uilHaveItemTxt.text });
        Assert.True(Shop.bcShopBuyOk.enabled);

        Play.Send("Panel4", "execShopBuy");
        // Three items cost 1000 - 100 = 900, and the items held go from 2 to 5.
        Assert.Equal(100, Play.PP.iHaveMoney);
        Assert.Equal(5, Play.PP.iHaveItem);
        Assert.Equal("100", Header.FindChild("Status").FindChild("MoneyTxt").GetComponent<UILabel>().text);
        Assert.False(Play.Active("Item&Shop(Clone)"));
        // The end popup repeats the number bought.
        Assert.Equal("3", Play.Game.S_ItemBuyEnd.uilBuyNumTxt.text);

        Play.Send("GameMng", "closePopUp", "ItemBuy");
        Assert.False(Play.Active("ItemBuyEnd(Clone)"));
        Assert.False(Play.Active("PopUpBgBlack(Clone)"));
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void BuyCountStaysWithin1AndTheMaxAndOkNeedsTheMoney()
    {
        Start("Money=500\nItem=0\n");
        Open("Item");
        Assert.False(Shop.bcUse.enabled);
        Play.Send("Panel4", "ctrlPopUpItemTab", "Shop");
        Play.Send("Panel4", "openShopBuy");
        // -1 from 1 is held at 1. One item is affordable with 500 but two are not, so OK turns off
        // at 2.
        Play.Send("Panel4", "setShopBuyNum", "-1");
        Assert.Equal("1", Shop.uilBuyNumTxt.text);
        Assert.True(Shop.bcShopBuyOk.enabled);
        Play.Send("Panel4", "setShopBuyNum", "1");
        Assert.False(Shop.bcShopBuyOk.enabled);
        // Twelve more presses stop at 10.
        for (int i = 0; i < 12; i++) Play.Send("Panel4", "setShopBuyNum", "1");
        Assert.Equal("10", Shop.uilBuyNumTxt.text);

        Play.Send("Panel4", "closeShopBuy");
        Assert.False(Shop.goShopBuy.activeSelf);
    }

    [Fact]
    public void BuyCountStopsAtTheItemCapAndAFullBagCannotBuy()
    {
        Start("Money=90000\nItem=97\n");
        Open("Item");
        Play.Send("Panel4", "ctrlPopUpItemTab", "Shop");
        Play.Send("Panel4", "openShopBuy");
        // With 97 held, three presses stop at 2, since 97 + 2 = 99.
        for (int i = 0; i < 3; i++) Play.Send("Panel4", "setShopBuyNum", "1");
        Assert.Equal("2", Shop.uilBuyNumTxt.text);
        Play.Send("Panel4", "execShopBuy");
        Assert.Equal(99, Play.PP.iHaveItem);

        Play.Send("GameMng", "closePopUp", "ItemBuy");
        Open("Item");
        Play.Send("Panel4", "ctrlPopUpItemTab", "Shop");
        Play.Send("Panel4", "openShopBuy");
        // At 99 the count stays at 1 and OK stays off.
        Play.Send("Panel4", "setShopBuyNum", "1");
        Assert.Equal("1", Shop.uilBuyNumTxt.text);
        Assert.False(Shop.bcShopBuyOk.enabled);
    }

    [Fact]
    public void GalleryAsksForAnInterstitialAndShowsThePagesUpToTheLevelWithTheVoices()
    {
        Start("NowLv=6\n");
        // Only log lines written after this point count, so an ad shown earlier in the run cannot
        // satisfy the check.
        int iLog = Host.Log.Count;
        Open("Gallery");
        Assert.Contains(Host.Log.Skip(iLog), l => System.Text.RegularExpressions.Regex.IsMatch(l,
            @"^\[ad\] show (i-mobile full screen|nend interstitial|Adfurikun interstitial|Aid dialog)"));
        var g = Play.Game;
        // At level 6 the gallery has three pages, and Left is off on the first.
        Assert.Equal("1 / 3", g.S_Gallery.goObjPageNum.GetComponent<UILabel>().text);
        Assert.False(On(g.S_Gallery.goObjLeft));

        Play.Send("GameMng", "setGalleryPageMove", "1");
        // Page 2 fills the second detail slot with the level-6 sprite and leaves the third empty.
        Assert.Equal("diary06_1", g.S_GalleryPage.goObjDetail2.GetComponent<UISprite>().spriteName);
        Assert.Equal("", g.S_GalleryPage.goObjDetail3.GetComponent<UISprite>().spriteName);
        Play.Send("GameMng", "setGalleryPageMove", "1");
        // Right is off on the last page, and -1 goes back to page 2.
        Assert.False(On(g.S_Gallery.goObjRight));
        Play.Send("GameMng", "setGalleryPageMove", "-1");
        Assert.Equal("2 / 3", g.S_Gallery.goObjPageNum.GetComponent<UILabel>().text);

        Play.Send("GameMng", "setGalleryDetailChara", "5");
        Assert.True(Play.Active("GalleryDetailChara5(Clone)"));
        Play.Send("GameMng", "setGalleryVoice", "5");
        string strVoice = Play.Playing("CharaVoice");
        Assert.StartsWith("Chara05_serif", strVoice);
        // The speech sprite's name is the playing clip's name in lower case.
        Assert.Equal(strVoice.ToLower(), g.S_GalleryDetailChara.goSerif.GetComponent<UISprite>().spriteName);
        // Sending the same voice again stops it and hides the speech sprite.
        Play.Send("GameMng", "setGalleryVoice", "5");
        Play.Wait(0.1f);
        Assert.Null(Play.Playing("CharaVoice"));
        Assert.False(g.S_GalleryDetailChara.goSerif.activeSelf);

        Play.Send("GameMng", "closeGalleryDetail");
        Assert.False(Play.Active("GalleryDetailChara5(Clone)"));
        Play.Send("GameMng", "closePopUp", "Gallery");
        Assert.False(Play.Active("Gallery(Clone)"));
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void HelpNextGoesToTheLastPageWhichHasNoNext()
    {
        Start("");
        Open("Help");
        Assert.Equal("help01", Play.Game.S_Help.uisContents.spriteName);
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Play.Game.S_Help.goNext.activeSelf);
            // Three presses go from help01 to help04.
            Play.Send("Panel4", "setHelpNext");
        }
        Assert.Equal("help04", Play.Game.S_Help.uisContents.spriteName);
        Assert.False(Play.Game.S_Help.goNext.activeSelf);
    }

    [Fact]
    public void SettingSwitchesTheSoundShowsTheStaffAndTheReviewStaysDone()
    {
        string data = Start("");
        Open("Setting");
        var s = Play.Game.S_Setting;
        Assert.Equal("sound_on", s.goObjSettingSound.GetComponent<UISprite>().spriteName);
        Play.Send("GameMng", "setAudio");
        Assert.Equal("sound_off", s.goObjSettingSound.GetComponent<UISprite>().spriteName);
        // setAudio switches the sprite to off and sets AudioListener.volume to 0; a second call
        // switches both back.
        Assert.Equal(0f, AudioListener.volume);

        Play.Send("GameMng", "openGameStaff");
        Play.Wait(1);
        Assert.True(s.goObjStaff.activeSelf);
        Assert.False(s.goObjSetting.activeSelf);
        Play.Send("GameMng", "closeGameStaff");
        Play.Wait(1);
        Assert.True(s.goObjSetting.activeSelf);
        Assert.False(s.goObjStaff.activeSelf);

        Play.Send("GameMng", "callReview");
        Assert.Contains("OpenURL " + Play.Game.strReviewURL, Host.Log);

        // In a new run on the same folder the volume is still 0 and the review button shows its
        // second sprite, so both settings were saved.
        Start(null, data);
        Assert.Equal(0f, AudioListener.volume);
        Open("Setting");
        s = Play.Game.S_Setting;
        Assert.Equal("sound_off", s.goObjSettingSound.GetComponent<UISprite>().spriteName);
        Assert.Equal("button_review_2", s.goObjSetting.transform.FindChild("Review").FindChild("Btn").GetComponent<UISprite>().spriteName);
        Play.Send("GameMng", "setAudio");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("sound_on", s.goObjSettingSound.GetComponent<UISprite>().spriteName);
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void WallOpenShowsTheAppliPromotionWall()
    {
        Start("");
        Play.Send("GameMng", "wallOpen");
        Assert.Contains(Host.Log, l => l.StartsWith("[ad] show AppliPromotion wall"));
    }
}

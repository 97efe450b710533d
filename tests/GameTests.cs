/*
 * Drives play from a first launch through the opening, food spawning, feeding and level-up. Each
 * test starts a new run with Play.Start, often on a folder of saved lines built by Play.Saved,
 * sends messages to GameMng through Play.Send and advances time in 1/30-second frames with
 * Play.Wait or Until. Checks read screen objects, GameMng and PPMng fields, and PlayerPrefs. Text
 * and Sprite read the label text or sprite name of an active object by name and throw when that
 * object is hidden.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// From a new start to growing up (opening, foods, feeding, level-up).
public class GameTests
{
    static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }
    static string Sprite(string name) { return GameObject.Find(name).GetComponent<UISprite>().spriteName; }

    /// <summary>
    /// Runs up to seconds × 30 frames and stops early once done holds. It then asserts done, so a
    /// timeout fails the test; Until(..., 10) allows 300 frames.
    /// </summary>
    static void Until(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 30 && !done(); i++) Play.Wait(1f / 30f);
        Assert.True(done());
    }

    /// <summary>
    /// GetInt gives 0 for a missing key, so absent food types add nothing.
    /// </summary>
    static int SavedFoods() { return PlayerPrefs.GetInt("Food1") + PlayerPrefs.GetInt("Food2") + PlayerPrefs.GetInt("Food3"); }

    [Fact]
    public void OpeningPagesLeadToTheGameScreenAndAFirstGameSetUp()
    {
        // With no data folder given, a new empty one is used, so this is a first launch.
        Play.Start();
        Play.Wait(1);
        Assert.Equal("OP", Play.Playing("BGM"));
        Assert.True(AdsManager.instance.C_AdBanner[0].gcAdBanner.bBannerShow);
        for (int i = 2; i <= 5; i++)
        {
            Assert.True(Play.Active("OP" + (i - 1) + "(Clone)"));
            Play.Send("GameMng", "setOpNext", i.ToString());
            // Wait(1.5f) runs 45 frames per page.
            Play.Wait(1.5f);
        }
        Play.Wait(0.5f);

        Assert.False(Play.Active("OPTap(Clone)"));
        Assert.True(Play.Active("Bg1(Clone)") && Play.Active("Chara1(Clone)"));
        Assert.Equal("levelnumber01", Sprite("Lv"));
        // The experience text reads current/needed, and level 1 needs 70.
        Assert.Equal("0/70", Text("ExpTxt"));
        Assert.Equal("2000", Text("MoneyTxt"));
        Assert.Equal("BGM1", Play.Playing("BGM"));
        Assert.Contains("Icon1 True", AdsManager.instance.strAdsIconDebug);
        Assert.Equal(10, Play.Game.listFoodAppear.Count);
        // The ten foods on screen match the total of the three saved food keys.
        Assert.Equal(10, SavedFoods());
        Assert.Equal(1, Play.PP.iHaveItem);
        Assert.Equal(1, PlayerPrefs.GetInt("Opening"));
        Assert.True(Play.Active("Help(Clone)"));
        Assert.Equal(0, Host.Errors);
    }

    [Theory]
    [InlineData(false, 10f, 1)]
    [InlineData(true, 3f, 3)]
    public void FoodsAppearByTheirIntervalAndRatesUpToTheCap(bool bItem, float fInterval, int iType)
    {
        Play.Start(Play.Saved("Opening=1", "Exp=5", "Item=1"));
        GameMng game = Play.Game;
        // Each list of rates allows one type only and the cap is 2, so the spawned type is fixed:
        // type 1 without the item and type 3 with it.
        game.iFoodNRate = 1; game.iFoodRRate = 0; game.iFoodSRRate = 0;
        game.iFoodNRateItem = 0; game.iFoodRRateItem = 0; game.iFoodSRRateItem = 1;
        game.iFoodMaxNum = 2;
        Play.Wait(0.5f);
        if (bItem) Play.Send("GameMng", "setItemUse", "1");

        // For an interval of 10 this waits 9.3 s (279 frames) after the first 0.5 s, so no food
        // has appeared yet. The next 0.4 s passes the 10-second mark.
        Play.Wait(fInterval - 0.7f);
        Assert.Empty(game.listFoodAppear);
        Play.Wait(0.4f);
        Assert.Single(game.listFoodAppear);
        // Three more intervals would allow more foods, but the count stays at the cap of 2.
        Play.Wait(fInterval * 3);
        Assert.Equal(2, game.listFoodAppear.Count);
        Assert.All(game.listFoodAppear, f => Assert.Equal(iType, f.iType));
        Assert.Equal(2, PlayerPrefs.GetInt("Food" + iType));
    }

    [Theory]
    [InlineData(35, 1, 6)]
    [InlineData(100000, 1, 20)]
    [InlineData(35, 11, 3)]
    public void ANewStartPutsBackTheSavedFoodsAndThoseDueForTheTimeAway(int iSecondsAway, int iLv, int iFoods)
    {
        // Ticks for the moment iSecondsAway seconds ago, saved under the key as the game spells
        // it.
        long lTicks = DateTime.Now.AddSeconds(-iSecondsAway).Ticks;
        Play.Start(Play.Saved("Opening=1", "Exp=5", "NowLv=" + iLv, "Food2=2", "Food3=1", "LastFoorAppearTime=" + lTicks));
        Play.Wait(0.1f);

        // Three foods are saved. At level 1, 35 s away gives 6 and 100000 s gives 20; at level 11
        // only the 3 saved come back.
        Assert.Equal(iFoods, Play.Game.listFoodAppear.Count);
        Assert.Equal(iFoods, SavedFoods());
        // The two saved type-2 foods are expected among the first three in the list.
        Assert.Equal(2, Play.Game.listFoodAppear.Take(3).Count(f => f.iType == 2));
    }

    [Fact]
    public void TappedFoodsAreEatenInTurnAndTheCharacterWandersWhenIdle()
    {
        Play.Start(Play.Saved("Opening=1", "Exp=5", "Food1=1", "Food3=1"));
        Play.Wait(0.5f);
        GameMng game = Play.Game;
        GameObject goFood1 = game.listFoodAppear[0].goObj;
        Play.Send("GameMng", "setFoodEat", "1");
        Play.Send("GameMng", "setFoodEat", "2");
        // The first food's collider is off right after the tap, before the food is eaten.
        Assert.False(goFood1.GetComponent<BoxCollider>().enabled);

        // Once food 1 is eaten, the remaining one is number 2. Experience has gone from 5 to 8 and
        // money from 2000 to 2001.
        Until(() => game.listFoodAppear.Count == 1, 10);
        Assert.Equal(2, game.listFoodAppear[0].iNum);
        Assert.Equal("8/70", Text("ExpTxt"));
        Assert.Equal("2001", Text("MoneyTxt"));
        Assert.Equal("coin", Play.Playing("Sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("Food1"));

        Until(() => game.listFoodAppear.Count == 0, 10);
        // The type-3 food adds 10 more experience (8 to 18) and 5 coins (2001 to 2006).
        Assert.Equal(18, Play.PP.iNowExp);
        Assert.Equal(2006, PlayerPrefs.GetInt("Money"));
        Vector3 v3Eaten = game.S_ObjChara.goObj.transform.localPosition;
        Play.Wait(1);
        Assert.False(game.S_ObjChara.CharaScript.bEat);
        // A second after eating ends, the character is no longer eating and has moved from where
        // it ate.
        Assert.NotEqual(v3Eaten, game.S_ObjChara.goObj.transform.localPosition);
        Assert.Equal(0, Host.Errors);
    }

    /// <summary>
    /// Type 2 gives 5 experience and 2000 + 3 = 2003 money. For type 3, money starting 1 below
    /// 99999 stops at 99999.
    /// </summary>
    [Theory]
    [InlineData(2, 2000, 5, 2003)]
    [InlineData(3, 99998, 10, 99999)]
    public void EatingGivesExperienceAndCoinsByTypeButNoMoneyPastTheCap(int iType, int iMoney, int iExp, int iMoneyAfter)
    {
        Play.Start(Play.Saved("Opening=1", "Exp=5", "Money=" + iMoney, "Food" + iType + "=1"));
        Play.Wait(0.5f);
        Play.Send("GameMng", "setFoodEat", "1");
        Until(() => Play.Game.listFoodAppear.Count == 0, 10);

        Assert.Equal(5 + iExp, Play.PP.iNowExp);
        Assert.Equal(iMoneyAfter, PlayerPrefs.GetInt("Money"));
        Play.Wait(1);
        Transform trPanel2 = Play.Game.goPanel2.transform;
        // The coins shown under Panel2 number iType × 2 - 1: 3 for type 2 and 5 for type 3, even
        // when the cap keeps the total at 99999.
        Assert.Equal(iType * 2 - 1, Enumerable.Range(0, trPanel2.childCount).Count(i => trPanel2.GetChild(i).gameObject.name == "Money(Clone)"));
    }

    [Fact]
    public void EnoughExperienceEvolvesTheCharacterIntoItsNextForm()
    {
        // Starting at 68, the food's 3 experience gives 71, which passes level 1's 70.
        Play.Start(Play.Saved("Opening=1", "Exp=68", "Food1=1"));
        Play.Wait(0.5f);
        Play.Send("GameMng", "setFoodEat", "1");
        Until(() => Play.Active("LvUpResult(Clone)"), 15);
        Assert.Equal("LevelUp", Play.Playing("Sound"));
        Play.Wait(1.2f);

        Assert.True(Play.Active("Bg2(Clone)") && Play.Active("Chara2(Clone)"));
        Assert.False(Play.Active("Bg1(Clone)") || Play.Active("Chara1(Clone)"));
        Assert.Equal("levelup_02", Sprite("GrowMongon"));
        Assert.Equal("levelnumber02", Sprite("Lv"));
        // The 1 left over from 71 - 70 carries into level 2, which needs 160.
        Assert.Equal("1/160", Text("ExpTxt"));
        Assert.Equal(2, PlayerPrefs.GetInt("NowLv"));
        Assert.False(Play.Active("AllNoneActive"));

        Play.Send("GameMng", "closeLvUpResult");
        Play.Wait(0.1f);
        Assert.False(Play.Active("LvUpResult(Clone)"));
        Assert.Equal(0.2f, GameObject.Find("UI Root").GetComponent<AudioSource>().volume);
        Assert.True(AdsManager.instance.C_AdIcon[0].gcAdIcon.bIconShow);
        Assert.True(Play.Game.S_ObjChara.twpObj.enabled);
        Assert.Equal(0, Host.Errors);
    }

    /// <summary>
    /// A type-1 food adds 3. From 66 that gives 69, short of 70; from 67 it gives exactly 70, which
    /// is enough to level up.
    /// </summary>
    [Theory]
    [InlineData(66, false)]
    [InlineData(67, true)]
    public void TheLevelUpComesAtTheLevelsThreshold(int iExp, bool bLvUp)
    {
        Play.Start(Play.Saved("Opening=1", "NowLv=1", "Exp=" + iExp, "Food1=1"));
        Play.Wait(0.5f);
        Play.Send("GameMng", "setFoodEat", "1");
        Until(() => Play.Game.listFoodAppear.Count == 0, 10);

        Assert.Equal(bLvUp, Play.Game.bLvUp);
        Assert.Equal(bLvUp ? 2 : 1, Play.PP.iNowlv);
    }
}

// The ads layer run from the example's scene: what the stand-in SDKs show, with their spots and timing.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// These are the whole lines that AdStandIn.Once logs, so an equal line also proves the spot:
    /// 810001 for i-mobile and 201 for nend.
    /// </summary>
    const string ImInters = "[ad] show i-mobile full screen 810001", NendInters = "[ad] show nend interstitial 201";

    static AdsManager Ads { get { return AdsManager.instance; } }

    // tests/data/rates/FOLDER/: good (other rates than the inspector's), nocsv (version only), bad (8 columns),
    // wide (a header of 8 columns over rows of 9); none is missing.
    static string Rates(string folder, [CallerFilePath] string f = "") { return "file://" + Path.GetDirectoryName(f) + "/data/rates/" + folder + "/"; }

    /// <summary>
    /// This returns the visible ads whose text holds any of the words, in the sorted order of
    /// AdStandIn.Shown.
    /// </summary>
    static string[] On(params string[] words) { return AdStandIn.Shown.Where(s => words.Any(s.Contains)).ToArray(); }

    static string[] Shows(int mark, string words)
    {
        // Only lines logged after index mark count, so a mark taken just before an action leaves
        // earlier shows out. The words are split at '|' and any one of them may match:
        // "full|inters" takes both the i-mobile full-screen line and the nend interstitial line.
        // Hide lines start with "[ad] hide" and never match.
        return Host.Log.Skip(mark).Where(l => l.StartsWith("[ad] show") && words.Split('|').Any(l.Contains)).ToArray();
    }

    [Fact]
    public void StartSetsUpOneManagerThatOutlivesASceneLoad()
    {
        Play.Start();
        Assert.True(Ads.bAdAwake);
        // 360 is the 720-pixel screen width divided by the device density of 2.
        Assert.Equal(360, Ads.iWDensity);
        Assert.Equal(2f, Ads.fWDIP);
        Assert.All(new[] { "AdfurikunUtility", "AdBanner4(Clone)", "AdIcon1(Clone)", "AdInters(Clone)", "AdWall(Clone)" }, n => Assert.True(Play.Active(n)));
        AdsManager first = Ads;

        // Host.LoadLevel destroys the roots that are not kept, so a second AdsManager or a new
        // instance after the load would fail the next two checks.
        Play.Send("AdsManager", "testMoveScene", "Ads");
        Play.Wait(1);
        Assert.Same(first, Ads);
        Assert.Single(Host.Roots, g => g.name == "AdsManager");
        int mark = Host.Log.Count;
        foreach (string n in new[] { "imobile", "nend", "Aid", "Adfurikun" }) Play.Send("AdsManager", "testIntersShow", n);
        Play.Wait(0.1f);
        // Every show line holds a space, so " " takes all the shows since mark, in the order the
        // four sends asked for them.
        Assert.Equal(new[] { ImInters, NendInters, "[ad] show Aid dialog aid-media-1", "[ad] show Adfurikun interstitial 0" }, Shows(mark, " "));
        Assert.Equal(0, Host.Errors);
    }

    [Theory]
    [InlineData("good", 0, null, "Ver Check Success\nNewFileGet Success", 2, "45 15 0")]
    [InlineData("good", 2, "33", "Ver Check Success\nLocalLoad Success", 2, "33 15 0")]
    [InlineData("good", 2, null, "LocalLoad Miss\nNewFileGet Success", 2, "45 15 0")]
    [InlineData("none", 0, null, "VerCheck Miss DefaultSetting", 0, "20 30 1")]
    [InlineData("nocsv", 0, null, "NewFileGet Miss DefaultSetting", 0, "20 30 1")]
    [InlineData("bad", 0, null, "NewFileGet Success\nParam Error", 2, "20 30 1")]
    [InlineData("wide", 0, null, "Ver Check Success\nNewFileGet Success", 2, "45 15 1")]
    public void RatesComeFromTheServerOrTheCacheOrTheInspector(string folder, int savedVer, string cachedRate, string debug, int ver, string rates)
    {
        string data = Play.NewData(), cache = Path.Combine(data, "cache", "Android.csv");
        // The saved rate version is written into the prefs file before Start, so it is in place
        // when the game first reads its saved data.
        File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "AdRateVer=" + savedVer + "\n");
        if (cachedRate != null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(cache));
            // The cache is the good server file with its row that starts with 45 changed to the
            // cached rate, so a local load gives 33 where a server fetch gives 45.
            File.WriteAllText(cache, File.ReadAllText(new System.Uri(Rates("good")).LocalPath + "Dev/Android.csv").Replace("\n45,", "\n" + cachedRate + ","));
        }
        Play.Start(data, Rates(folder));
        // The banner is asked for while the set-up is still running, which the next line confirms.
        Ads.ctrlBannerView(2, true);
        Assert.False(Ads.bAdAwake);
        Play.Wait(1);

        Assert.EndsWith(debug + "\n", Ads.strAdsWWWDebug);
        Assert.Equal(ver, PlayerPrefs.GetInt("AdRateVer"));
        Assert.Equal(ver > 0, File.Exists(cache));
        // The three rates are banner refresh, icon refresh and the i-mobile interstitial rate,
        // joined by spaces; "20 30 1" comes from the rows where no usable file arrived.
        Assert.Equal(rates, Ads.C_AdBanner[0].gcAdBanner.fBannerRefreshRate + " " + Ads.C_AdIcon[0].gcAdIcon.fIconRefreshRate + " " + Ads.gcAdInters.iUnitIntersImRate);
        // kept before the set-up, applied after it
        Assert.True(Ads.bAwakeLastBannerView[1]);
        Assert.Single(On("nend-banner-key2/"));
        Assert.Equal(0, Host.Errors);
    }

    [Theory]
    [InlineData("testBannerShow", "testBannerHide", "2", 20f, "610002", "nend-banner-key2/", "i-mobile,i-mobile,nend")]
    [InlineData("testIconShow", "testIconHide", "1", 30f, "710001", "nend-icon-key/", "i-mobile,nend")]
    public void ShowRotatesTheNetworksByTheirRatesAndHideHidesThem(string show, string hide, string no, float refresh, string im, string nend, string round)
    {
        Play.Start();
        Play.Wait(1);
        Play.Send("AdsManager", show, no);
        // n is the number of ads in one round: 3 for the banner ("i-mobile,i-mobile,nend"), so 6
        // slots are watched in all.
        int n = round.Split(',').Length;
        List<string> seen = new List<string>();
        for (int i = 0; i < 2 * n; i++)
        {
            // Each slot lasts refresh seconds (1, then refresh-2, then 1: 20 seconds for the
            // banner). Exactly one ad is on screen, and it must still be the same one a second
            // before the slot ends.
            Play.Wait(1);
            string now = Assert.Single(On(im, nend));
            Play.Wait(refresh - 2);
            Assert.Equal(now, Assert.Single(On(im, nend)));
            Play.Wait(1);
            seen.Add(now.Contains(im) ? "i-mobile" : "nend");
        }
        // Each round is sorted before the compare, so the order inside a round is free, but each
        // network must show as often as the list says.
        for (int r = 0; r < 2 * n; r += n) Assert.Equal(round, string.Join(",", seen.Skip(r).Take(n).OrderBy(s => s)));

        Play.Send("AdsManager", hide, no);
        Assert.Empty(On(im, nend));
    }

    [Fact]
    public void OutsideJapaneseTheBannerIsOnlyAdfurikun()
    {
        Play.Start(language: SystemLanguage.English);
        for (int i = 0; i < 3; i++)
        {
            Play.Wait(20);
            // Every 20 seconds the banner is still "Kaigai", with Adfurikun banner 0 as the only
            // ad on screen.
            Assert.Equal("Kaigai", Ads.C_AdBanner[0].gcAdBanner.strNowBanner);
            Assert.Equal(new[] { "Adfurikun banner 0" }, AdStandIn.Shown);
        }
    }

    [Theory]
    [InlineData(AdDataType.enumAdWPosProperty.CENTER, "0,141")]
    [InlineData(AdDataType.enumAdWPosProperty.RIGHT, "72,141")]
    public void ImobileSpotsRegisterAndShowInTurnAsThePluginAnswersReady(AdDataType.enumAdWPosProperty iconPos, string iconAt)
    {
        Play.Start();
        Ads.C_AdIcon[0].gcAdIcon.IconWPosCommon = iconPos;
        Ads.C_AdIcon[0].gcAdIcon.iIconMarginRightCommon = 10;
        string[] chain = { "i-mobile register inline 31210/220001/610001", "show i-mobile 610001 Banner at Center,BOTTOM",
            "i-mobile register inline 31210/220001/610002", "show i-mobile 610002 Banner at 20,72",
            "i-mobile register inline 31210/220001/710001", "show i-mobile 710001 ICON at " + iconAt };
        System.Func<string[]> seen = () => Host.Log.Where(l => l.Contains(" inline ") || l.StartsWith("[ad] show i-mobile 6") || l.StartsWith("[ad] show i-mobile 7"))
            .Select(l => l.Substring(5)).ToArray();
        // Before any frame only the first spot has registered and shown.
        Assert.Equal(chain.Take(2), seen());
        Play.Wait(1f / 30);
        Assert.Equal(chain, seen());
        Play.Wait(1);
        // A further second adds no lines, so no spot registers or shows twice.
        Assert.Equal(chain, seen());
        Assert.True(Ads.C_AdBanner[1].gcAdBanner.bImFirstShow && Ads.C_AdIcon[0].gcAdIcon.bImFirstShow);
    }

    [Fact]
    public void AnImobileAdWithoutAControlIdIsRegisteredOnceMoreThenTheOtherNetworkShows()
    {
        Play.Start();
        // ZeroIds is set after Start but before the first frame, so every show inside that frame
        // gets 0 as its control id.
        IMobileSdkAdsUnityPlugin.ZeroIds = true;
        Play.Wait(1);
        foreach (string spot in new[] { "610002", "710001" })
            Assert.Equal(2, Host.Log.Count(l => l.EndsWith("register inline 31210/220001/" + spot)));
        Play.Send("AdsManager", "testBannerShow", "2");
        Play.Send("AdsManager", "testIconShow", "1");
        Assert.Single(On("nend-banner-key2/"));
        Assert.Single(On("nend-icon-key/"));
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void WithoutTheInterstitialAndWallPrefabsTheSetUpEndsAndTheGamesAdCallsPass()
    {
        Play.Start(Play.Saved("Opening=1"), Rates("nocsv"));
        // The interstitial and wall managers are removed before the first frame runs the set-up.
        Ads.gcAdInters = null;
        Ads.gcAdWall = null;
        Play.Wait(1);
        Assert.True(Ads.bAdAwake);
        Assert.NotEmpty(AdStandIn.Shown);
        Play.Send("GameMng", "openPopUp", "Gallery");
        Play.Send("GameMng", "wallOpen");
        Play.Wait(1);
        Assert.True(Play.Active("Gallery(Clone)"));
        Assert.Equal(0, Host.Errors);
    }

    [Fact]
    public void DispersionAndTheBackKeysShowEachNetworkOncePerRoundAfterTheInterval()
    {
        Play.Start();
        Play.Wait(1);
        List<string> seen = new List<string>();
        for (int i = 0; i < 6; i++)
        {
            int mark = Host.Log.Count;
            if (i < 3) Play.Send("AdsManager", "ctrlIntersDispersionView");
            else
            {
                // Slots 3, 4 and 5 press Escape, Home and Menu for one frame of 1/30 second.
                // Input.GetKeyDown is true only in that frame, because the key was not held in the
                // frame before.
                Host.KeysHeld.Add(new[] { KeyCode.Escape, KeyCode.Home, KeyCode.Menu }[i - 3]);
                Play.Wait(1f / 30);
                Host.KeysHeld.Clear();
            }
            // Nothing shows at 0.4 seconds and one ad shows by 0.6 seconds, so the delay lies
            // between the two.
            Play.Wait(0.4f);
            Assert.Empty(Shows(mark, "full|inters|dialog"));
            Play.Wait(0.2f);
            seen.Add(Assert.Single(Shows(mark, "full|inters|dialog")));
        }
        string[] all = { "[ad] show Aid dialog aid-media-1", ImInters, NendInters };
        // Sorted, each group of three must be exactly one of each network.
        Assert.Equal(all, seen.Take(3).OrderBy(s => s));
        Assert.Equal(all, seen.Skip(3).OrderBy(s => s));
    }

    [Fact]
    public void TimeLagShowsTheCsvsNetworkOneAndOnEverySecondCallNetworkTwo()
    {
        Play.Start(rates: Rates("good"));
        Play.Wait(1);
        foreach (bool second in new[] { false, true })
        {
            int mark = Host.Log.Count;
            Play.Send("AdsManager", "ctrlIntersWTimeLag");
            // The first show falls between 0.9 and 1.1 seconds after the call and is always nend.
            // A second show, i-mobile, comes between 2.9 and 3.1 seconds, but only on the second
            // call.
            Play.Wait(0.9f);
            Assert.Empty(Shows(mark, "full|inters"));
            Play.Wait(0.2f);
            Assert.Equal(new[] { NendInters }, Shows(mark, "full|inters"));
            Play.Wait(1.8f);
            Assert.Equal(new[] { NendInters }, Shows(mark, "full|inters"));
            Play.Wait(0.2f);
            Assert.Equal(second ? new[] { NendInters, ImInters } : new[] { NendInters }, Shows(mark, "full|inters"));
        }
    }

    [Fact]
    public void WallsShowByNameAndByTheCsvsTargets()
    {
        Play.Start(rates: Rates("good"));
        Play.Wait(1);
        int mark = Host.Log.Count;
        Play.Send("AdsManager", "testWallShow", "AppliPromotion");
        Play.Send("AdsManager", "testWallShow", "imobile");
        Play.Send("AdsManager", "ctrlShowWallTarget1");
        Play.Send("AdsManager", "ctrlShowWallTarget2");
        string ap = "[ad] show AppliPromotion wall ap-app-key", im = "[ad] show i-mobile full screen 910001";
        // The two named walls show first, and then the two csv targets: target 1 is i-mobile and
        // target 2 is AppliPromotion.
        Assert.Equal(new[] { ap, im, im, ap }, Shows(mark, "wall|910001"));
    }

    [Fact]
    public void AdsLookDrawsTheDeviceAndEachKindsDebugText()
    {
        Play.Start();
        Play.Send("AdsManager", "testIconShow", "1");
        Play.Send("AdsManager", "ctrlIntersDispersionView");
        Play.Send("AdsManager", "testWallShow", "imobile");
        Play.Wait(1);
        string gui = Assert.Single(Host.Gui, g => g.StartsWith("Label "));
        // Each piece must sit in the one label OnGUI draws; for example, Width Density 360 is the
        // 720-pixel width at density 2.
        foreach (string s in new[] { "端末言語 : 日本", "Width Density : 360", "Height DIP : 2", "WWW情報■■■■■■\nDontDestroyOnLoad\nWWW None\n",
            "バナー情報■■■■■■\nBanner1 False", "Banner1 True", "アイコン情報■■■■■■\nIcon1 False", "Icon1 True", "全面情報■■■■■■\n分散 ", "ウォール情報■■■■■■\nView imobile" })
            Assert.Contains(s, gui);
    }

    [Fact]
    public void BannerLoopHookTurnsBannersOneToFourOnAndOffEveryFiveSeconds()
    {
        Play.Start();
        Play.Wait(1);
        Play.Send("AdsManager", "testBannerLoop");
        // At 2.5 seconds the check lands mid-phase, and then every 5 seconds: off, on, off, on.
        Play.Wait(2.5f);
        foreach (bool on in new[] { false, true, false, true })
        {
            Assert.All(Ads.C_AdBanner, b => Assert.Equal(on, b.gcAdBanner.bBannerShow));
            Assert.Equal(on, AdStandIn.Shown.Count > 0);
            Play.Wait(5);
        }
    }

    [Fact]
    public void DeleteAllHookForgetsTheRateVersion()
    {
        string data = Play.Start(rates: Play.RatesUrl);
        Play.Wait(1);
        Play.Send("AdsManager", "testPlayerPrefsDeleteAll");
        // The second start reuses the first start's data folder, and the full fetch it logs shows
        // that no saved rate version was left.
        Play.Start(data, Play.RatesUrl);
        Play.Wait(1);
        Assert.EndsWith("Ver Check Success\nNewFileGet Success\n", Ads.strAdsWWWDebug);
    }
}

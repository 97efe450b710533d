// The host's part: builds the objects that the game's Unity scenes hold, with their inspector values, as a loaded
// scene would (each object built inactive, its fields filled, then activated so that Awake finds them).
// "Game" holds the game and the ads object; "Ads" holds only the ads object (the ads layer's own scene).
using System.Reflection;
using UnityEngine;

/// <summary>
/// Program hands Build to Host as its SceneLoader, and also calls it directly for the first "Game"
/// scene.
/// </summary>
public static class ExampleScene
{
    // Where AdsManager reads its rates with bUseWWW (its own files beside the example); null: the inspector's rates.
    public static string RatesUrl = "file://" + System.AppContext.BaseDirectory + "rates/";

    /// <summary>
    /// Only "Game" and "Ads" build anything; any other name is logged and changes nothing. The ads
    /// object is built and activated first, so its Awake has already run before any game object
    /// exists.
    /// </summary>
    public static void Build(string scene)
    {
        if (scene != "Game" && scene != "Ads")
        {
            Debug.Log("No scene " + scene);
            return;
        }
        BuildAds();
        if (scene == "Game") BuildGame();
    }

    // A component as the inspector leaves it: its public strings are empty, not null.
    static T Add<T>(GameObject go) where T : Component
    {
        // AddComponent wakes a component at once if its object is active in the scene, before the
        // strings below are filled, so objects from Inactive get their Awake only later. Only
        // public instance fields are touched, inherited ones included, and a string that already
        // has a value keeps it.
        T c = go.AddComponent<T>();
        foreach (FieldInfo fi in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            if (fi.FieldType == typeof(string) && fi.GetValue(c) == null) fi.SetValue(c, string.Empty);
        return c;
    }

    /// <summary>
    /// An object built here stays asleep until it is set active. Under an inactive parent it also
    /// waits for that parent, and only then does Awake run.
    /// </summary>
    static GameObject Inactive(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    static GameObject Prefab<T>(string name) where T : Component
    {
        GameObject go = Host.Prefab(name);
        Add<T>(go);
        return go;
    }

    static void BuildAds()
    {
        GameObject go = Inactive("AdsManager");
        // FindGameObjectWithTag finds this tag only once the object is active.
        go.tag = "AdsManager";
        AdsManager ads = Add<AdsManager>(go);
        AdsLook look = Add<AdsLook>(go);
        // The chained assignment switches all six AdsLook flags on.
        look.m_IsDeviceInfo = look.m_IsAdWWW = look.m_IsAdBanner = look.m_IsAdIcon = look.m_IsAdInters = look.m_IsAdWall = true;

        ads.bAdsDebug = true;
        // With "--rates none", RatesUrl is null, so bUseWWW is false and the URL becomes an empty
        // string rather than null, as the inspector would leave it.
        ads.bUseWWW = RatesUrl != null;
        ads.strGetURLCommon = RatesUrl ?? string.Empty;
        ads.strImPublisherId = "31210";
        ads.strImMediaIdAndroid = "220001";
        ads.goAdfuri = Prefab<AdfurikunUtility>("Adfurikun");
        // Four banner slots, each built from its own prefabs. Slot 2, for example, gets rates
        // adfuri 0, im 2 and nend 1, and sits at TOP with a top margin of 60 and a bottom margin
        // of 0. Its im spot id is "610002" and its nend spot is 302.
        ads.C_AdBanner = new[]
        {
            Banner(1, 1, 1, 1, AdDataType.enumAdHPosProperty.BOTTOM, 0),
            Banner(2, 0, 2, 1, AdDataType.enumAdHPosProperty.TOP, 60),
            Banner(3, 0, 0, 1, AdDataType.enumAdHPosProperty.BOTTOM, 60),
            Banner(4, 0, 0, 0, AdDataType.enumAdHPosProperty.TOP, 0),
        };

        GameObject goIcon = Host.Prefab("AdIcon1");
        AdsIconManager icon = Add<AdsIconManager>(goIcon);
        icon.fIconRefreshRate = 30f;
        icon.iIconImRate = 1;
        icon.iIconNendRate = 1;
        icon.iImDebugNo = 1;
        icon.strIconImSpotIdAndroid = "710001";
        icon.strNendApiKeyAndroid = "nend-icon-key";
        icon.iNendSpotIdAndroid = 101;
        icon.goNendIcon = Prefab<NendAdIcon>("NendAdIcon");
        icon.IconHPosCommon = AdDataType.enumAdHPosProperty.TOP;
        icon.IconWPosCommon = AdDataType.enumAdWPosProperty.CENTER;
        icon.iIconNumCommon = 4;
        icon.iIconMarginTopCommon = 120;
        // Only goAdIcon is filled; gcAdIcon stays null here, as gcAdBanner does in each banner
        // entry.
        ads.C_AdIcon = new[] { new AdDataType.AdIconProperty { goAdIcon = goIcon } };

        ads.goAdInters = Host.Prefab("AdInters");
        AdsIntersManager inters = Add<AdsIntersManager>(ads.goAdInters);
        inters.iUnitIntersImRate = 1;
        inters.iUnitIntersNendRate = 1;
        inters.iUnitIntersAidRate = 1;
        inters.fUnitInterVal = 0.5f;
        inters.iWViewRate = 2;
        inters.fWInterVal1 = 1f;
        inters.fWInterVal2 = 2f;
        inters.WIntersAdNetworkAndroid1 = AdDataType.enumWIntersAndroid.imobile;
        inters.WIntersAdNetworkAndroid2 = AdDataType.enumWIntersAndroid.Nend;
        inters.strIntersImSpotIdAndroid = "810001";
        inters.goNendInters = Prefab<NendAdInterstitial>("NendInters");
        inters.strIntersNendApiKeyAndroid = "nend-inters-key";
        inters.strIntersNendSpotIdAndroid = "201";
        inters.goAid = Prefab<AidManager>("Aid");
        inters.strAidIdAndroid = "aid-media-1";

        ads.goAdWall = Host.Prefab("AdWall");
        AdsWallManager wall = Add<AdsWallManager>(ads.goAdWall);
        wall.strAppliPromotionAppKeyAndroid = "ap-app-key";
        wall.strWallImSpotIdAndroid = "910001";
        wall.strTargetAdNetworkAndroid1 = "AppliPromotion";
        wall.strTargetAdNetworkAndroid2 = "imobile";
        // Activated last, so AdsManager and then AdsLook wake, in the order they were added, with
        // every field above already set.
        go.SetActive(true);
    }

    /// <summary>
    /// Builds one banner slot from the prefabs "AdBanner"+no and "NendAdBanner"+no. The margin goes
    /// only to the side that pos names, and the other side gets 0.
    /// </summary>
    static AdDataType.AdBannerProperty Banner(int no, int adfuri, int im, int nend, AdDataType.enumAdHPosProperty pos, int margin)
    {
        GameObject go = Host.Prefab("AdBanner" + no);
        AdsBannerManager banner = Add<AdsBannerManager>(go);
        banner.fBannerRefreshRate = 20f;
        banner.iBannerAdfuriRate = adfuri;
        banner.iBannerImRate = im;
        banner.iBannerNendRate = nend;
        banner.iImDebugNo = no;
        // This is string concatenation: no 3 gives "610003", and no 12 would give "6100012".
        banner.strBannerImSpotIdAndroid = "61000" + no;
        banner.strNendApiKeyAndroid = "nend-banner-key" + no;
        banner.iNendSpotIdAndroid = 300 + no;
        banner.goNendBanner = Prefab<NendAdBanner>("NendAdBanner" + no);
        banner.BannerHPosCommon = pos;
        banner.iBannerMarginTopCommon = pos == AdDataType.enumAdHPosProperty.TOP ? margin : 0;
        banner.iBannerMarginBottomCommon = pos == AdDataType.enumAdHPosProperty.BOTTOM ? margin : 0;
        return new AdDataType.AdBannerProperty { goAdBanner = go };
    }

    static void BuildGame()
    {
        // UI Root stays inactive while its children are built and sorted, so none of them wakes
        // early.
        GameObject uiRoot = Inactive("UI Root");
        AudioSource ambient = Add<AudioSource>(uiRoot);
        // The cast throws if the asset is not an AudioClip; a missing asset leaves the clip null.
        ambient.clip = (AudioClip)Resources.Load("Sounds/Ambient");
        ambient.loop = true;
        Add<NGUIUtilScalableUIRoot>(uiRoot);
        Inactive("WallTop", uiRoot).transform.localPosition = new Vector3(0, 300, 0);
        Inactive("WallDown", uiRoot).transform.localPosition = new Vector3(0, -380, 0);
        // Kept in a local because GameMng also takes this wall as goWallRight.
        GameObject wallRight = Inactive("WallRight", uiRoot);
        wallRight.transform.localPosition = new Vector3(300, 0, 0);
        Inactive("WallLeft", uiRoot).transform.localPosition = new Vector3(-300, 0, 0);
        foreach (string name in new[] { "BGM", "Sound", "CharaVoice" }) Inactive(name, uiRoot);

        GameObject go = Inactive("GameMng");
        GameMng game = Add<GameMng>(go);
        // GameMng, AppMng and PPMng share one object, which is how AppMng and ItemShop reach PPMng
        // with GetComponent.
        Add<AppMng>(go);
        Add<PPMng>(go);
        game.goPanel1 = Inactive("Panel1", uiRoot);
        game.goPanel2 = Inactive("Panel2", uiRoot);
        game.goPanel3 = Inactive("Panel3", uiRoot);
        game.goPanel4 = Inactive("Panel4", uiRoot);
        game.goPanel5 = Inactive("Panel5", uiRoot);
        game.goAllNoneActive = Inactive("AllNoneActive", uiRoot);
        game.goWallRight = wallRight;
        game.iMaxLv = 12;
        game.iOpeningNum = 4;
        game.iHaveMaxMoney = 99999;
        game.iHaveMaxItem = 99;
        game.iItemPrice = 300;
        game.iMaxItemBuyNum = 10;
        game.iMaxHelpNum = 4;
        game.strCommonResPath = "Common/";
        game.strOpeningResPath = "Opening/";
        game.strGameResPath = "Game/";
        game.strReviewURL = "market://details?id=jp.example.growup";
        game.fItemUseTime = 30f;
        game.fFoodAppearTime = 10f;
        game.fFoodAppearTimeItem = 3f;
        game.iFoodMaxNum = 20;
        // Each rate triple sums to 100: 70+25+5, and 30+50+20 for the item triple.
        game.iFoodNRate = 70;
        game.iFoodRRate = 25;
        game.iFoodSRRate = 5;
        game.iFoodNRateItem = 30;
        game.iFoodRRateItem = 50;
        game.iFoodSRRateItem = 20;

        // Every child of UI Root is switched on, walls and panels included, except AllNoneActive.
        // UI Root is still inactive, so nothing wakes yet.
        for (int i = 0; i < uiRoot.transform.childCount; i++)
            uiRoot.transform.GetChild(i).gameObject.SetActive(uiRoot.transform.GetChild(i).gameObject != game.goAllNoneActive);
        // UI Root wakes its tree before GameMng's object is activated. GameMng's Awake can then
        // find those objects with GameObject.Find, which skips inactive ones.
        uiRoot.SetActive(true);
        go.SetActive(true);
    }
}

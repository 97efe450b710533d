// Stand-ins for the ad networks' SDKs (i-mobile, nend, Adfurikun, Aid, AppliPromotion): ad services are not rebuilt.
// Each records and logs what it would show or hide, with its spot or key; AdStandIn.Shown lists what is on screen.
// Only the members that the ads layer calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AdStandIn
{
    public static readonly SortedSet<string> Shown = new SortedSet<string>();

    internal static void Show(string what, bool visible)
    {
        if (visible ? Shown.Add(what) : Shown.Remove(what)) Debug.Log("[ad] " + (visible ? "show " : "hide ") + what);
    }

    // A full-screen ad (interstitial, wall, dialog): shown once, closed by the user.
    internal static void Once(string what) { Debug.Log("[ad] show " + what); }

    internal static void Reset()
    {
        Shown.Clear();
        IMobileSdkAdsUnityPlugin.Reset();
    }
}

// i-mobile answers like the real plugin: a frame after start, imobileSdkAdsSpotDidReady; a frame after a show,
// imobileSdkAdsSpotDidShow; both sent to every GameObject named by addObserver and not yet removed.
public static class IMobileSdkAdsUnityPlugin
{
    public enum AdType { Banner, ICON }
    public enum AdAlignPosition { Center, CENTER, LEFT, RIGHT }
    public enum AdValignPosition { TOP, BOTTOM }

    static readonly List<string> listObserver = new List<string>();
    static readonly Dictionary<int, string> dicView = new Dictionary<int, string>();

    // Host side, set by a test's own call: show hands out 0 for its control id, as a plugin that lost the ad's place.
    public static bool ZeroIds;

    internal static void Reset()
    {
        listObserver.Clear();
        dicView.Clear();
        ZeroIds = false;
    }

    public static void addObserver(string name) { listObserver.Add(name); }
    public static void removeObserver(string name) { listObserver.Remove(name); }

    public static void registerInline(string publisherId, string mediaId, string spotId) { Register("inline", publisherId, mediaId, spotId); }
    public static void registerFullScreen(string publisherId, string mediaId, string spotId) { Register("full screen", publisherId, mediaId, spotId); }

    static void Register(string kind, string publisherId, string mediaId, string spotId)
    {
        Debug.Log("[ad] i-mobile register " + kind + " " + publisherId + "/" + mediaId + "/" + spotId);
    }

    public static void start(string spotId) { Answer("imobileSdkAdsSpotDidReady", spotId); }

    static void Answer(string message, string spotId)
    {
        Host.NextFrame(() =>
        {
            foreach (string name in listObserver.ToList())
            {
                GameObject go = GameObject.Find(name);
                if (go != null && listObserver.Contains(name)) go.SendMessage(message, spotId);
            }
        });
    }

    // A full-screen spot (interstitial or wall): shown once.
    public static void show(string spotId)
    {
        AdStandIn.Once("i-mobile full screen " + spotId);
        Answer("imobileSdkAdsSpotDidShow", spotId);
    }

    public static int show(string spotId, AdType type, int left, int top, IMobileIconParams param = null)
    {
        return View(spotId, type + " at " + left + "," + top);
    }

    public static int show(string spotId, AdType type, AdAlignPosition align, AdValignPosition valign, IMobileIconParams param = null)
    {
        return View(spotId, type + " at " + align + "," + valign);
    }

    static int View(string spotId, string where)
    {
        int id = dicView.Count + 1;
        dicView[id] = "i-mobile " + spotId + " " + where;
        AdStandIn.Show(dicView[id], true);
        Answer("imobileSdkAdsSpotDidShow", spotId);
        return ZeroIds ? 0 : id;
    }

    public static void setVisibility(int id, bool visible)
    {
        if (dicView.ContainsKey(id)) AdStandIn.Show(dicView[id], visible);
    }
}

public class IMobileIconParams
{
    public int iconSize;
    public int iconNumber;
    public bool iconTitleEnable;
}

public abstract class NendAd : MonoBehaviour
{
    public enum Gravity { LEFT, TOP, RIGHT, BOTTOM, CENTER_HORIZONTAL, CENTER_VERTICAL }
    public enum BannerSize { Size320x50 }
    public enum Orientation { PORTRAIT }

    public class Margin { public float left, top, right, bottom; }
    public class Id { public string apiKey; public int spotID; }
    public class Account { public Id android = new Id(), iOS = new Id(); }

    public class Icon
    {
        public int size;
        public bool spaceEnabled, titleVisible;
        public string titleColor;
        public Gravity[] gravity;
        public Margin margin;
    }

    // The SDK's objects are made once by the ads layer and live across scenes, as it does.
    void Awake() { DontDestroyOnLoad(gameObject); }

    public Account account = new Account();
    public bool automaticDisplay, outputLog;
    public Gravity[] gravity;
    public Margin margin = new Margin();

    public void Show() { View(true); }
    public void Hide() { View(false); }

    void View(bool visible)
    {
        string what = "nend " + GetType().Name.Substring(6).ToLower() + " " + account.android.apiKey + "/" + account.android.spotID
            + " at " + string.Join(",", gravity ?? new Gravity[0]);
        AdStandIn.Show(what, visible);
    }
}

public class NendAdBanner : NendAd
{
    public BannerSize size;
}

public class NendAdIcon : NendAd
{
    public Orientation orientation;
    public Icon[] icon;
}

public class NendAdInterstitial : MonoBehaviour
{
    void Awake() { DontDestroyOnLoad(gameObject); }

    public void Load(string apiKey, string spotId) { Debug.Log("[ad] nend interstitial load " + apiKey + "/" + spotId); }

    public void Show(string spotId)
    {
        AdStandIn.Once("nend interstitial " + spotId);
    }
}

public class AdfurikunUtility : MonoBehaviour
{
    public static AdfurikunUtility instance;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void showBannerAd(int no) { AdStandIn.Show("Adfurikun banner " + no, true); }
    public void hideBannerAd(int no) { AdStandIn.Show("Adfurikun banner " + no, false); }

    public void showIntersAd(GameObject delegateObject, int no)
    {
        AdStandIn.Once("Adfurikun interstitial " + no);
    }
}

public class AidManager : MonoBehaviour
{
    void Awake() { DontDestroyOnLoad(gameObject); }

    public string AidID;
}

public static class Aid
{
    public static void showDialog()
    {
        AidManager aid = GameObject.Find("AidManager").GetComponent<AidManager>();
        AdStandIn.Once("Aid dialog " + aid.AidID);
    }
}

public class APUnityPluginSetting
{
    public const string iOSAppkey = "iOSAppkey", AndroidAppKey = "AndroidAppKey", onStatusArea = "onStatusArea",
        orientation = "orientation", isClose = "isClose";

    internal readonly Dictionary<string, object> dicParam = new Dictionary<string, object>();

    public void setParam(string key, object value) { dicParam[key] = value; }
}

public static class APUnityPlugin
{
    public static void ShowAppliPromotionWall(APUnityPluginSetting setting)
    {
        AdStandIn.Once("AppliPromotion wall " + setting.dicParam[APUnityPluginSetting.AndroidAppKey]);
    }
}

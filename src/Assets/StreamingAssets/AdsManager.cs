using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class AdsManager : MonoBehaviour
{
    public IOS_DEVICE_TYPE iosDeviceType;
    public float fIosLogicRatio;

    public int iWDensity;
    public int iHDensity;
    public float fWDIP;
    public float fHDIP;

    public float fRatioCalc = 1;
    public int iAddMarginTop = 0;

    public bool bAdAwake;
    public bool bAdsDebug = false;

    // 配信用CSV取得に使用するパス
    public bool bUseWWW = false;
    public string strGetFileVerAndroid = "AndroidVer.txt";
    public string strGetFileVerIos = "iOSVer.txt";
    public string strGetFileAndroid = "Android.csv";
    public string strGetFileIos = "iOS.csv";
    public string strGetURLCommon;

    public string strGetFileVerCommon;
    public string strGetFileCommon;
    public string[,] strArrCsvText;

    // Adfuriの設定
    public GameObject goAdfuri;

    // iMobileの設定
    public string strImPublisherId;
    public string strImMediaIdAndroid;
    public string strImMediaIdIos;
    public string strImMediaIdCommon;

    // バナークラスに必要な変数定義
    public AdDataType.AdBannerProperty[] C_AdBanner = new AdDataType.AdBannerProperty[0];
    public bool[] bAwakeLastBannerView = new bool[0];
    public GameObject goTmp;
    public int iGenBannerObjNum = 0;

    // アイコンクラスに必要な変数定義
    public AdDataType.AdIconProperty[] C_AdIcon = new AdDataType.AdIconProperty[0];
    public bool[] bAwakeLastIconView = new bool[0];
    public int iGenIconObjNum = 0;

    // 全面広告に必要な変数定義
    public GameObject goAdInters;
    public AdsIntersManager gcAdInters;

    // WALLに必要な変数定義
    public GameObject goAdWall;
    public AdsWallManager gcAdWall;

    public GameObject goFello;

    public string strAdsWWWDebug = string.Empty;
    public string strAdsBannerDebug = string.Empty;
    public string strAdsIconDebug = string.Empty;
    public string strAdsIntersDebug = string.Empty;
    public string strAdsWallDebug = string.Empty;

    Rect recOnGui;
    public bool bIsPendingMode;

    // Singleton
    private static AdsManager AdsManagerInstance = null;

    public static AdsManager instance
    {
        get
        {
            return AdsManagerInstance;
        }
    }

    void OnGUI()
    {
        GUI.TextField(recOnGui, string.Empty);
    }

    void Awake()
    {
        if (AdsManagerInstance != null)
            Destroy(gameObject);
        else
        {
            strAdsWWWDebug += "DontDestroyOnLoad\n";
            AdsManagerInstance = this;
            DontDestroyOnLoad(gameObject);

            bAwakeLastBannerView = new bool[C_AdBanner.Length];
            bAwakeLastIconView = new bool[C_AdIcon.Length];

            if (goFello != null)
            {
                goTmp = Instantiate(goFello) as GameObject;
                goTmp.name = "FelloPush";
            }

#if UNITY_IOS
        SetIOSDeviceType();
#else
            iWDensity = getDensitySizePub(Screen.width);
            iHDensity = getDensitySizePub(Screen.height);
            fWDIP = getDIP(Screen.width);
            fHDIP = getDIP(Screen.height);
#endif
            if (iWDensity > 320)
            {
                fRatioCalc = iWDensity / 320.0f;
                iAddMarginTop = (int)(50 * fRatioCalc - 50) / 2;
            }

#if UNITY_IOS
            strImMediaIdCommon = strImMediaIdIos;
            strGetFileVerCommon = strGetFileVerIos;
            strGetFileCommon = strGetFileIos;
#else
            strImMediaIdCommon = strImMediaIdAndroid;
            strGetFileVerCommon = strGetFileVerAndroid;
            strGetFileCommon = strGetFileAndroid;
#endif

            goTmp = Instantiate(goAdfuri) as GameObject;
            if (goTmp != null)
            {
                goTmp.name = "AdfurikunUtility";
            }

            for (int i = 0; i < C_AdBanner.Length; i++)
            {
                if (C_AdBanner[i].goAdBanner != null)
                {
                    goTmp = Instantiate(C_AdBanner[i].goAdBanner) as GameObject;
                    C_AdBanner[i].gcAdBanner = goTmp.GetComponent<AdsBannerManager>();
                }
            }

            for (int i = 0; i < C_AdIcon.Length; i++)
            {
                if (C_AdIcon[i].goAdIcon != null)
                {
                    goTmp = Instantiate(C_AdIcon[i].goAdIcon) as GameObject;
                    C_AdIcon[i].gcAdIcon = goTmp.GetComponent<AdsIconManager>();
                }
            }

            if (goAdInters != null)
            {
                goTmp = Instantiate(goAdInters) as GameObject;
                gcAdInters = goTmp.GetComponent<AdsIntersManager>();
            }

            if (goAdWall != null)
            {
                goTmp = Instantiate(goAdWall) as GameObject;
                gcAdWall = goTmp.GetComponent<AdsWallManager>();
            }

            if (bUseWWW)
            {
                if (bAdsDebug)
                {
                    strAdsWWWDebug += "WWW Start\n";
                }

                if (bAdsDebug)
                    strGetURLCommon += "Dev/";
                else
                    strGetURLCommon += "Pub/";

                StartCoroutine("GetFileAds");
            }
            else
            {
                if (bAdsDebug)
                {
                    strAdsWWWDebug += "WWW None\n";
                }

                AdAwake();
            }
        }
        goTmp = null;
    }

    private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float fTimeOut)
    {
        float requestTime = Time.time;

        while (!www.isDone)
        {
            if (Time.time - requestTime < fTimeOut)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

       yield return null;
    }

    private IEnumerator GetFileAds()
    {
        WWW wwwVer = new WWW(strGetURLCommon + strGetFileVerCommon);
        int iFileVer = PlayerPrefs.GetInt("AdRateVer", 0);
        bool bFileLoad = false;
        yield return StartCoroutine(ResponceCheckForTimeOutWWW(wwwVer, 5.0f));
        if (wwwVer.error != null || !wwwVer.isDone)
        {
            if (bAdsDebug)
            {
                strAdsWWWDebug += "VerCheck Miss DefaultSetting\n";
            }
            
            AdAwake();
            yield break;
        }
        else
        {
            if (bAdsDebug)
            {
                strAdsWWWDebug += "Ver Check Success\n";
            }
        }

        WWW www;
        if (int.Parse(wwwVer.text) <= iFileVer)
        {
            www = new WWW("file://" + Application.temporaryCachePath + "/" + strGetFileCommon);
            yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 5.0f));
            if (www.error != null || !www.isDone)
            {
                bFileLoad = false;
                if (bAdsDebug)
                {
                    strAdsWWWDebug += "LocalLoad Miss" + "\n";
                }
            }
            else
            {
                bFileLoad = true;
                strArrCsvText = LibCsvParser.CSVLoad(www.text);
                if (bAdsDebug)
                {
                    strAdsWWWDebug += "LocalLoad Success" + "\n";
                }
            }
        }

        if (!bFileLoad)
        {
            www = new WWW(strGetURLCommon + strGetFileCommon);
            yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 5.0f));
            if (www.error != null || !www.isDone)
            {
                if (bAdsDebug)
                {
                    strAdsWWWDebug += "NewFileGet Miss DefaultSetting\n";
                }
                
                AdAwake();
                yield break;
            }
            else
            {
                if (bAdsDebug)
                {
                    strAdsWWWDebug += "NewFileGet Success" + "\n";
                }

                File.WriteAllBytes(Application.temporaryCachePath + "/" + Path.GetFileName(www.url), www.bytes);
                strArrCsvText = LibCsvParser.CSVLoad(www.text);
                PlayerPrefs.SetInt("AdRateVer", int.Parse(wwwVer.text));
                PlayerPrefs.Save();
            }
        }

        if (strArrCsvText.GetLength(1) != 9)
        {
            if (bAdsDebug)
            {
                strAdsWWWDebug += "Param Error\n";
            }

            AdAwake();
            yield break;
        }

        int iAdNo;
        for (int i = 1; i < strArrCsvText.GetLength(0); i++)
        {
            iAdNo = int.Parse(strArrCsvText[i, 8]) - 1;
            switch (strArrCsvText[i, 7])
            {
                case  "Banner":
                    C_AdBanner[iAdNo].gcAdBanner.fBannerRefreshRate = float.Parse(strArrCsvText[i, 0], CultureInfo.InvariantCulture);
                    if (iAdNo == 0)
                    {
                        C_AdBanner[iAdNo].gcAdBanner.iBannerAdfuriRate = int.Parse(strArrCsvText[i, 1]);
                    }
                    C_AdBanner[iAdNo].gcAdBanner.iBannerImRate = int.Parse(strArrCsvText[i, 2]);
                    C_AdBanner[iAdNo].gcAdBanner.iBannerNendRate = int.Parse(strArrCsvText[i, 3]);
                    break;

                case "Icon":
                    C_AdIcon[iAdNo].gcAdIcon.fIconRefreshRate = float.Parse(strArrCsvText[i, 0], CultureInfo.InvariantCulture);
                    C_AdIcon[iAdNo].gcAdIcon.iIconImRate = int.Parse(strArrCsvText[i, 2]);
                    C_AdIcon[iAdNo].gcAdIcon.iIconNendRate = int.Parse(strArrCsvText[i, 3]);
                    break;

                case "IntersUnit":
                    gcAdInters.iUnitIntersImRate = int.Parse(strArrCsvText[i, 2]);
                    gcAdInters.iUnitIntersNendRate = int.Parse(strArrCsvText[i, 3]);
                    gcAdInters.iUnitIntersAidRate = int.Parse(strArrCsvText[i, 4]);
                    gcAdInters.fUnitInterVal = float.Parse(strArrCsvText[i, 5], CultureInfo.InvariantCulture);
                    break;

                case "IntersW":
                    for (int j = 1; j <= 4; j++)
                    {
                        if (strArrCsvText[i, j] == "1")
                        {
                            switch (j)
                            {
                                case 1:
                                    break;
                                case 2:
                                    gcAdInters.WIntersAdNetworkAndroid1 = AdDataType.enumWIntersAndroid.imobile;
                                    break;
                                case 3:
                                    gcAdInters.WIntersAdNetworkAndroid1 = AdDataType.enumWIntersAndroid.Nend;
                                    break;
                                case 4:
                                    gcAdInters.WIntersAdNetworkAndroid1 = AdDataType.enumWIntersAndroid.Aid;
                                    break;
                            }
                        }
                        else if (strArrCsvText[i, j] == "2")
                        {
                            switch (j)
                            {
                                case 2:
                                    gcAdInters.WIntersAdNetworkAndroid2 = AdDataType.enumWIntersAndroid.imobile;
                                    break;
                                case 3:
                                    gcAdInters.WIntersAdNetworkAndroid2 = AdDataType.enumWIntersAndroid.Nend;
                                    break;
                                case 4:
                                    gcAdInters.WIntersAdNetworkAndroid2 = AdDataType.enumWIntersAndroid.Aid;
                                    break;
                            }
                        }
                    }
                    gcAdInters.fWInterVal1 = float.Parse(strArrCsvText[i, 5], CultureInfo.InvariantCulture);
                    gcAdInters.fWInterVal2 = float.Parse(strArrCsvText[i, 6], CultureInfo.InvariantCulture);
                    gcAdInters.iWViewRate = int.Parse(strArrCsvText[i, 0]);
                    break;

                case "Wall":
                    iAdNo = int.Parse(strArrCsvText[i, 8]);
                    if(iAdNo == 1)
                        gcAdWall.strTargetAdNetworkAndroid1 = strArrCsvText[i, 0];
                    else if (iAdNo == 2)
                        gcAdWall.strTargetAdNetworkAndroid2 = strArrCsvText[i, 0];
                    break;
            }
        }

        AdAwake();
    }

    // セットアップと変数の格納
    public void AdAwake()
    {
        for (int i = 0; i < C_AdBanner.Length; i++)
        {
            if (C_AdBanner[i].gcAdBanner != null)
            {
                C_AdBanner[i].gcAdBanner.AwakeBanner();
            }
        }

        for (int i = 0; i < C_AdIcon.Length; i++)
        {
            if (C_AdIcon[i].gcAdIcon != null)
            {
                C_AdIcon[i].gcAdIcon.AwakeIcon();
            }
        }
        
        if (gcAdInters != null)
            gcAdInters.AwakeInters();
        if (gcAdWall != null)
            gcAdWall.AwakeWall();

        setImBannerParam();

        bAdAwake = true;
        for (int i = 0; i < bAwakeLastBannerView.Length; i++)
        {
            ctrlBannerView(i + 1, bAwakeLastBannerView[i]);
        }

        for (int i = 0; i < bAwakeLastIconView.Length; i++)
        {
            ctrlIconView(i + 1, bAwakeLastIconView[i]);
        }

        Resources.UnloadUnusedAssets();
    }

    // バナー叩き込みクラス作成
    public void setImBannerParam()
    {
        if (iGenBannerObjNum < C_AdBanner.Length)
        {
            C_AdBanner[iGenBannerObjNum].gcAdBanner.AwakeImBanner();
            iGenBannerObjNum++;
        }
        else
        {
            setImIconParam();
        }
    }

    // アイコン叩き込みクラス作成
    public void setImIconParam()
    {
        if (iGenIconObjNum < C_AdIcon.Length)
        {
            C_AdIcon[iGenIconObjNum].gcAdIcon.AwakeImIcon();
            iGenIconObjNum++;
        }
    }

    // バナー表示制御
    public void ctrlBannerView(int iTarget, bool bView)
    {
        if (bAdAwake)
        {
            if (!bView)
            {
                C_AdBanner[iTarget - 1].gcAdBanner.Hide();
                if (bAdsDebug)
                {
                    strAdsBannerDebug += "Banner" + iTarget + " False\n";
                }
            }
            else
            {
                C_AdBanner[iTarget - 1].gcAdBanner.Show();
                if (bAdsDebug)
                {
                    strAdsBannerDebug += "Banner" + iTarget + " True\n";
                }
            }
        }
        else
        {
            bAwakeLastBannerView[iTarget - 1] = bView;
        }
    }

    // アイコン表示制御
    public void ctrlIconView(int iTarget, bool bView)
    {
        if (bAdAwake)
        {
            if (!bView)
            {
                C_AdIcon[iTarget - 1].gcAdIcon.Hide();
                if (bAdsDebug)
                {
                    strAdsIconDebug += "Icon" + iTarget + " False\n";
                }
            }
            else
            {
                strAdsIconDebug += "Icon" + iTarget + " True\n";
                C_AdIcon[iTarget - 1].gcAdIcon.Show();
            }
        }
        else
        {
            bAwakeLastIconView[iTarget - 1] = bView;
        }
    }

    // インタースティシャル表示フラグの変更
    public void ctrlIntersView(string strAdNetwork)
    {
        if (bAdAwake && gcAdInters != null)
        {
            switch (strAdNetwork)
            {
                case "Adfurikun":
                    gcAdInters.setShowAdfuriInters(0.0f);
                    break;
                case "imobile":
                    gcAdInters.setShowImInters(0.0f);
                    break;
                case "nend":
                    gcAdInters.setShowNendInters(0.0f);
                    break;
                case "Aid":
                    gcAdInters.setShowAidInters(0.0f);
                    break;
                case "Adcrops":
                    gcAdInters.setShowIntersAdcrops();
                    break;
            }
        }
    }

    public void ctrlIntersDispersionView()
    {
        if (bAdAwake && gcAdInters != null)
        {
            gcAdInters.setShowIntersDispersion();
        }
    }

    // 条件表示 インタースティシャル
    public void ctrlIntersWTimeLag()
    {
        if (bAdAwake && gcAdInters != null)
        {
            gcAdInters.setShowIntersWTimeLag();
        }
    }

    // WALLの表示フラグの変更
    public void ctrlWallAdView(string strAdNetwork)
    {
        if (bAdAwake && gcAdWall != null)
        {
            gcAdWall.setWallAdShow(strAdNetwork);
        }
    }

    public void ctrlShowWallTarget1()
    {
        gcAdWall.setShowWallTarget1();
    }

    public void ctrlShowWallTarget2()
    {
        gcAdWall.setShowWallTarget2();
    }

    private static int getDensitySizePub(int size)
    {
        AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");

        var cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject wm = obj_Activity.Call<AndroidJavaObject>("getWindowManager");
        AndroidJavaObject display = wm.Call<AndroidJavaObject>("getDefaultDisplay");
        display.Call("getMetrics", metrics);


        float density = metrics.Get<float>("density");
        return (int)(size / density + .5f);
    }

    private static float getDIP(int size)
    {
        AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");

        var cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject wm = obj_Activity.Call<AndroidJavaObject>("getWindowManager");
        AndroidJavaObject display = wm.Call<AndroidJavaObject>("getDefaultDisplay");
        display.Call("getMetrics", metrics);

        float density = metrics.Get<float>("density");
        return density;
    }

    private void SetIOSDeviceType()
    {
        iosDeviceType = IOS_DEVICE_TYPE.Other;

        int w = Screen.width;
        int h = Screen.height;

        if (w > h)
        {
            int tmp = w;
            w = h;
            h = tmp;
        }

        if (w == 320 && h == 480)
        {
            iosDeviceType = IOS_DEVICE_TYPE.iPhone3;
            iWDensity = 320;
            iHDensity = 480;
            fIosLogicRatio = 2;
        }
        else if (w == 640 && h == 960)
        {
            iosDeviceType = IOS_DEVICE_TYPE.iPhone4;
            iWDensity = 320;
            iHDensity = 480;
            fIosLogicRatio = 2;
        }
        else if (w == 640 && h == 1136)
        {
            iosDeviceType = IOS_DEVICE_TYPE.iPhone5;
            iWDensity = 320;
            iHDensity = 568;
            fIosLogicRatio = 2;
        }
        else if (w == 750 && h == 1334)
        {
            iosDeviceType = IOS_DEVICE_TYPE.iPhone6;
            iWDensity = 375;
            iHDensity = 667;
            fIosLogicRatio = 2;
        }
        else if ((w == 1080 && h == 1920) || (w == 1242 && h == 2208))
        {
            iosDeviceType = IOS_DEVICE_TYPE.iPhone6p;
            iWDensity = 414;
            iHDensity = 736;
            fIosLogicRatio = 3;
        }
        else
        {
            // 未調査デバイスの場合、iPhone5時の値を返す
            iosDeviceType = IOS_DEVICE_TYPE.iPhone5;
            iWDensity = 320;
            iHDensity = 568;
            fIosLogicRatio = 2;
        }
    }

    public void testMoveScene(string[] strArrArg)
    {
        Application.LoadLevel(strArrArg[0]);
    }

    public void testBannerShow(string[] strArrArg)
    {
        ctrlBannerView(int.Parse(strArrArg[0]), true);
    }

    public void testBannerHide(string[] strArrArg)
    {
        ctrlBannerView(int.Parse(strArrArg[0]), false);
    }

    public void testIconShow(string[] strArrArg)
    {
        ctrlIconView(int.Parse(strArrArg[0]), true);
    }

    public void testIconHide(string[] strArrArg)
    {
        ctrlIconView(int.Parse(strArrArg[0]), false);
    }

    public void testIntersShow(string[] strArrArg)
    {
        ctrlIntersView(strArrArg[0]);
    }

    public void testWallShow(string[] strArrArg)
    {
        ctrlWallAdView(strArrArg[0]);
    }

    public void testPlayerPrefsDeleteAll()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    bool bTestLoopView = false;
    float fTestBannerLoopTime = 5.0f;
    void testBannerLoop()
    {
        AdsManager.instance.ctrlBannerView(1, true);
        AdsManager.instance.ctrlBannerView(2, true);
        AdsManager.instance.ctrlBannerView(3, true);
        AdsManager.instance.ctrlBannerView(4, true);

        bTestLoopView = true;
        testAdBannerViewLoop();
    }

    void testAdBannerViewLoop()
    {
        Debug.Log("AdBannerViewLoop");
        if (bTestLoopView)
        {
            bTestLoopView = false;

            AdsManager.instance.ctrlBannerView(1, false);
            AdsManager.instance.ctrlBannerView(2, false);
            AdsManager.instance.ctrlBannerView(3, false);
            AdsManager.instance.ctrlBannerView(4, false);
        }
        else
        {
            bTestLoopView = true;

            AdsManager.instance.ctrlBannerView(1, true);
            AdsManager.instance.ctrlBannerView(2, true);
            AdsManager.instance.ctrlBannerView(3, true);
            AdsManager.instance.ctrlBannerView(4, true);
        }
        Invoke("testAdBannerViewLoop", fTestBannerLoopTime);
    }
}

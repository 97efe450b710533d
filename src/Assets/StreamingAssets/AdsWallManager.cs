using UnityEngine;

public class AdsWallManager : MonoBehaviour
{
    AdsManager gcAdsMng;
    GameObject goTmp;

    public string strAppliPromotionAppKeyAndroid;
    public string strAppliPromotionAppKeyIos;

    public AdDataType.enumWallAndroid[] E_ArrWallAndroid = new AdDataType.enumWallAndroid[0];
    public string strTargetAdNetworkAndroid1;
    public string strTargetAdNetworkAndroid2;

    public AdDataType.enumWallIos[] E_ArrWallIos = new AdDataType.enumWallIos[0];
    public string strTargetAdNetworkIos1;
    public string strTargetAdNetworkIos2;

    public string strTargetAdNetworkCommon1;
    public string strTargetAdNetworkCommon2;

    // imobile
    public string strWallImSpotIdAndroid;
    public string strWallImSpotIdIos;
    public string strWallImSpotIdCommon;

    public void AwakeWall()
    {
        DontDestroyOnLoad(gameObject);
        gcAdsMng = GameObject.FindGameObjectWithTag("AdsManager").gameObject.GetComponent<AdsManager>();

#if UNITY_IOS
        strWallImSpotIdCommon = strWallImSpotIdIos;
        strTargetAdNetworkCommon1 = strTargetAdNetworkIos1;
        strTargetAdNetworkCommon2 = strTargetAdNetworkIos2;


        if (0 < gcAdsMng.strImPublisherId.Length && 0 < gcAdsMng.strImMediaIdCommon.Length && 0 < strWallImSpotIdCommon.Length)
        {
            IMobileSdkAdsUnityPlugin.registerInterstitial(
                    gcAdsMng.strImPublisherId,
                    gcAdsMng.strImMediaIdCommon,
                    strWallImSpotIdCommon
            );
            IMobileSdkAdsUnityPlugin.start(strWallImSpotIdCommon);
        }
#else
        strWallImSpotIdCommon = strWallImSpotIdAndroid;
        strTargetAdNetworkCommon1 = strTargetAdNetworkAndroid1;
        strTargetAdNetworkCommon2 = strTargetAdNetworkAndroid2;

        if (0 < gcAdsMng.strImPublisherId.Length && 0 < gcAdsMng.strImMediaIdCommon.Length && 0 < strWallImSpotIdCommon.Length)
        {
            IMobileSdkAdsUnityPlugin.registerFullScreen(
                    gcAdsMng.strImPublisherId,
                    gcAdsMng.strImMediaIdCommon,
                    strWallImSpotIdCommon
            );
            IMobileSdkAdsUnityPlugin.start(strWallImSpotIdCommon);
        }
#endif


        goTmp = null;
    }

    // AppliPromotion
    public void setShowAppliPromotionWall()
    {
        APUnityPluginSetting pluginSetting = new APUnityPluginSetting();
        pluginSetting.setParam(APUnityPluginSetting.iOSAppkey, strAppliPromotionAppKeyIos);
        pluginSetting.setParam(APUnityPluginSetting.onStatusArea, true);
        pluginSetting.setParam(APUnityPluginSetting.orientation, "UIInterfaceOrientationPortrait");
        pluginSetting.setParam(APUnityPluginSetting.isClose, true);
        pluginSetting.setParam(APUnityPluginSetting.AndroidAppKey, strAppliPromotionAppKeyAndroid);
        APUnityPlugin.ShowAppliPromotionWall(pluginSetting);
    }

    // imobile
    public void setShowImWall()
    {
        IMobileSdkAdsUnityPlugin.show(strWallImSpotIdCommon);
    }

    public void setShowAdcropsWall()
    {

    }

    public void setShowWallTarget1()
    {
        setWallAdShow(strTargetAdNetworkCommon1);
    }

    public void setShowWallTarget2()
    {
        setWallAdShow(strTargetAdNetworkCommon2);
    }

    public void setWallAdShow(string strAdNetwork)
    {
        gcAdsMng.strAdsWallDebug = "View " + strAdNetwork;
        switch (strAdNetwork)
        {
            case "AppliPromotion":
                setShowAppliPromotionWall();
                break;
            case "imobile":
                setShowImWall();
                break;
            case "Adcrops":
                setShowAdcropsWall();
                break;
        }
    }
}

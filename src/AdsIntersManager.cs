using UnityEngine;
using System.Collections;

public class AdsIntersManager : MonoBehaviour
{
    private AdsManager gcAdsMng;

    private GameObject goTmp;

    public bool bIntersShow;

    public float fUnitInterVal;

    public int iUnitIntersAdfuriRate;
    public int iUnitIntersImRate;
    public int iUnitIntersNendRate;
    public int iUnitIntersAidRate;
    public int iUnitIntersTotalRate;
    public int iUnitIntersAdfuriViewNum;
    public int iUnitIntersImViewNum;
    public int iUnitIntersNendViewNum;
    public int iUnitIntersAidViewNum;

    public int iWIntersViewNum;
    public int iWViewRate;
    public float fWInterVal1;
    public float fWInterVal2;
    public AdDataType.enumWIntersAndroid WIntersAdNetworkAndroid1;
    public AdDataType.enumWIntersAndroid WIntersAdNetworkAndroid2;
    public AdDataType.enumWIntersIos WIntersAdNetworkIos1;
    public AdDataType.enumWIntersIos WIntersAdNetworkIos2;

    public bool bUseUnitInters = true;
    public bool bUseWInters = true;

    // i-mobile
    public string strIntersImSpotIdAndroid;
    public string strIntersImSpotIdIos;
    public string strIntersImSpotIdCommon;

    // Nend
    public GameObject goNendInters;
    public NendAdInterstitial gcNendAdInters;
    public string strIntersNendApiKeyAndroid;
    public string strIntersNendSpotIdAndroid;
    public string strIntersNendApiKeyIos;
    public string strIntersNendSpotIdIos;
    public string strIntersNendApiKeyCommon;
    public string strIntersNendSpotIdCommon;

    // Aid
    public GameObject goAid;
    public string strAidIdAndroid;
    public string strAidIdIos;


    // Function
    public void AwakeInters()
    {
        // 初期化
        DontDestroyOnLoad( gameObject );

        gcAdsMng = GameObject.FindGameObjectWithTag("AdsManager").gameObject.GetComponent<AdsManager>();


        iUnitIntersAdfuriRate = 0;


#if UNITY_IOS
        strIntersImSpotIdCommon = strIntersImSpotIdIos;
        strIntersNendApiKeyCommon = strIntersNendApiKeyIos;
        strIntersNendSpotIdCommon = strIntersNendSpotIdIos;
#else
        // i-mobile
        strIntersImSpotIdCommon = strIntersImSpotIdAndroid;

        // Nend
        strIntersNendApiKeyCommon = strIntersNendApiKeyAndroid;
        strIntersNendSpotIdCommon = strIntersNendSpotIdAndroid;
#endif


        if( goNendInters != null && strIntersNendApiKeyCommon != string.Empty && strIntersNendSpotIdCommon != string.Empty )
        {
            goTmp = Instantiate( goNendInters ) as GameObject;
            goTmp.name = "NendAdInterstitial";

            gcNendAdInters = goTmp.GetComponent<NendAdInterstitial>();
            gcNendAdInters.Load( strIntersNendApiKeyCommon, strIntersNendSpotIdCommon );
        }
        else
        {
            iUnitIntersNendRate = 0;
        }


        // i-mobile
        if( 0 < gcAdsMng.strImPublisherId.Length && 0 < gcAdsMng.strImMediaIdCommon.Length && 0 < strIntersImSpotIdCommon.Length )
        {
            IMobileSdkAdsUnityPlugin.registerFullScreen( gcAdsMng.strImPublisherId, gcAdsMng.strImMediaIdCommon, strIntersImSpotIdCommon );

            IMobileSdkAdsUnityPlugin.start( strIntersImSpotIdCommon );
        }
        else
        {
            iUnitIntersImRate = 0;
        }


        // Aid
        if( goAid != null )
        {
            AidManager gcAidMng = goAid.GetComponent<AidManager>();
#if UNITY_IOS
            gcAidMng.AidID = strAidIdIos;
#else
            gcAidMng.AidID = strAidIdAndroid;
#endif

            goTmp = Instantiate( goAid ) as GameObject;
            goTmp.name = "AidManager";
        }
        else
        {
            iUnitIntersAidRate = 0;
        }


        // ユニットインタースティシャル表示抽選
        iUnitIntersTotalRate = iUnitIntersAdfuriRate + iUnitIntersNendRate + iUnitIntersImRate + iUnitIntersAidRate;
        if( iUnitIntersTotalRate < 1 )
        {
            bUseUnitInters = false;
        }


        // W時差表示設定
        if( bUseWInters && iWViewRate < 1 )
        {
            iWViewRate = 1;
        }


        goTmp = null;
    }


    void Update()
    {
        if( ! bIntersShow )
        {
            if( Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu) )
            {
                setShowIntersDispersion();
            }
        }
    }


    // External Function
    public void setShowAdfuriInters( float fInterVal=0.0f )
    {
        bIntersShow = true;

        StartCoroutine( "scShowAdfuriInters", fInterVal );
    }


    IEnumerator scShowAdfuriInters( float fInterVal )
    {
        yield return new WaitForSeconds( fInterVal );

        AdfurikunUtility.instance.showIntersAd( AdfurikunUtility.instance.gameObject, 0 );
        bIntersShow = false;
    }


    // External Function
    public void setShowNendInters( float fInterVal=0.0f )
    {
        bIntersShow = true;

        StartCoroutine( "scShowNendInters", fInterVal );
    }


    IEnumerator scShowNendInters( float fInterVal )
    {
        yield return new WaitForSeconds( fInterVal );

        if( gcNendAdInters != null )
        {
            gcNendAdInters.Show( strIntersNendSpotIdCommon );
        }
        bIntersShow = false;
    }


    // External Function
    public void setShowImInters( float fInterVal=0.0f )
    {
        bIntersShow = true;

        StartCoroutine( "scShowImInters", fInterVal );
    }


    IEnumerator scShowImInters( float fInterVal )
    {
        yield return new WaitForSeconds( fInterVal );

        IMobileSdkAdsUnityPlugin.show( strIntersImSpotIdCommon );
        bIntersShow = false;
    }


    // External Function
    public void setShowAidInters( float fInterVal=0.0f )
    {
        bIntersShow = true;

        StartCoroutine( "scShowAidInters", fInterVal );
    }


    IEnumerator scShowAidInters( float fInterVal )
    {
        yield return new WaitForSeconds( fInterVal );

        Aid.showDialog();
        bIntersShow = false;
    }


    // External Function
    public void setShowIntersDispersion()
    {
        if( bUseUnitInters && ! bIntersShow )
        {
            bIntersShow = true;


            int iTmpTotalView = iUnitIntersTotalRate - ( iUnitIntersAdfuriViewNum + iUnitIntersImViewNum + iUnitIntersNendViewNum + iUnitIntersAidViewNum );

            if( iTmpTotalView <= 0 )
            {
                iUnitIntersAdfuriViewNum = 0;
                iUnitIntersImViewNum = 0;
                iUnitIntersNendViewNum = 0;
                iUnitIntersAidViewNum = 0;

                iTmpTotalView = iUnitIntersTotalRate;
            }


            int iCompareDispersionRate = Random.Range( 1, (iTmpTotalView + 1) );

            if( iCompareDispersionRate <= ( iUnitIntersAdfuriRate - iUnitIntersAdfuriViewNum ) )
            {
                if( AdsManager.instance.bAdsDebug )
                {
                    gcAdsMng.strAdsIntersDebug += "分散 Adfuri\n";
                }

                iUnitIntersAdfuriViewNum += 1;

                setShowAdfuriInters( fUnitInterVal );
            }
            else if( iCompareDispersionRate <= ( iUnitIntersAdfuriRate - iUnitIntersAdfuriViewNum + ( iUnitIntersImRate - iUnitIntersImViewNum ) ) )
            {
                if( AdsManager.instance.bAdsDebug )
                {
                    gcAdsMng.strAdsIntersDebug += "分散 i-mobile\n";
                }

                iUnitIntersImViewNum += 1;

                setShowImInters( fUnitInterVal );
            }
            else if( iCompareDispersionRate <= ( iUnitIntersAdfuriRate - iUnitIntersAdfuriViewNum + ( iUnitIntersImRate - iUnitIntersImViewNum ) + ( iUnitIntersNendRate - iUnitIntersNendViewNum ) ) )
            {
                if( AdsManager.instance.bAdsDebug )
                {
                    gcAdsMng.strAdsIntersDebug += "分散 nend\n";
                }

                iUnitIntersNendViewNum += 1;

                setShowNendInters( fUnitInterVal );
            }
            else if( iCompareDispersionRate <= iTmpTotalView )
            {
                if( AdsManager.instance.bAdsDebug )
                {
                    gcAdsMng.strAdsIntersDebug += "分散 Aid\n";
                }

                iUnitIntersAidViewNum += 1;

                setShowAidInters( fUnitInterVal );
            }
            else
            {
                bIntersShow = false;
            }
        }
    }


    public void setShowIntersWTimeLag()
    {
        if( bUseWInters )
        {
            bIntersShow = true;

            StartCoroutine( "scShowIntersWTimeLag" );
        }
    }


    IEnumerator scShowIntersWTimeLag()
    {
        iWIntersViewNum++;
        if( iWViewRate < iWIntersViewNum )
        {
            iWIntersViewNum = 1;
        }

        yield return new WaitForSeconds( fWInterVal1 );

        if( WIntersAdNetworkAndroid1 == AdDataType.enumWIntersAndroid.imobile )
        {
            setShowImInters( 0.0f );
        }
        else if( WIntersAdNetworkAndroid1 == AdDataType.enumWIntersAndroid.Nend )
        {
            setShowNendInters( 0.0f );
        }
        else if( WIntersAdNetworkAndroid1 == AdDataType.enumWIntersAndroid.Aid )
        {
            setShowAidInters( 0.0f );
        }

        if( iWIntersViewNum == iWViewRate )
        {
            yield return new WaitForSeconds( fWInterVal2 );

            if( WIntersAdNetworkAndroid2 == AdDataType.enumWIntersAndroid.imobile )
            {
                setShowImInters( 0.0f );
            }
            else if( WIntersAdNetworkAndroid2 == AdDataType.enumWIntersAndroid.Nend )
            {
                setShowNendInters( 0.0f );
            }
            else if( WIntersAdNetworkAndroid2 == AdDataType.enumWIntersAndroid.Aid )
            {
                setShowAidInters( 0.0f );
            }

            iWIntersViewNum = 0;
        }

        bIntersShow = false;
    }


    // External Function
    public void setShowIntersAdcrops()
    {
    }
}

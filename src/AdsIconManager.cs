using UnityEngine;

public class AdsIconManager : MonoBehaviour
{
    private AdsManager gcAdsMng;

    private GameObject goTmp;

    public bool bIconShow;

    public float fIconRefreshRate;

    // アイコンのネットワーク別表示率
    // nend、Imタイプ毎の表示率なので合計値が100%になるとは限らない
    public int iIconImRate;
    public int iIconNendRate;

    private bool bUseIconNend;
    private bool bUseIconIm;

    public string strNowIcon;
    public string strPrevIcon;

    public int iIconTotalRate;
    public int iIconImViewNum;
    public int iIconNendViewNum;

    public bool bImFirstShow;


    public int iImDebugNo;


    // i-mobile
    public string strIconImSpotIdAndroid;
    public string strIconImSpotIdIos;
    public string strIconImSpotIdCommon;
    public IMobileSdkAdsUnityPlugin.AdValignPosition IMIconVertical = IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM;

    // Nend
    public GameObject goNendIcon;
    public NendAdIcon gcNendAdIcon;
    public string strNendApiKeyAndroid;
    public int iNendSpotIdAndroid;
    public string strNendApiKeyIos;
    public int iNendSpotIdIos;

    // Nendアイコンセット用
    public AdDataType.enumAdHPosProperty IconHPosCommon;
    public AdDataType.enumAdWPosProperty IconWPosCommon;

    public int iIconMarginTopCommon;
    public int iIconMarginBottomCommon;
    public int iIconMarginLeftCommon;
    public int iIconMarginRightCommon;


    // i-mobileアイコンセット用
    public IMobileSdkAdsUnityPlugin.AdAlignPosition IMIconHorizontal = IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER;

    public int iIconNumCommon = 6;
    public int iIconSizeCommon = 50;
    public int iImIconMarginTop;
    public int iImIconMarginBottom;
    public int iImIconMarginLeft;
    public int iImIconMarginRight;
    public bool bImIconMargin;
    public int iImIconCalcMarginTop;
    public int iImIconCalcMarginLeft;
    public int iImIconCtrlId;
    public bool bImIconPrepara;


    // Function
    public void AwakeIcon()
    {
        // 初期化
        DontDestroyOnLoad( gameObject );

        gcAdsMng = GameObject.FindGameObjectWithTag("AdsManager").gameObject.GetComponent<AdsManager>();


        // i-mobile
#if UNITY_IOS
        strIconImSpotIdCommon = strIconImSpotIdIos;
#else
        strIconImSpotIdCommon = strIconImSpotIdAndroid;
#endif

        // iconSize
        if( iIconSizeCommon < 47 || 57 < iIconSizeCommon )
        {
            iIconSizeCommon = 50;
        }
        // 特定解像度のデフォルト値
        if( 1.0f < gcAdsMng.fRatioCalc )
        {
            iIconSizeCommon = (int)(gcAdsMng.fRatioCalc * iIconSizeCommon);
            // 特定解像度のデフォルト値MAX値
            if( 57 < iIconSizeCommon )
            {
                iIconSizeCommon = 57;
            }
        }
        // iconNumber
        if( iIconNumCommon < 1 || 5 < iIconNumCommon )
        {
            iIconNumCommon = 1;
        }


        // Nend
        if( goNendIcon != null && 0 < iIconNendRate )
        {
            if( ! string.IsNullOrEmpty( strNendApiKeyAndroid ) && iNendSpotIdAndroid != 0 )
            {
                AwakeNendIcon();
            }
            else
            {
                iIconNendRate = 0;
                bUseIconNend = false;
            }
        }
        else
        {
            iIconNendRate = 0;
            bUseIconNend = false;
        }


        // i-mobile
        if( 0 < gcAdsMng.strImPublisherId.Length && 0 < gcAdsMng.strImMediaIdCommon.Length && 0 < strIconImSpotIdCommon.Length && 0 < iIconImRate )
        {
            bUseIconIm = true;

            // observer登録
            IMobileSdkAdsUnityPlugin.addObserver( gameObject.name );
        }
        else
        {
            iIconImRate = 0;
            bUseIconIm = false;
        }


        // 総配信率計算
        iIconTotalRate = iIconNendRate + iIconImRate;

        goTmp = null;
    }


    public void AwakeNendIcon()
    {
        gcNendAdIcon = goNendIcon.GetComponent<NendAdIcon>();

        gcNendAdIcon.account.android.apiKey = strNendApiKeyAndroid;
        gcNendAdIcon.account.android.spotID = iNendSpotIdAndroid;
        gcNendAdIcon.account.iOS.apiKey = strNendApiKeyIos;
        gcNendAdIcon.account.iOS.spotID = iNendSpotIdIos;
        gcNendAdIcon.orientation = NendAd.Orientation.PORTRAIT;
        gcNendAdIcon.automaticDisplay = false;
        gcNendAdIcon.outputLog = false;


        gcNendAdIcon.gravity = new NendAd.Gravity[2];

        if( IconHPosCommon == AdDataType.enumAdHPosProperty.BOTTOM )
        {
            gcNendAdIcon.gravity[0] = NendAd.Gravity.BOTTOM;
        }
        else
        {
            gcNendAdIcon.gravity[0] = NendAd.Gravity.TOP;
        }

        if( IconWPosCommon == AdDataType.enumAdWPosProperty.LEFT )
        {
            gcNendAdIcon.gravity[1] = NendAd.Gravity.LEFT;
        }
        else if( IconWPosCommon == AdDataType.enumAdWPosProperty.RIGHT )
        {
            gcNendAdIcon.gravity[1] = NendAd.Gravity.RIGHT;
        }
        else
        {
            gcNendAdIcon.gravity[1] = NendAd.Gravity.CENTER_HORIZONTAL;
        }


        int argIconMarginBottomCommon = iIconMarginBottomCommon;
        int argIconMarginTopCommon = iIconMarginTopCommon;

        if( gcAdsMng.iWDensity > 320 )
        {
            if( 0 < argIconMarginBottomCommon )
            {
                int iTmpMargin = (int)(argIconMarginBottomCommon * (gcAdsMng.iWDensity / 320.0f)) - argIconMarginBottomCommon;
                argIconMarginBottomCommon = argIconMarginBottomCommon + (int)(iTmpMargin / 4.0f);
            }
            if( 0 < argIconMarginTopCommon )
            {
                int iTmpMargin = (int)(argIconMarginTopCommon * (gcAdsMng.iWDensity / 320.0f)) - argIconMarginTopCommon;
                argIconMarginTopCommon = argIconMarginTopCommon + (int)(iTmpMargin / 4.0f);
            }
        }

        gcNendAdIcon.margin.bottom = argIconMarginBottomCommon;
        gcNendAdIcon.margin.top = argIconMarginTopCommon;
        gcNendAdIcon.margin.left = iIconMarginLeftCommon;
        gcNendAdIcon.margin.right = iIconMarginRightCommon;


        int calcPaddingIconIdx = 0;

        if( IconWPosCommon == AdDataType.enumAdWPosProperty.CENTER )
        {
            int iTmpWideSize = gcAdsMng.iWDensity - ( iIconSizeCommon * iIconNumCommon );
            if( iIconNumCommon < iTmpWideSize )
            {
                calcPaddingIconIdx = iTmpWideSize / iIconNumCommon;
            }
        }
        else if( IconWPosCommon == AdDataType.enumAdWPosProperty.LEFT || IconWPosCommon == AdDataType.enumAdWPosProperty.RIGHT )
        {
            if( 1 < iIconNumCommon )
            {
                if( IconWPosCommon == AdDataType.enumAdWPosProperty.LEFT )
                {
                    gcNendAdIcon.margin.left = gcNendAdIcon.margin.left + 13.0f;
                }
                else if( IconWPosCommon == AdDataType.enumAdWPosProperty.RIGHT )
                {
                    gcNendAdIcon.margin.right = gcNendAdIcon.margin.right + 15.0f;
                }
            }
            else
            {
                if( IconWPosCommon == AdDataType.enumAdWPosProperty.LEFT )
                {
                    gcNendAdIcon.margin.left = gcNendAdIcon.margin.left + 9.0f;
                }
                else if( IconWPosCommon == AdDataType.enumAdWPosProperty.RIGHT )
                {
                    gcNendAdIcon.margin.right = gcNendAdIcon.margin.right + 10.0f;
                }
            }
        }


        gcNendAdIcon.icon = new NendAd.Icon[iIconNumCommon];
        for( int i = 0; i < gcNendAdIcon.icon.Length; i++ ){
            gcNendAdIcon.icon[i] = new NendAd.Icon();
            gcNendAdIcon.icon[i].size = iIconSizeCommon;
            gcNendAdIcon.icon[i].spaceEnabled = false;
            gcNendAdIcon.icon[i].titleVisible = false;
            gcNendAdIcon.icon[i].titleColor = "#000000";
            gcNendAdIcon.icon[i].gravity = new NendAd.Gravity[0];
            gcNendAdIcon.icon[i].margin = new NendAd.Margin();
            gcNendAdIcon.icon[i].margin.top = 0.0f;
            gcNendAdIcon.icon[i].margin.bottom = 0.0f;

            if( IconWPosCommon == AdDataType.enumAdWPosProperty.CENTER )
            {
                gcNendAdIcon.icon[i].margin.left = calcPaddingIconIdx;
            }
            else
            {
                if( i == 0 )
                {
                    gcNendAdIcon.icon[i].margin.left = 0.0f;
                }
                else
                {
                    gcNendAdIcon.icon[i].margin.left = 13.0f;
                }
            }

            gcNendAdIcon.icon[i].margin.right = 0.0f;
        }


        // 画面サイズによる変換
        if( 0 < gcNendAdIcon.margin.bottom && 1.0f < gcAdsMng.fRatioCalc )
        {
            gcNendAdIcon.margin.bottom = gcNendAdIcon.margin.bottom * gcAdsMng.fRatioCalc + gcAdsMng.iAddMarginTop;
        }
        else if( 0 < gcNendAdIcon.margin.top && 1.0f < gcAdsMng.fRatioCalc )
        {
            gcNendAdIcon.margin.top = gcNendAdIcon.margin.top * gcAdsMng.fRatioCalc + gcAdsMng.iAddMarginTop;
        }


        goTmp = Instantiate( goNendIcon ) as GameObject;
        gcNendAdIcon = goTmp.GetComponent<NendAdIcon>();


        goTmp = null;
        bUseIconNend = true;
    }


    public void AwakeImIcon()
    {
        if( ! bUseIconIm )
        {
            return;
        }


        IMobileIconParams IM_iconParms = new IMobileIconParams();
        IM_iconParms.iconSize = iIconSizeCommon;
        IM_iconParms.iconNumber = iIconNumCommon;
        IM_iconParms.iconTitleEnable = false;

        if( IconHPosCommon == AdDataType.enumAdHPosProperty.BOTTOM )
        {
            IMIconVertical = IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM;
        }
        else
        {
            IMIconVertical = IMobileSdkAdsUnityPlugin.AdValignPosition.TOP;
        }

        if( IconWPosCommon == AdDataType.enumAdWPosProperty.LEFT )
        {
            IMIconHorizontal = IMobileSdkAdsUnityPlugin.AdAlignPosition.LEFT;
        }
        else if( IconWPosCommon == AdDataType.enumAdWPosProperty.RIGHT )
        {
            IMIconHorizontal = IMobileSdkAdsUnityPlugin.AdAlignPosition.RIGHT;
        }
        else
        {
            IMIconHorizontal = IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER;
        }

        iImIconMarginBottom = iIconMarginBottomCommon;
        iImIconMarginTop = iIconMarginTopCommon;
        iImIconMarginLeft = iIconMarginLeftCommon;
        iImIconMarginRight = iIconMarginRightCommon;

        // 画面サイズによる変換
        if( 1.0f < gcAdsMng.fRatioCalc )
        {
            if( 0 < iImIconMarginBottom )
            {
                int iTmpMargin = (int)(iImIconMarginBottom * gcAdsMng.fRatioCalc - iImIconMarginBottom);
                iImIconMarginBottom = iImIconMarginBottom + (int)(iTmpMargin / 4.0f);
            }
            if( 0 < iImIconMarginTop )
            {
                int iTmpMargin = (int)(iImIconMarginTop * gcAdsMng.fRatioCalc - iImIconMarginTop);
                iImIconMarginTop = iImIconMarginTop +  (int)(iTmpMargin / 4.0f);
            }
            if( 0 < iImIconMarginLeft )
            {
                int iTmpMargin = (int)(iImIconMarginLeft * gcAdsMng.fRatioCalc - iImIconMarginLeft);
                if( iTmpMargin < 0 )
                {
                    iTmpMargin = 0;
                }
                iImIconMarginLeft = iImIconMarginLeft + (int)(iTmpMargin / 4.0f);
            }
            if( 0 < iImIconMarginRight )
            {
                int iTmpMargin = (int)(iImIconMarginRight * gcAdsMng.fRatioCalc - iImIconMarginRight);
                if( iTmpMargin < 0 )
                {
                    iTmpMargin = 0;
                }
                iImIconMarginRight = iImIconMarginRight + (int)(iTmpMargin / 4.0f);
            }
        }

        if( ( IMIconVertical == IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM && 0 < iImIconMarginBottom ) ||
            ( IMIconVertical == IMobileSdkAdsUnityPlugin.AdValignPosition.TOP && 0 < iImIconMarginTop ) ||
            ( IMIconHorizontal == IMobileSdkAdsUnityPlugin.AdAlignPosition.LEFT && 0 < iImIconMarginLeft ) ||
            ( IMIconHorizontal == IMobileSdkAdsUnityPlugin.AdAlignPosition.RIGHT && 0 < iImIconMarginRight ) )
        {
            bImIconMargin = true;

            // 端末タイプによって変える
            switch( IMIconVertical )
            {
                case IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM:
                    if( 0 < iIconSizeCommon )
                    {
                        iImIconCalcMarginTop = (int)(gcAdsMng.iHDensity - ( (iImIconMarginBottom + iIconSizeCommon) * gcAdsMng.fRatioCalc ) );
                        // Android独自のバー分足す
                        iImIconCalcMarginTop = iImIconCalcMarginTop + gcAdsMng.iAddMarginTop;
                    }
                    else
                    {
                        iImIconCalcMarginTop = (int)(gcAdsMng.iHDensity - ( (iImIconMarginBottom + 50) * gcAdsMng.fRatioCalc ) );
                        // Android独自のバー分足す
                        iImIconCalcMarginTop = iImIconCalcMarginTop + gcAdsMng.iAddMarginTop;
                    }
                    break;
                case IMobileSdkAdsUnityPlugin.AdValignPosition.TOP:
                    if( 0 < iImIconMarginTop )
                    {
                        iImIconCalcMarginTop = (int)( (iImIconMarginTop + gcAdsMng.iAddMarginTop) * gcAdsMng.fRatioCalc );
                    }
                    else
                    {
                        iImIconCalcMarginTop = 0;
                    }
                    break;
            }


            if( IMIconHorizontal == IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER )
            {
                iImIconCalcMarginLeft = 0;
            }
            else 
            {
                switch( IMIconHorizontal )
                {
                    case IMobileSdkAdsUnityPlugin.AdAlignPosition.LEFT:
                        iImIconCalcMarginLeft = iImIconMarginLeft;
                        break;
                    case IMobileSdkAdsUnityPlugin.AdAlignPosition.RIGHT:
                        {
                            if( 0 < iIconSizeCommon )
                            {
                                if( 1 < IM_iconParms.iconNumber )
                                {
                                    iImIconCalcMarginLeft = gcAdsMng.iWDensity - ( iImIconMarginRight + (iIconSizeCommon * IM_iconParms.iconNumber) + ( ( IM_iconParms.iconNumber - 1 ) * 18 ) );
                                }
                                else
                                {
                                    iImIconCalcMarginLeft = gcAdsMng.iWDensity - ( iImIconMarginRight + (iIconSizeCommon * IM_iconParms.iconNumber) );
                                }
                            }
                            else
                            {
                                if( 1 < IM_iconParms.iconNumber )
                                {
                                    iImIconCalcMarginLeft = gcAdsMng.iWDensity - ( iImIconMarginRight + (57 * IM_iconParms.iconNumber) + ( ( IM_iconParms.iconNumber - 1 ) * 18 ) );
                                }
                                else
                                {
                                    iImIconCalcMarginLeft = gcAdsMng.iWDensity - ( iImIconMarginRight + (57 * IM_iconParms.iconNumber) );
                                }
                            }
                        }
                        break;
                }
            }
        }

        IMobileSdkAdsUnityPlugin.registerInline( gcAdsMng.strImPublisherId, gcAdsMng.strImMediaIdCommon, strIconImSpotIdCommon );

        IMobileSdkAdsUnityPlugin.start( strIconImSpotIdCommon );

        if( bImIconMargin )
        {
            iImIconCtrlId = IMobileSdkAdsUnityPlugin.show( strIconImSpotIdCommon, IMobileSdkAdsUnityPlugin.AdType.ICON, iImIconCalcMarginLeft, iImIconCalcMarginTop, IM_iconParms );
        }
        else
        {
            iImIconCtrlId = IMobileSdkAdsUnityPlugin.show( strIconImSpotIdCommon, IMobileSdkAdsUnityPlugin.AdType.ICON, IMIconHorizontal, IMIconVertical, IM_iconParms );
        }
        setShowImIcon( false );


        IM_iconParms = null;
    }


    void imobileSdkAdsSpotDidReady( string value )
    {
        if( ! bImIconPrepara )
        {
            bImIconPrepara = true;

            gcAdsMng.setImIconParam();
        }
    }


    void imobileSdkAdsSpotDidFail( string value )
    {
        if( gcAdsMng.bAdsDebug )
        {
            gcAdsMng.strAdsIconDebug += "Im" + iImDebugNo + " Did Fail " + value + "\n";
        }

        IMobileSdkAdsUnityPlugin.removeObserver( gameObject.name );
    }


    void imobileSdkAdsSpotDidShow( string value )
    {
        if( gcAdsMng.bAdsDebug )
        {
            gcAdsMng.strAdsIconDebug += "Im" + iImDebugNo + " Did Show\n";
        }

        IMobileSdkAdsUnityPlugin.removeObserver( gameObject.name );


        bImFirstShow = true;

        setShowImIcon( false );
    }


    public void setShowNendIcon( bool bShow )
    {
        if( bUseIconNend )
        {
            if( bShow )
            {
                gcNendAdIcon.Show();
            }
            else
            {
                gcNendAdIcon.Hide();
            }
        }
    }


    public void setShowImIcon( bool bShow )
    {
        if( bUseIconIm && bImIconPrepara && bImFirstShow )
        {
            if( iImIconCtrlId != 0 )
            {
                IMobileSdkAdsUnityPlugin.setVisibility( iImIconCtrlId, bShow );
            }
            else
            {
                // やり直し
                bImFirstShow = false;
                AwakeImIcon();
                bImFirstShow = ( iImIconCtrlId != 0 );
                setShowImIcon( bShow );
            }
        }
        else if( bUseIconNend && bShow )
        {
            strNowIcon = "nend";
            setShowNendIcon( bShow );
        }
    }


    // External Function
    public void Hide()
    {
        CancelInvoke( "setIconDispersion" );

        bIconShow                   = false;

        setShowImIcon( false );
        setShowNendIcon( false );

        strPrevIcon                 = null;
        strNowIcon                  = null;
    }


    public void Show()
    {
        CancelInvoke( "setIconDispersion" );

        bIconShow                   = true;

        setIconDispersion();
        if( 0 < fIconRefreshRate )
        {
            InvokeRepeating( "setIconDispersion", fIconRefreshRate, fIconRefreshRate );
        }
    }


    public void setIconDispersion()
    {
        int iTmpTotalView = iIconTotalRate - ( iIconImViewNum + iIconNendViewNum );

        if( iTmpTotalView <= 0 )
        {
            iIconImViewNum = 0;
            iIconNendViewNum = 0;

            iTmpTotalView = iIconTotalRate;
        }

        int iCompareDispersionRate = Random.Range( 1, (iTmpTotalView + 1) );
        if( iCompareDispersionRate <= ( iIconImRate - iIconImViewNum ) )
        {
            strNowIcon = "i-mobile";
        }
        else if( iCompareDispersionRate <= iTmpTotalView )
        {
            strNowIcon = "nend";
        }
        else
        {
            strNowIcon = "Error";
        }


        if( bIconShow )
        {
            // 現在表示を消す
            // 同じ表示先だったらなにもしない
            if( strPrevIcon != string.Empty && strPrevIcon != null )
            {
                hideTargetIcon();
            }

            // 新規の処理
            showTargetIcon();
            strPrevIcon = strNowIcon;
        }
    }


    public void hideTargetIcon()
    {
        if( strNowIcon != strPrevIcon )
        {
            switch( strPrevIcon )
            {
                case "i-mobile":
                    setShowImIcon( false );
                    break;
                case "nend":
                    setShowNendIcon( false );
                    break;
            }
        }
    }


    public void showTargetIcon()
    {
        switch( strNowIcon )
        {
            case "i-mobile":
                iIconImViewNum++;
                setShowImIcon( true );
                break;
            case "nend":
                iIconNendViewNum++;
                setShowNendIcon( true );
                break;
        }
    }
}

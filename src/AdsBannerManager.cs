using UnityEngine;

/// <summary>
/// 広告バナー管理クラス.
/// </summary>
public class AdsBannerManager : MonoBehaviour {

	/// <summary>
	/// 広告管理クラスの格納用.
	/// </summary>
	private AdsManager gcAdsMng;

	/// <summary>
	/// 広告の格納用.
	/// </summary>
	private GameObject goTmp;

	/// <summary>
	/// バナー制御.
	/// </summary>
	public bool bBannerFirstShow;		// バナー制御.
	public bool bBannerShow;		// バナー制御.
	public float fBannerRefreshRate;	
	public int iBannerAdfuriRate;		// 広告枠振り分け比率（あどふり）.
	public int iBannerImRate;			// 広告枠振り分け比率（アイモバイル）.
	public int iBannerNendRate;			// 広告枠振り分け比率（nend）.
	private bool bUseBannerAdfuri;		// あどふりバナー使用.
	private bool bUseBannerNend;		// nendバナー使用.
	private bool bUseBannerIm;			// imobileバナー使用.
	public string strNowBanner;			// 現在表示しているバナー.
	public string strPrevBanner;		// 現在表示してたバナー.
	public int iBannerTotalRate;		// バナー比率の合計.
	public int iBannerAdfuriViewNum;	// バナー表示カウント（あどふり）.
	public int iBannerImViewNum;		// バナー表示カウント（アイモバ）.
	public int iBannerNendViewNum;		// バナー表示カウント（nend）.

	/// <summary>
	/// imobile バナー用設定.
	/// </summary>
	public int iImDebugNo;
	public bool bImPrepara;
	public bool bImFirstShow;
	public string strBannerImSpotIdAndroid;
	public string strBannerImSpotIdIos;
	public string strBannerImSpotIdCommon;
	public IMobileSdkAdsUnityPlugin.AdValignPosition IMBannerVertical;
	public IMobileSdkAdsUnityPlugin.AdAlignPosition IMBannerHorizontal = IMobileSdkAdsUnityPlugin.AdAlignPosition.Center;
	public int iImBannerMarginTop;
	public int iImBannerMarginBottom;
	public bool bImBannerMargin;
	public int iImBannerCalcMarginTop;
	public int iImBannerCalcMarginLeft;
	public int iImBannerCtrlId;


	/// <summary>
	/// nend バナー用設定.
	/// </summary>
	public GameObject goNendBanner;		// Nend Banner用の格納用.
	public NendAdBanner gcNendAdBanner;
	public string strNendApiKeyAndroid;
	public int iNendSpotIdAndroid;
	public string strNendApiKeyIos;
	public int iNendSpotIdIos;

	/// <summary>
	/// 共通バナー配置設定.
	/// </summary>
	public AdDataType.enumAdHPosProperty BannerHPosCommon;
	public int iBannerMarginTopCommon;
	public int iBannerMarginBottomCommon;

	/// <summary>
	/// 破棄時の挙動.
	/// </summary>
	void OnDestroy()
	{
		// オブザーバーの登録解除.
		IMobileSdkAdsUnityPlugin.removeObserver(name);
	}

	public void AwakeBanner(){
		//シーン跨ぎで広告実装.
		DontDestroyOnLoad (this.gameObject);
		
		// 広告管理クラスの取得.
		gcAdsMng = GameObject.FindGameObjectWithTag ("AdsManager").gameObject.GetComponent<AdsManager> ();

		/* クラスの初期化.
		 * plistにて設定出来無いので、ここで調整.
		 */
#if UNITY_IOS
		strBannerImSpotIdCommon		= strBannerImSpotIdIos;
#else
		strBannerImSpotIdCommon		= strBannerImSpotIdAndroid;
#endif

		// あどふりのバナー表示成否.
		if ( gcAdsMng.goAdfuri == null || iBannerAdfuriRate <= 0 ) {
			iBannerAdfuriRate = 0;
			bUseBannerAdfuri = false;
		} else {
			bUseBannerAdfuri = true;
		}

		// nendのバナー表示成否.
		if( goNendBanner != null && 0 < iBannerNendRate ){
			if ( !string.IsNullOrEmpty( strNendApiKeyAndroid ) && iNendSpotIdAndroid != 0 ) {
				AwakeNendBanner ();
			} else {
				iBannerNendRate = 0;
				bUseBannerNend = false;
			}
		}else{
			iBannerNendRate = 0;
			bUseBannerNend = false;
		}

		// iMobileのバナー表示成否.
		if( 0 < gcAdsMng.strImPublisherId.Length && 0 < gcAdsMng.strImMediaIdCommon.Length && 0 < strBannerImSpotIdCommon.Length && 0 < iBannerImRate ){
			IMobileSdkAdsUnityPlugin.addObserver(name);
			bUseBannerIm = true;
		} else {
			iBannerImRate = 0;
			bUseBannerIm = false;
		}

		// あどふりのバナーにデフォルトを踏ませておく.
		if ( iBannerAdfuriRate + iBannerNendRate + iBannerImRate <= 0 ) {
			iBannerAdfuriRate = 1;
			bUseBannerAdfuri = true;
		}

		iBannerTotalRate = iBannerAdfuriRate + iBannerNendRate + iBannerImRate;
		goTmp = null;
	}


	/// <summary>
	/// Nend対策用
	/// 値が反映されなくなるので、URevit前にバナーをインスタンス化.
	/// </summary>
	public void AwakeNendBanner() {
		
		// バナー初期化.
		gcNendAdBanner = goNendBanner.GetComponent<NendAdBanner>();
		
		// apiKeyとspotIDを入れておけばNend.csで自動的に切り替わる.
		gcNendAdBanner.account.android.apiKey	= strNendApiKeyAndroid;
		gcNendAdBanner.account.android.spotID	= iNendSpotIdAndroid;
		gcNendAdBanner.account.iOS.apiKey		= strNendApiKeyIos;
		gcNendAdBanner.account.iOS.spotID		= iNendSpotIdIos;
		
		// 広告サイズは320＊50限定(たまに変更するかも.)
		gcNendAdBanner.size = NendAd.BannerSize.Size320x50;

		// 自動表示する際のTRUE　フルスクリーン時のみ使用.
		gcNendAdBanner.automaticDisplay	= false;

		// Nend広告のログを見る設定.
		gcNendAdBanner.outputLog=false;
		
		// 初期設定.
		gcNendAdBanner.gravity      = new NendAd.Gravity[2];
		if ( BannerHPosCommon == AdDataType.enumAdHPosProperty.BOTTOM ) {
			gcNendAdBanner.gravity[0]   	= NendAd.Gravity.BOTTOM;
		} else {
			gcNendAdBanner.gravity[0]   	= NendAd.Gravity.TOP;
		}
		gcNendAdBanner.gravity[1]   = NendAd.Gravity.CENTER_VERTICAL;

		int	iSetBannerBottom	= iBannerMarginBottomCommon;
		int iSetBannerTop		= iBannerMarginTopCommon;
		if ( gcAdsMng.iWDensity > 320 ) {
			if ( 0 < iSetBannerBottom ) {
				int iMarginSize		= ( int )( iSetBannerBottom * (gcAdsMng.iWDensity / 320f)) - iSetBannerBottom;
				iSetBannerBottom	+= iMarginSize / 4;
			}
			if ( 0 < iSetBannerTop ) {
				int iMarginSize		= ( int )( iSetBannerTop * (gcAdsMng.iWDensity / 320f)) - iSetBannerTop;
				iSetBannerTop		+= iMarginSize / 4;
			}
		}
		gcNendAdBanner.margin.bottom      = iSetBannerBottom;
		gcNendAdBanner.margin.top         = iSetBannerTop;
		gcNendAdBanner.margin.left        = 0;
		gcNendAdBanner.margin.right       = 0;

		// 端末比率で調整.
		if ( 0 < gcNendAdBanner.margin.bottom && 1 < gcAdsMng.fRatioCalc ) {
			gcNendAdBanner.margin.bottom	= gcNendAdBanner.margin.bottom * gcAdsMng.fRatioCalc + gcAdsMng.iAddMarginTop;
		} else if ( 0 < gcNendAdBanner.margin.top && 1 < gcAdsMng.fRatioCalc ) {
			gcNendAdBanner.margin.top		= gcNendAdBanner.margin.top * gcAdsMng.fRatioCalc + gcAdsMng.iAddMarginTop;
		}

		// Instantiateで広告差し込み.
		goTmp	= Instantiate(goNendBanner) as GameObject;
		gcNendAdBanner = goTmp.GetComponent<NendAdBanner>();
		goTmp = null;
		bUseBannerNend = true;
	}

	/// <summary>
	/// IM対策用.
	/// URevit前に仕込んでおく.
	/// iMobileバナーを使うにはポジションを決めておく必要がある上に、
	/// TOP・BOTTOMに広告を出す場合はCenterにしか広告が出ないので、URevit前に仕込んでCenterを変更する.
	/// </summary>
	public void AwakeImBanner() {
		if ( !bUseBannerIm ) {
			return;
		}

		//  バナー設置位置
		if ( BannerHPosCommon == AdDataType.enumAdHPosProperty.BOTTOM ) {
			IMBannerVertical		= IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM;
		} else {
			IMBannerVertical		= IMobileSdkAdsUnityPlugin.AdValignPosition.TOP;
		}
		IMBannerHorizontal		= IMobileSdkAdsUnityPlugin.AdAlignPosition.Center;
		iImBannerMarginBottom	= iBannerMarginBottomCommon;
		iImBannerMarginTop		= iBannerMarginTopCommon;

		// バナー差し込み位置関連設定.
		if ( IMBannerVertical == IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM && 0 < iImBannerMarginBottom ||
		     IMBannerVertical == IMobileSdkAdsUnityPlugin.AdValignPosition.TOP && 0 < iImBannerMarginTop ) {
			bImBannerMargin			= true;
			if ( gcAdsMng.iWDensity > 320 ) {
				if ( 0 < iImBannerMarginBottom ) {
					int iMarginSize			= ( int )( iImBannerMarginBottom * (gcAdsMng.iWDensity / 320f)) - iImBannerMarginBottom;
					iImBannerMarginBottom	= iImBannerMarginBottom + iMarginSize / 4;
				}
				if ( 0 < iImBannerMarginTop ) {
					int iMarginSize			= ( int )( iImBannerMarginTop * (gcAdsMng.iWDensity / 320f)) - iImBannerMarginTop;
					iImBannerMarginTop		= iImBannerMarginTop + iMarginSize / 4;
				}
			}
			switch ( IMBannerVertical ) {
			case IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM:
				iImBannerCalcMarginTop	= ( int )( gcAdsMng.iHDensity - (( iImBannerMarginBottom + 50 ) * gcAdsMng.fRatioCalc ));
				iImBannerCalcMarginTop	+= gcAdsMng.iAddMarginTop;
				break;
			case IMobileSdkAdsUnityPlugin.AdValignPosition.TOP:
				iImBannerCalcMarginTop	= ( int )(( iImBannerMarginTop + gcAdsMng.iAddMarginTop ) * gcAdsMng.fRatioCalc );
				break;
			}
			if ( gcAdsMng.iWDensity > 320 ) {
				int iTmp	= gcAdsMng.iWDensity - 320;
				iImBannerCalcMarginLeft	= iTmp / 2;
			}
		}

		IMobileSdkAdsUnityPlugin.registerInline(gcAdsMng.strImPublisherId, gcAdsMng.strImMediaIdCommon, strBannerImSpotIdCommon);
		IMobileSdkAdsUnityPlugin.start(strBannerImSpotIdCommon);
		
		// 挙動確認
		if( bImBannerMargin ) {
			iImBannerCtrlId	= IMobileSdkAdsUnityPlugin.show(strBannerImSpotIdCommon, IMobileSdkAdsUnityPlugin.AdType.Banner, iImBannerCalcMarginLeft, iImBannerCalcMarginTop);
		} else {
			iImBannerCtrlId	= IMobileSdkAdsUnityPlugin.show(strBannerImSpotIdCommon, IMobileSdkAdsUnityPlugin.AdType.Banner, IMBannerHorizontal, IMBannerVertical);
		}
		setShowImBanner( false );
	}

	/*
	 * IM Ad Delegate function /////////////////////////////////////////
	 */
	/// <summary>
	/// データが取得出来たら動く処理.
	/// ※表示は別途コール必要.
	/// </summary>
	/// <param name="value">Value.</param>
	public void imobileSdkAdsSpotDidReady(System.String value) {
		if ( !bImPrepara ) {
			bImPrepara = true;

			gcAdsMng.setImBannerParam();
		}
	}

	/// <summary>
	/// 失敗した際に動く処理.
	/// </summary>
	/// <param name="value">Value.</param>
	public void imobileSdkAdsSpotDidFail(System.String value) {
		if( gcAdsMng.bAdsDebug ){
			gcAdsMng.strAdsBannerDebug += "Im" + iImDebugNo + " Did Fail " + value + "\n";
		}
		IMobileSdkAdsUnityPlugin.removeObserver(name);
	}

	/// <summary>
	/// 表示した際に動く処理.
	/// </summary>
	/// <param name="value">Value.</param>
	public void imobileSdkAdsSpotDidShow(System.String value) {
		if( gcAdsMng.bAdsDebug ){
			gcAdsMng.strAdsBannerDebug += "Im" + iImDebugNo + " Did Show" + "\n";
		}
		IMobileSdkAdsUnityPlugin.removeObserver(name);
		bImFirstShow = true;
		setShowImBanner( false );
	}



	/// <summary>
	/// あどふりのバナー表示制御.
	/// </summary>
	public void setShowAdfuriBanner( bool bShow ){
		if ( bUseBannerAdfuri ) {
			if ( bShow ) {
				//"バナー広告の表示を開始"
				AdfurikunUtility.instance.showBannerAd(0);//あどふり君を表示します。
			} else {
				//"バナー広告を非表示"
				AdfurikunUtility.instance.hideBannerAd(0);//あどふり君をスクリーンから消します。
			}
		}
	}

	/// <summary>
	/// Nendのバナー表示制御.
	/// </summary>
	public void setShowNendBanner( bool bShow ){
		if ( bUseBannerNend ) {
			if ( bShow ) {
				gcNendAdBanner.Show ();	// 表示.
			} else {
				gcNendAdBanner.Hide ();	// 非表示.
			}
		}
	}

	/// <summary>
	/// IMobileのバナー表示制御.
	/// </summary>
	public void setShowImBanner( bool bShow ){
		// 確実に非表示にするための処理.
		if ( !bShow && 0 != iImBannerCtrlId ) {
			IMobileSdkAdsUnityPlugin.setVisibility( iImBannerCtrlId, bShow );
		}
		if ( bUseBannerIm && bImPrepara && bImFirstShow ){
			if ( 0 != iImBannerCtrlId ) {
			//  表示
				IMobileSdkAdsUnityPlugin.setVisibility(iImBannerCtrlId, bShow);
			} else {
				bImFirstShow = false;
				AwakeImBanner ();
				bImFirstShow = ( 0 != iImBannerCtrlId );
				setShowImBanner( bShow );
			}
		} else if( bShow ){
			if ( 0 < iBannerAdfuriRate ) {
				strNowBanner	= "Adfurikun";
				setShowAdfuriBanner( bShow );
			} else {
				strNowBanner	= "nend";
				setShowNendBanner( bShow );
			}
		}
	}

	/// <summary>
	/// バナーを非表示にする際に動く処理.
	/// </summary>
	public void Hide(){
		// バナー非表示.
		CancelInvoke ("setBannerDispersion");
		bBannerShow = false;

		setShowAdfuriBanner (false);
		setShowImBanner (false);
		setShowNendBanner (false);
		strPrevBanner = null;
		strNowBanner = null;
	}

	/// <summary>
	/// バナーを表示する際に動く処理.
	/// </summary>
	public void Show(){
		// バナー表示.
		CancelInvoke ("setBannerDispersion");
		bBannerShow = true;

		setBannerDispersion ();
		if ( 0 < fBannerRefreshRate ) {
			InvokeRepeating ("setBannerDispersion", fBannerRefreshRate, fBannerRefreshRate);
		}
	}

	/// <summary>
	/// バナーを表示するための考査.
	/// あどふり・アイモ・ネンドの割合によって、バナーを振り分ける.
	/// </summary>
	public void setBannerDispersion(){
		if(Application.systemLanguage == SystemLanguage.Japanese) {
			// 初回はNendが表示されない設定.
			if ( false == bBannerFirstShow && bUseBannerNend ) {
				bBannerFirstShow = true;
				strNowBanner = "nend";
			} else {
				bBannerFirstShow = true;

				// バナーの振り分けはここで.
				int iTmpTotalCount	= iBannerTotalRate - ( iBannerAdfuriViewNum + iBannerImViewNum + iBannerNendViewNum );
			
				// 以前に表示した個所を表示しない設定がされていたら初期化.
				if ( iTmpTotalCount <= 0 ) {
					iBannerAdfuriViewNum	= 0;
					iBannerImViewNum		= 0;
					iBannerNendViewNum		= 0;
					iTmpTotalCount			= iBannerTotalRate;
				}


				// 振り分け内容.
				int iRandom	= UnityEngine.Random.Range(1,iTmpTotalCount+1);
				if( iRandom <= ( iBannerAdfuriRate- iBannerAdfuriViewNum )){
					strNowBanner    = "Adfurikun";
				}else if( iRandom <= ( iBannerAdfuriRate - iBannerAdfuriViewNum + ( iBannerImRate - iBannerImViewNum ))){
					strNowBanner    = "i-mobile";
				}else if(  iRandom <= iTmpTotalCount ){
					strNowBanner    = "nend";
				}else{
					strNowBanner    = "Error";	//なぜかエラー.
				}
			}
			
			if ( bBannerShow ) {
				if ( null != strPrevBanner && string.Empty != strPrevBanner ) {
					//それまでのバナーを非表示に
					hideTargetBanner();
				}

				//指定バナー表示
				showBannerTarget();
				strPrevBanner = strNowBanner;
			}
		} else {
			// 海外転生あどふりのみ.
			strNowBanner = "Kaigai";
			setShowAdfuriBanner ( true );
		}
	}

	/// <summary>
	/// 振り分けたバナーを最終的に非表示にする処理.
	/// </summary>
	public void hideTargetBanner(){
		if ( strNowBanner != strPrevBanner ) {
			switch ( strPrevBanner ) {
				case "Adfurikun":
					setShowAdfuriBanner ( false );
					break;
				case "i-mobile":
					setShowImBanner ( false );
					break;
				case "nend":
					setShowNendBanner ( false );
					break;
			}
		}
	}

	/// <summary>
	/// 振り分けたバナーを最終的に表示する処理.
	/// </summary>
	public void showBannerTarget(){
		switch ( strNowBanner ) {
		case "Adfurikun":
			iBannerAdfuriViewNum++;
			setShowAdfuriBanner ( true );	// あどふりバナー表示設定.
			break;
		case "i-mobile":
			iBannerImViewNum++;
			setShowImBanner ( true );	// iMobileバナー表示設定.
			break;
		case "nend":
			iBannerNendViewNum++;
			setShowNendBanner ( true );	// nendバナー表示設定.
			break;
		}
	}
}

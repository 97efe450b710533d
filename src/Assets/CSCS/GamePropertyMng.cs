/*
 * Holds the game's Inspector-tuned limits, rates and resource paths alongside references to scene
 * objects, panels, popups and audio sources, and fills three lookup tables from fixed constants.
 * getNextLvExp reads the current level from gcPP and stores the experience needed for the next
 * level in iNeedExpNextLv. setFoodSpec builds the per-rarity movement table fArrFoodSpec.
 * setCharaPosData fills arrS_CPDT with per-level character placement and takes the vertical bounds
 * from the top and bottom walls. Each of these writes fields that other code reads, so gcPP and
 * both walls must be assigned before the matching call.
 */
using UnityEngine;
using System.Collections.Generic;
using MyDataType = MyLibrary.MyDataType;

/// <summary>
/// As a MonoBehaviour, its public fields without HideInInspector are serialized by Unity and can be
/// tuned per component in the Inspector.
/// </summary>
public class GamePropertyMng : MonoBehaviour
{
	[HideInInspector]
	public GameObject goUIRoot = null;					// UIRoot
	protected AppMng gcApp = null;							// AppMng
	protected PPMng gcPP = null;							// PPMng
	protected AdsManager gcAds = null;						// AdsManager
	protected CharaCtrl gcChara = null;						// CharaCtrl
	protected NGUIUtilScalableUIRoot gcNGUIScalable = null;	// NGUIUtilScalableUIRoot

	public int iMaxLv;					// ゲームの最大レベル
	public int iOpeningNum;				// オープニング関連の数
	public int iHaveMaxMoney;	// 所持お金上限
	public int iHaveMaxItem;			// 所持アイテム上限
	/// <summary>
	/// Starts at 0 unless the Inspector sets a price.
	/// </summary>
	public int iItemPrice = 0;				// 購入アイテムの値段
	public int iMaxItemBuyNum;			// 1回の購入での最大上限
	public int iMaxHelpNum;				// ヘルプ画面の個数
	public string strCommonResPath;	// 共通リソース、主にバンドルの。カンマ区切りで複数選択可
	public string strOpeningResPath;	// オープニングのリソース、主にバンドルの。カンマ区切りで複数選択可
	public string strGameResPath;	// ベース部分のリソース、主にバンドルの。カンマ区切りで複数選択可
	public string strReviewURL;	// レビューするストアのページ

	[HideInInspector]
	public bool bItemUseFlg = false;	// アイテム使用中フラグ
	public float fItemUseTime;	// アイテム使用中の持続時間
	[HideInInspector]
	public float fItemUseTimer = 0f;	// アイテム使用中の持続時間タイマ
	public GameObject goPanel1 = null;		// ゲーム下の穴あきパネル
	public GameObject goPanel2 = null;		// ゲーム下の穴あきパネル
	public GameObject goPanel3 = null;		// ゲーム下の穴あきパネル
	public GameObject goPanel4 = null;		// ゲーム下の穴あきパネル
	public GameObject goPanel5 = null;		// ゲーム下の穴あきパネル
	protected GameObject goBg = null;			// 背景
	protected GameObject goStage7Ef = null;			// ステージ7の画面全体エフェクト
	protected GameObject goStage12Ef = null;			// ステージ12の画面全体エフェクト
	protected GameObject goStageMoyaEf = null;			// 季節の画面全体エフェクト
	[HideInInspector]
	public GameObject goWallTop = null;		// 上の壁
	[HideInInspector]
	public GameObject goWallDown = null;		// 底の壁
	public GameObject goWallRight = null;		// 右の壁
	protected GameObject goWallLeft = null;			// 左の壁

	protected float fFoodAppearTimer = 0f;		// 食べ物出現時間タイマ
	public float fFoodAppearTime;		// 食べ物出現時間[sec]
	public float fFoodAppearTimeItem;	// アイテム使用時中の食べ物出現時間[sec]
	[HideInInspector]
	public float fFoodInterval = 0f;				// 食べ物出現間隔

	[HideInInspector]
	public AudioSource asBgm = null;						// BGM用AudioSource
	[HideInInspector]
	public AudioSource asOneShot = null;					// SE用AudioSource

	[HideInInspector]
	public MyDataType.EnumCharaState E_CharaState;	// キャラの状態
	[HideInInspector]
	public MyDataType.ObjCharaType S_ObjChara;	// キャラ

	/// <summary>
	/// Written only by getNextLvExp and stays 0 until that method has run at least once.
	/// </summary>
	[HideInInspector]
	public int iNeedExpNextLv = 0;			// 次のLvまでに必要な経験値
	[HideInInspector]
	public AudioSource asCharaVoice = null;						// CharaVoice用AudioSource

	[HideInInspector]
	public bool bLvUp = false;					// Lv入替中か？
	[HideInInspector]
	public GameObject goLvUpBeforeBg = null;	// LvUp時の前画面専用背景
	[HideInInspector]
	public GameObject goLvUpBeforeWhite = null;	// LvUp時の前画面上の白
	[HideInInspector]
	public GameObject goLvUpBeforeWhite2 = null;// LvUp時の前画面下の白
	[HideInInspector]
	public GameObject goLvUpEvoChara = null;	// LvUp時の進化演出
	[HideInInspector]
	public GameObject goLvUpResult = null;		// LvUp時の結果
	[HideInInspector]
	public GameObject goLvUpResultGrow = null;	// LvUp時の成長演出

	public int iFoodMaxNum;			// 画面にある食べ物最大出現数
	[HideInInspector]
	public int iListFoodNum = 0;			// 直接リストにある食べ物の数
	/// <summary>
	/// Null until setFoodSpec allocates it as a 4x4 table, so indexing it before that call throws.
	/// </summary>
	protected float[,] fArrFoodSpec;		// 食べ物の速さ。[n][0] = n番の食べ物を速さを元に戻すときの変化倍率、[1] = n種類の食べ物の最大速度帯、[2] = n番の食べ物の移動中心角度、[3] = n番の食べ物の移動角度係数の指数
	public int iFoodNRate;				// 食べ物の出現比率、N
	public int iFoodRRate;				// 食べ物の出現比率、R
	public int iFoodSRRate;			// 食べ物の出現比率、SR
	public int iFoodNRateItem;			// 食べ物の出現比率、アイテム時。N
	public int iFoodRRateItem;			// 食べ物の出現比率、アイテム時。R
	public int iFoodSRRateItem;		// 食べ物の出現比率、アイテム時。SR
	[HideInInspector]
	public List<string> listFoodEat = new List<string>();		// 食べた食べ物のリスト
	[HideInInspector]
	public List<MyDataType.ObjFoodType> listFoodAppear = new List<MyDataType.ObjFoodType>();	// 出現している食べ物のリスト

	/// <summary>
	/// Twelve entries, one per level: setCharaPosData stores level n at index n-1, so level 12 sits
	/// at index 11.
	/// </summary>
	[HideInInspector]
	public MyDataType.CharaPosDataType[] arrS_CPDT = new MyDataType.CharaPosDataType[12];	// キャラの食べ物に応じた位置や大きさのデータ

	[HideInInspector]
	public Vector3 v3MoneyPos;				// MoneyUI_P位置。UIRootサイズ固定時の差分位置

	protected GameObject goOPEDBg = null;		// OP,ED用の黒背景
	protected GameObject goOpening = null;		// OPの画像
	protected GameObject goOPTap = null;		// OP画面のTAP SCREEN TO STARTの親
	protected BtnMng bmOPTap = null;			// OP画面のTAP SCREEN TO STARTの状態管理
	protected TweenScale twsOPTap = null;		// TAP SCREEN TO STARTのサイズトゥイーン
	protected MyDataType.ObjHeaderType S_Header;		// ゲーム本編のヘッダー

	[HideInInspector]
	public MyDataType.ObjPopUpHelp S_Help;	// ゲーム中の困った画面の管理モノ
	[HideInInspector]
	public MyDataType.ObjPopUpGallery S_Gallery;	// ゲーム中のギャラリー
	[HideInInspector]
	public MyDataType.ObjPopUpGalleryPage S_GalleryPage;	// ゲーム中のギャラリーの1ページ
	[HideInInspector]
	public MyDataType.ObjPopUpGalleryDetailBg S_GalleryDetailBg;	// ゲーム中のギャラリーの背景詳細
	[HideInInspector]
	public MyDataType.ObjPopUpGalleryDetailChara S_GalleryDetailChara;	// ゲーム中のギャラリーのキャラ詳細

	[HideInInspector]
	public MyDataType.ObjPopUpItemAndShop S_ItemAndShop;	// ゲーム中のアイテムとショップ
	[HideInInspector]
	public MyDataType.ObjPopUpItemBuyEnd S_ItemBuyEnd;	// ゲーム中のアイテム購入完了
	[HideInInspector]
	public int iGalleryPageNum = 1;	// 今開いてるギャラリーページ No.
	[HideInInspector]
	public MyDataType.ObjPopUpSetting S_Setting;		// ゲーム中の設定
	[HideInInspector]
	public GameObject goItemUseBg = null;	// ゲーム中のアイテム効果付き黒背景
	protected Help gcHelp = null;	// Helpの中身
	protected ItemShop gcItem = null;	// ショップの中身
	[HideInInspector]
	public bool bEndingEnd = false;			// エンディングの演出終わった？
	[HideInInspector]
	public MyDataType.ObjEnding S_Ending;	// エンディング関連すべて。
	[HideInInspector]
	public MyDataType.ObjReset S_Reset;	// リセット関連すべて。
	[HideInInspector]
	public bool bEnding = false;			// エンディングの演出一連モード中、つまり現在エンディング中はON
	[HideInInspector]
	public int iEndingType = 0;			// 現在のエンディング中のタイプ

	[HideInInspector]
	public GameObject goTrueEndTitle = null;			// トゥルーエンディングのタイトル
	[HideInInspector]
	public GameObject goTrueEndReset = null;			// トゥルーエンディングのパネル全般
	public GameObject goAllNoneActive = null;			// 全体SetActive。ポーズ用

	protected GameObject goFadeInOut = null;	// 場面転換用の黒背景
	protected GameObject goPopUpBgBlack = null;	// Popup出現用の黒背景
	protected TweenAlpha twaFadeInOut = null;			// FadeInOutのAlpha TweenAlpha
	protected GameObject goTmp = null;			// 一瞬使う用

	/// <summary>
	/// Private and without SerializeField, so the -25 is fixed in code and cannot be changed from
	/// the Inspector.
	/// </summary>
	private float fCYPosDiff = -25f;

	/// <summary>
	/// Looks up the experience threshold for the level after the one stored in gcPP, so gcPP must
	/// be non-null or this throws.
	/// </summary>
	public void getNextLvExp()
	{
		// Switches on the next level rather than the current one: at level 3 the switch sees 4 and
		// sets 280.
		switch( gcPP.iNowlv+1 )
		{
		case 2:iNeedExpNextLv = 70;break;
		case 3:iNeedExpNextLv = 160;break;
		case 4:iNeedExpNextLv = 280;break;
		case 5:iNeedExpNextLv = 430;break;
		case 6:iNeedExpNextLv = 610;break;
		case 7:iNeedExpNextLv = 820;break;
		case 8:iNeedExpNextLv = 1070;break;
		case 9:iNeedExpNextLv = 1340;break;
		case 10:iNeedExpNextLv = 1650;break;
		case 11:iNeedExpNextLv = 2010;break;
		case 12:iNeedExpNextLv = 2430;break;
		// Any next level outside 2 to 12 lands here and gets 2430, the same value as level 12.
		// This covers a current level of 12 or more, and also a current level of 0 or below.
		default:iNeedExpNextLv = 2430;break;
		}
	}

	/// <summary>
	/// Allocates a new 4x4 table on every call, replacing any earlier one, and fills rows 1 to 3
	/// for N, R and SR. Row 0 keeps the array's default zeros, so a rarity index of 1 to 3 reads
	/// its own row directly.
	/// </summary>
	protected void setFoodSpec()
	{
		fArrFoodSpec = new float[4,4];
		// N
		fArrFoodSpec[1,0] = 1f;
		// The maximum speed band rises with rarity: 3 for N, 5 for R and 10 for SR.
		fArrFoodSpec[1,1] = 3f;
		fArrFoodSpec[1,2] = 180f;	// -180〜+180で
		fArrFoodSpec[1,3] = 1f;
		// R
		fArrFoodSpec[2,0] = 2f;
		fArrFoodSpec[2,1] = 5f;
		fArrFoodSpec[2,2] = 180f;	// -180〜+180で
		fArrFoodSpec[2,3] = 1f;
		// SR
		fArrFoodSpec[3,0] = 3f;
		fArrFoodSpec[3,1] = 10f;
		fArrFoodSpec[3,2] = 180f;	// -180〜+180で
		fArrFoodSpec[3,3] = 1f;
	}

	/// <summary>
	/// Rewrites every entry of arrS_CPDT each time it is called. The switch on ii+1 maps index 0 to
	/// level 1 and index 11 to level 12, so each case runs exactly once per call.
	/// </summary>
	public void setCharaPosData()
	{
		for( int ii=0; ii<12; ii++ )
		{
			switch( ii+1 )
			{
			case 1:	// lv1
				// The horizontal limits are symmetric around zero at every level; level 4, for
				// example, gets -200 to 200.
				arrS_CPDT[ii].fXposMin = -234f;
				arrS_CPDT[ii].fXposMax = 234f;
				arrS_CPDT[ii].fXPosEatDiff = 131f;
				arrS_CPDT[ii].fYPosEatDiff = 119f;
				arrS_CPDT[ii].fYPosPivotDiff = -151f;
				arrS_CPDT[ii].fYPosDepth = 100f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( -10, -15, 0 );
				break;
			case 2:	// lv2
				arrS_CPDT[ii].fXposMin = -230f;
				arrS_CPDT[ii].fXposMax = 230f;
				arrS_CPDT[ii].fXPosEatDiff = 151.7f;
				arrS_CPDT[ii].fYPosEatDiff = 122.6f;
				arrS_CPDT[ii].fYPosPivotDiff = -146.1f;
				arrS_CPDT[ii].fYPosDepth = 100f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( -10, -15, 0 );
				break;
			case 3:	// lv3
				arrS_CPDT[ii].fXposMin = -230f;
				arrS_CPDT[ii].fXposMax = 230f;
				arrS_CPDT[ii].fXPosEatDiff = 137.9f;
				arrS_CPDT[ii].fYPosEatDiff = 149.43f;
				arrS_CPDT[ii].fYPosPivotDiff = -143f;
				arrS_CPDT[ii].fYPosDepth = 100f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( 4, -7, 0 );
				break;
			case 4:	// lv4
				arrS_CPDT[ii].fXposMin = -200f;
				arrS_CPDT[ii].fXposMax = 200f;
				arrS_CPDT[ii].fXPosEatDiff = 198.3f;
				arrS_CPDT[ii].fYPosEatDiff = 156.79f;
				arrS_CPDT[ii].fYPosPivotDiff = -121.4f;
				arrS_CPDT[ii].fYPosDepth = 115f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( 1f, -40f, 0f );
				break;
			case 5:	// lv5
				arrS_CPDT[ii].fXposMin = -200f;
				arrS_CPDT[ii].fXposMax = 200f;
				arrS_CPDT[ii].fXPosEatDiff = 209.4f;
				arrS_CPDT[ii].fYPosEatDiff = 99.3f;
				arrS_CPDT[ii].fYPosPivotDiff = -190f;
				arrS_CPDT[ii].fYPosDepth = 122f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( 0f, -52f, 0f );
				break;
			case 6:	// lv6
				arrS_CPDT[ii].fXposMin = -212f;
				arrS_CPDT[ii].fXposMax = 212f;
				arrS_CPDT[ii].fXPosEatDiff = 174.8f;
				arrS_CPDT[ii].fYPosEatDiff = 120.4f;
				arrS_CPDT[ii].fYPosPivotDiff = -127f;
				arrS_CPDT[ii].fYPosDepth = 126f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( 4f, -40f, 0f );
				break;
			case 7:	// lv7
				arrS_CPDT[ii].fXposMin = -200f;
				arrS_CPDT[ii].fXposMax = 200f;
				arrS_CPDT[ii].fXPosEatDiff = 104.4f;
				arrS_CPDT[ii].fYPosEatDiff = 122.7f;
				arrS_CPDT[ii].fYPosPivotDiff = -127.6f;
				arrS_CPDT[ii].fYPosDepth = 118.8f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( 0f, -17f, 0f );
				break;
			case 8:	// lv8
				arrS_CPDT[ii].fXposMin = -200f;
				arrS_CPDT[ii].fXposMax = 200f;
				arrS_CPDT[ii].fXPosEatDiff = 159.9f;
				arrS_CPDT[ii].fYPosEatDiff = 134.7f;
				arrS_CPDT[ii].fYPosPivotDiff = -81.5f;
				arrS_CPDT[ii].fYPosDepth = 93.54f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( 0f, -18.14f, 0f );
				break;
			case 9:	// lv9
				arrS_CPDT[ii].fXposMin = -200f;
				arrS_CPDT[ii].fXposMax = 200f;
				arrS_CPDT[ii].fXPosEatDiff = 133.2f;
				arrS_CPDT[ii].fYPosEatDiff = -92.7f;
				arrS_CPDT[ii].fYPosPivotDiff = -191f;
				arrS_CPDT[ii].fYPosDepth = 185.4f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( 0f, -15f, 0f );
				break;
			case 10:	// lv10
				arrS_CPDT[ii].fXposMin = -197f;
				arrS_CPDT[ii].fXposMax = 197f;
				arrS_CPDT[ii].fXPosEatDiff = 24.07f;
				arrS_CPDT[ii].fYPosEatDiff = -25.4f;
				arrS_CPDT[ii].fYPosPivotDiff = -191f;
				arrS_CPDT[ii].fYPosDepth = 181f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( -9f, -14f, 0f );
				break;
			case 11:	// lv11
				arrS_CPDT[ii].fXposMin = -219f;
				arrS_CPDT[ii].fXposMax = 219f;
				arrS_CPDT[ii].fXPosEatDiff = 205.7f;
				arrS_CPDT[ii].fYPosEatDiff = 0f;
				arrS_CPDT[ii].fYPosPivotDiff = -232.6f;
				arrS_CPDT[ii].fYPosDepth = 248.7f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( 0, -21, 0 );
				break;
			case 12:	// lv12
				arrS_CPDT[ii].fXposMin = -206f;
				arrS_CPDT[ii].fXposMax = 206f;
				arrS_CPDT[ii].fXPosEatDiff = 100f;
				arrS_CPDT[ii].fYPosEatDiff = 0f;
				arrS_CPDT[ii].fYPosPivotDiff = -232.6f;
				arrS_CPDT[ii].fYPosDepth = 169f;
				arrS_CPDT[ii].v3LvUpPos = new Vector3( 12.1f, -9.64f, 0 );
				break;
			}
			// The vertical bounds are the same for all levels and come from the walls' local y at
			// the moment of the call. goWallDown and goWallTop must therefore be assigned first,
			// and moving a wall later has no effect here until this method runs again.
			arrS_CPDT[ii].fYposMin = goWallDown.transform.localPosition.y;
			arrS_CPDT[ii].fYposMax = goWallTop.transform.localPosition.y;
		}
	}
}

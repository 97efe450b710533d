/*
 * Keeps player progress and settings in PlayerPrefs and mirrors most of them in public fields.
 * Each get method loads a stored value into its field, falling back to a default when the key is
 * absent. Each set method writes the key, updates the field where one exists and calls
 * PlayerPrefs.Save at once. The add-style setters add to the cached field, so the matching get
 * must run before them. IOS_DEVICE_TYPE, also declared here, lists screen classes by size and
 * resolution.
 */
using UnityEngine;

/// <summary>
/// Other is 0 and the remaining entries follow in order from 1, so the ints 1 to 5 cast to the
/// listed screen classes.
/// </summary>
public enum IOS_DEVICE_TYPE
{
	Other = 0,	// 想定外
	iPhone3,	// 3.5インチ解像度480x320
	iPhone4,	// 3.5インチ解像度640x960
	iPhone5,	// 4インチ解像度640×1136
	iPhone6,	// 4.7インチ解像度750×1334
	iPhone6p,	// 5.5インチ解像度1242×2208
}

public class PPMng : MonoBehaviour
{
	private AppMng gcApp = null;				// AppMng

	/// <summary>
	/// getPPAudioSetting falls back to 1, so audio is on when nothing has been stored.
	/// </summary>
	public int iAudioSetting;		// Audioのオンオフ(0:off/1:on)
	public int iReview = 0;				// レビュー(0:未/1:レビュー済)
	[HideInInspector]
	public int iOpeningState;			// openingの既読
	[HideInInspector]
	public int iHaveItem;				// 所持アイテム
	[HideInInspector]
	public int iHaveMoney;				// 所持お金
	[HideInInspector]
	public int iNowExp = 0;				// 現在の経験値
	/// <summary>
	/// Starts at 1, the same floor that getPPNowLv enforces when loading.
	/// </summary>
	[HideInInspector]
	public int iNowlv = 1;				// iNowlvは現在キャラのlv		
	[HideInInspector]
	public int iAddMoney = 2;				// Lvあがった時にお金あげるその量
	[HideInInspector]
	public string strEndingState = string.Empty;	// エンディングを既読か否か

	/// <summary>
	/// Removes every key, including money, items, audio and review. The in-memory fields keep their
	/// values until their getters reload them.
	/// </summary>
	public void deleteAllPP()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
	public void getPPNowLv()
	{
		// A missing key gives 1, and a stored 0 or negative value is raised to 1.
		iNowlv = PlayerPrefs.GetInt( "NowLv", 1 );
		if( iNowlv <= 0 )
		{
			iNowlv = 1;
		}
	}
	public void setPPNowLv( int iLv )
	{
		// Only ever raises the level: a value equal to or below iNowlv changes neither the field
		// nor storage, so iLv 3 while at level 5 is ignored. The only way back down is
		// setPPResetGameData.
		if( iNowlv < iLv )
		{
			iNowlv = iLv;
			PlayerPrefs.SetInt( "NowLv", iLv );
			PlayerPrefs.Save();
		}
	}
	public void getPPOpeningState()
	{
		iOpeningState = PlayerPrefs.GetInt( "Opening", 0 );
	}
	public void setPPOpeningState()	
	{
		PlayerPrefs.SetInt( "Opening", 1 );
		iOpeningState = 1;
		PlayerPrefs.Save();
	}
	public void getPPHaveItem()
	{
		iHaveItem = PlayerPrefs.GetInt( "Item", 0 );
	}
	public void setPPHaveItem( int iItem )
	{
		PlayerPrefs.SetInt( "Item", iItem );
		iHaveItem = iItem;
		PlayerPrefs.Save();
	}
	public void getPPHaveMoney()
	{
		// A player with no saved money starts with 2000.
		iHaveMoney = PlayerPrefs.GetInt( "Money", 2000 );
	}
	public void setPPHaveMoney( int iMoney )
	{
		PlayerPrefs.SetInt( "Money", iMoney );
		iHaveMoney = iMoney;
		PlayerPrefs.Save();
	}
	// Lvあがった時に加える
	public void setPPAddMoney()
	{
		// Adds to the cached total, so with 2000 loaded and the default iAddMoney of 2 the stored
		// value becomes 2002. If getPPHaveMoney has not run, the sum starts from whatever the
		// field currently holds.
		PlayerPrefs.SetInt( "Money", iHaveMoney + iAddMoney );
		iHaveMoney += iAddMoney;
		PlayerPrefs.Save();
	}

	// 購入したアイテム用
	public void setPPAddMoneyPlus( int iPlus )
	{
		PlayerPrefs.SetInt( "Money", iHaveMoney + iPlus );
		iHaveMoney += iPlus;
		PlayerPrefs.Save();
	}

	public int getTwitterLv()
	{
		return PlayerPrefs.GetInt( "TwitterLv", 0 );
	}
	public void setTwitterLv( int iLv )
	{
		PlayerPrefs.SetInt( "TwitterLv", iLv );
		PlayerPrefs.Save();
	}
	public int getLineLv()
	{
		return PlayerPrefs.GetInt( "LineLv", 0 );
	}
	public void setLineLv( int iLv )
	{
		PlayerPrefs.SetInt( "LineLv", iLv );
		PlayerPrefs.Save();
	}
	public void getPPExp()
	{
		iNowExp = PlayerPrefs.GetInt( "Exp", 0 );
	}
	public void setPPExp( int iExp )
	{
		PlayerPrefs.SetInt( "Exp", iExp );
		PlayerPrefs.Save();
		// Reads the value back so that iNowExp matches what is stored.
		getPPExp();
	}
	public void setPPAddExp( int iExp )
	{
		// Adds to the cached iNowExp, so 100 plus 15 stores 115; the value is then reloaded.
		PlayerPrefs.SetInt( "Exp", iNowExp+iExp );
		PlayerPrefs.Save();
		getPPExp();
	}
	public string getPPLastFoodAppearTime()
	{
		return PlayerPrefs.GetString("LastFoorAppearTime", null);
	}
	public void setPPLastFoodAppearTime( string strTick )
	{
		PlayerPrefs.SetString( "LastFoorAppearTime", strTick );
		PlayerPrefs.Save();
	}
	public int getPPFoodAppearNum( int iFoodType )	// 食べ物のN,R,SRの出現した数取得
	{
		// The key is Food followed by the type number, so type 2 reads Food2.
		return PlayerPrefs.GetInt("Food" + iFoodType.ToString(), 0 );
	}
	public void setPPAddFoodAppearNum( int iFoodType )
	{
		PlayerPrefs.SetInt("Food" + iFoodType.ToString(), getPPFoodAppearNum(iFoodType)+1 );
		PlayerPrefs.Save();
	}
	public void setPPDelFoodAppearNum( int iFoodType )
	{
		// Has no lower bound, so a count of 0 becomes -1.
		PlayerPrefs.SetInt("Food" + iFoodType.ToString(), getPPFoodAppearNum(iFoodType)-1 );
		PlayerPrefs.Save();
	}
	public void setPPInitFoodAppearNum( int iFoodType )	// 食べ物種類ごとの開始時、出現数をクリア
	{
		PlayerPrefs.SetInt("Food" + iFoodType.ToString(), 0 );
		PlayerPrefs.Save();
	}
	public float getPPItemRestTime()
	{
		// GetFloat returns 0 when the key is absent.
		return PlayerPrefs.GetFloat("ItemRestTime");
	}
	public void setPPItemRestTime( float fItemRestTime )
	{
		PlayerPrefs.SetFloat( "ItemRestTime", fItemRestTime );
		PlayerPrefs.Save();
	}

	public void getPPAudioSetting()
	{
		iAudioSetting = PlayerPrefs.GetInt( "Audio", 1 );
	}
	public void setPPAudioSetting( int iSetting )
	{
		PlayerPrefs.SetInt( "Audio", iSetting );
		iAudioSetting = iSetting;
		PlayerPrefs.Save();
	}
	public void getPPEndingState()	// エンディングを既読か否か
	{
		// GetString without a default returns an empty string when the key is absent.
		strEndingState = PlayerPrefs.GetString( "EndingState" );
	}
	public void setPPEndingState( string strState )
	{
		PlayerPrefs.SetString( "EndingState", strState );
		strEndingState = strState;
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Resets the progress keys to their starting values; Money, Item, Audio and Review keep what
	/// is stored. Only iNowlv, iOpeningState and iNowExp are refreshed in memory, so other fields
	/// hold their old values until reloaded.
	/// </summary>
	public void setPPResetGameData()
	{
		PlayerPrefs.SetInt( "NowLv", 1 );
		PlayerPrefs.SetInt( "Opening", 0 );
		PlayerPrefs.SetInt( "Exp", 0 );
		PlayerPrefs.SetFloat("ItemRestTime", 0f );
		PlayerPrefs.SetInt( "Food1", 0 );
		PlayerPrefs.SetInt( "Food2", 0 );
		PlayerPrefs.SetInt( "Food3", 0 );
		PlayerPrefs.SetString( "EndingState", string.Empty );
		PlayerPrefs.SetInt( "TwitterLv", 0 );
		PlayerPrefs.SetInt( "LineLv", 0 );
		PlayerPrefs.Save();
		iNowlv = 1;
		iOpeningState = 0;
		iNowExp = 0;
	}	

	public void getPPReview()
	{
		iReview = PlayerPrefs.GetInt( "Review", 0 );
	}
	public void setPPReview()
	{
		PlayerPrefs.SetInt( "Review", 1 );
		iReview = 1;
		PlayerPrefs.Save();
	}
}

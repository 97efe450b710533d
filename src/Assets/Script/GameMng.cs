/*
 * Runs the main screen of a level-based feeding game built on Unity and NGUI. At startup it
 * restores saved progress through gcPP, then it spawns food on a timer, turns eaten food into
 * coins and experience, and plays the opening, level-up, ending and reset sequences. Start picks
 * one of three entry paths: ending replay, first-run opening, or the normal game. Update drives
 * the food spawn timer and the item-boost timer. Most UI is instantiated from resource prefabs
 * under five panels and removed with Destroy followed by Resources.UnloadUnusedAssets. Multi-step
 * sequences are coroutines started by name; they raise goAllNoneActive to block input and lower it
 * when done, while bEnding, bEndingEnd, bLvUp and bEndNowFlg gate which steps may run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MyNgui;
using MyLibrary;

/// <summary>
/// Extends GamePropertyMng, whose fields (panels, resource paths, timers, food tables, header and
/// popup structs) this class reads and writes. Start finds the AppMng and PPMng components on the
/// same GameObject.
/// </summary>
public class GameMng : GamePropertyMng {

	//エンディング中の食べ物のタップ切替用
	private bool bEndNowFlg = false;

	//audio
	private AudioSource asUIRoot;

	static Dictionary<string,int> appearTable1;
	static Dictionary<string,int> appearTable2;
	static Dictionary<string,int> appearTable3;
	static Dictionary<string,int> appearTable4;
	static Dictionary<string,int> appearTable5;



	/// <summary>
	/// Loads the saved audio, level, opening, money, item, ending and review state, then chooses a
	/// path. A saved ending state resumes the ending screen. Otherwise the opening runs on a first
	/// visit or the game screen is built; after that, stored food is recreated and food owed for
	/// the time spent away is spawned.
	/// </summary>
	private void Start(){

		// Turns on the banner ad view before anything else is built.
		AdsManager.instance.ctrlBannerView(1,true);

		goUIRoot = GameObject.Find("UI Root");
		gcApp = GetComponent<AppMng>();
		gcPP = GetComponent<PPMng>();

		//音
		gcPP.getPPAudioSetting();
		// Audio setting 1 means sound on. Any other stored value mutes the whole game through the
		// global AudioListener.
		if(gcPP.iAudioSetting == 1){
			AudioListener.volume = 1f;
		}else{
			AudioListener.volume = 0f;
		}


		gcNGUIScalable = goUIRoot.GetComponent<NGUIUtilScalableUIRoot>();



		//現在地のPPからレベルを取得
		gcPP.getPPNowLv();
		// Each load fills a gcPP field read below (iOpeningState, iHaveMoney, iHaveItem,
		// strEndingState, iReview). They must run before the branch on strEndingState and before
		// any header is built.
		gcPP.getPPOpeningState();
		gcPP.getPPHaveMoney();
		gcPP.getPPHaveItem();
		gcPP.getPPEndingState();
		gcPP.getPPReview();



		// The walls bound the vertical range used when placing food: y is drawn between WallDown
		// and WallTop.
		goWallTop = GameObject.Find("WallTop");
		goWallDown = GameObject.Find("WallDown");
		goWallRight = GameObject.Find("WallRight");
		goWallLeft = GameObject.Find("WallLeft");


		//audio
		asUIRoot = goUIRoot.GetComponent<AudioSource>();

		// Needs gcPP.iNowlv already loaded and asUIRoot already assigned.
		VolumeIncreases();






		// Any of the four ending states resumes the ending screen instead of the game.
		if(gcPP.strEndingState == "Start1" || gcPP.strEndingState == "Start2" || gcPP.strEndingState == "End1" || gcPP.strEndingState == "End2"){//エンディングだった
			// A stored level of 12 or more is pulled back to 11 and written straight to the NowLv
			// key, so the replay works with level 11 data.
			if(12 <= gcPP.iNowlv){//エラーでた場合。
				gcPP.iNowlv = 11;
				PlayerPrefs.SetInt("NowLv",11);
			}
			// Mutes the UI Root ambience that VolumeIncreases just started, and sets bEndNowFlg so
			// Update stops spawning food.
			asUIRoot.volume = 0f;
			bEndNowFlg = true;
			setFoodSpec();
			fFoodInterval = fFoodAppearTime;

			setCharaPosData();
			setEndingReplay();
		}else{//タイトルが終了したので表示。

			// iOpeningState 1 means the opening has already been passed; any other value forces
			// the opening.
			if(gcPP.iOpeningState == 1){
				setGameDisplay();
			}else{//始めてここに来た場合は、オープニングを強制的に開始する。
				setOpeningDisplay();
			}


			//食べ物を表示
			int iAppearNum = 0;
			// Recreates the food saved per type (1 to 3) at random spots and gives each a new id
			// from iListFoodNum. The counts come from gcPP and this loop does not call
			// setPPAddFoodAppearNum, so nothing is recorded again.
			for(int iLoop=1;iLoop<=3;iLoop++){
				iAppearNum = gcPP.getPPFoodAppearNum(iLoop);
				if(0 < iAppearNum){
					for(int iLoop2=0;iLoop2<iAppearNum;iLoop2++){
						// iListFoodNum is the running food id. It wraps to 1 instead of
						// overflowing past int.MaxValue.
						if(iListFoodNum < int.MaxValue){
							iListFoodNum ++;
						}else{
							iListFoodNum = 1;
						}
						MyMethod.addListLastFood(ref listFoodAppear,iListFoodNum,iLoop
							,strGameResPath+"Food/Food"+iLoop.ToString());

						// Random.Range with int arguments excludes the upper bound, so x is an
						// integer from -248 to 247; y is a float between the two walls.
						float fXPos = Random.Range(-248,248);
						float fYPos = Random.Range(goWallDown.transform.localPosition.y,goWallTop.transform.localPosition.y);
						MyMethod.setParrent(ref listFoodAppear,ref goPanel2, Vector3.one
							, new Vector3(fXPos,fYPos,0), "Under");
					}
				}
			}






			//リストの最後の食べ物の出現時間から、この動作の間に何個出現するのかを調べて出現させていく
			iAppearNum = 0;
			// Catch-up is skipped when no time is stored, or when the level is iMaxLv-1 or higher.
			string strTmp = gcPP.getPPLastFoodAppearTime();
			if(strTmp != null && strTmp != string.Empty && gcPP.iNowlv < iMaxLv-1 ){
				// The stored value is DateTime.Ticks as text. Dividing the tick difference by
				// 10,000,000 gives whole seconds.
				long lBefore = System.Convert.ToInt64(strTmp);
				long lNow = System.DateTime.Now.Ticks;
				long lAppearDiff = (lNow-lBefore)/10000000;//前回からの現在の日付。1秒=10000000

				// Seconds are divided by the normal, non-item interval. Example: 3600 s away with
				// fFoodAppearTime 30 gives 120 foods.
				iAppearNum = (int)(lAppearDiff/fFoodAppearTime);


				// Caps the total at iFoodMaxNum. With a cap of 20 and 5 foods present, 120 becomes
				// 120 - (5 + 120 - 20) = 15. A negative count, as from a clock set back, becomes
				// 0.
				if(iFoodMaxNum < iAppearNum+listFoodAppear.Count){
					iAppearNum -= (listFoodAppear.Count+iAppearNum - iFoodMaxNum);
				}else if(iAppearNum < 0){
					iAppearNum = 0;
				}

				// setAppearFood records each spawn and refreshes the last appear time, so the next
				// launch measures from now.
				for(int iLoop=0;iLoop<iAppearNum;iLoop++){
					setAppearFood();
				}
			}
		}//end　通常スタート

	}




	/// <summary>
	/// Every frame, runs the item-boost timer, then runs the food spawn timer unless bEndNowFlg
	/// holds it.
	/// </summary>
	private void Update(){
		//アイテム使用中
		if(bItemUseFlg){
			
			// fItemUseTimer counts elapsed time and is saved each frame. setItemUseOnMidway loads
			// it back on the next launch, so a boost continues from where it stopped. While the
			// boost lasts, the item interval fFoodAppearTimeItem applies.
			fItemUseTimer += Time.deltaTime;
			if(fItemUseTimer <= fItemUseTime){
				gcPP.setPPItemRestTime(fItemUseTimer);
				fFoodInterval = fFoodAppearTimeItem;
			}else{
				// Once elapsed time passes fItemUseTime, the boost ends and the normal interval
				// returns.
				setItemUseEnd();
			}
			
		}else{
			fFoodInterval = fFoodAppearTime;
		}






		//エンディング用
		if(bEndNowFlg){
			return;
		}

		//エンディング以外
		if(gcPP.iOpeningState == 1 && listFoodAppear.Count<iFoodMaxNum){
			fFoodAppearTimer += Time.deltaTime;

			// The timer restarts at zero rather than subtracting the interval, so leftover time
			// from a long frame is dropped.
			if(fFoodInterval <= fFoodAppearTimer){
				fFoodAppearTimer = 0f;
				setAppearFood();
			}
		}else{
			fFoodAppearTimer = 0f;
		}

	}






	//リセット用関数
	private void dateReset () {
		gcApp.DebugSet();
		Debug.Log("All Clear!!!!!!!!");
	}


	/// <summary>
	/// Rebuilds the ending screen from a saved state and skips the yes/no choice. It recreates
	/// EndStart and its first text, removes the Yes and No buttons and the text, and opens epilogue
	/// page 1 with Next shown. It sets bEnding, so setAppearFood refuses to spawn.
	/// </summary>
	public void setEndingReplay(){
		bEnding = true;
		S_Ending.goObj = MyMethod.setInstantiate(strGameResPath+"Ending/EndStart");
		MyMethod.setParrent(ref S_Ending.goObj,ref goPanel5, Vector3.one, Vector3.zero, "Under");
		S_Ending.goObjYes = S_Ending.goObj.transform.FindChild("Yes").gameObject;
		S_Ending.goObjNo = S_Ending.goObj.transform.FindChild("No").gameObject;
		S_Ending.goObjNext = S_Ending.goObj.transform.FindChild("Next").gameObject;
		S_Ending.goObjReset = S_Ending.goObj.transform.FindChild("Reset").gameObject;
		
		
		S_Ending.goEndStartText = MyMethod.setInstantiate(strGameResPath+"Ending/EndStartText1");
		MyMethod.setParrent(ref S_Ending.goEndStartText,ref goPanel5, Vector3.one, Vector3.zero, "Under");

		// Blocks input while the screen is rebuilt; input is released at the end of this method.
		goAllNoneActive.SetActive(true);
		//念のためにここで一度StarTを入れておく
		
		if(gcPP.strEndingState == "Start1" || gcPP.strEndingState == "End1"){
			iEndingType = 1;
			gcPP.setPPEndingState("Start1");
		}else if(gcPP.strEndingState == "Start2" || gcPP.strEndingState == "End2"){
			iEndingType = 2;
			gcPP.setPPEndingState("Start2");
		}
		
		
		// BGM3 for type 1, BGM2 for anything else.
		if(iEndingType == 1){
			setBgm("BGM3");
			
		}else{
			setBgm("BGM2");
		}
		
		S_Ending.goObjNo.GetComponent<TweenScale>().enabled = false;
		S_Ending.goObjYes.GetComponent<TweenScale>().enabled = false;

		if(S_Ending.goObjNo){
			Destroy(S_Ending.goObjNo);
			S_Ending.goObjNo = null;
		}

		if(S_Ending.goObjYes){
			Destroy(S_Ending.goObjYes);
			S_Ending.goObjYes = null;
		}

		if(S_Ending.goEndStartText){
			Destroy(S_Ending.goEndStartText);
			S_Ending.goEndStartText = null;
		}

		// Frees prefab assets no longer referenced by the destroyed objects.
		Resources.UnloadUnusedAssets();



		S_Ending.goObjNext.SetActive (true);
		setEpilogue (1);
		goAllNoneActive.SetActive(false);
		
	}






	//audioファイルの名前と一致である必要がある
	public void setBgm (string strBgmName = "") {
		if(asBgm){
			Destroy(asBgm);
			asBgm = null;
			Resources.UnloadUnusedAssets();
			if(strBgmName == string.Empty){//リセット用途
				return;
			}
		}
	
		// goTmp is a shared scratch reference, cleared after each use.
		goTmp = GameObject.Find ("BGM");
		asBgm = goTmp.AddComponent<AudioSource>();
		goTmp = null;
		asBgm.clip = Resources.Load ("Sounds/" + strBgmName) as AudioClip;
		asBgm.loop = true;
		asBgm.volume = 1f;
		asBgm.Play ();
		
	}
	/// <summary>
	/// Sets the UI Root ambience volume by level. Level 2 gives 0.2, rising 0.1 per level to 0.8 at
	/// level 8, then 0.83, 0.88 and 0.93 for levels 9 to 11, and 1 at level 12; level 1 and any
	/// other value give 0. The source is disabled while the volume changes, and Play restarts it
	/// from the beginning.
	/// </summary>
	public void VolumeIncreases (){
		Debug.Log("gcPP.iNowlv: " + gcPP.iNowlv);
		asUIRoot.volume = 0f;
		asUIRoot.enabled = false;
		switch (gcPP.iNowlv) {
			case 2:
				asUIRoot.volume=0.2f;
				break;			
			case 3:
				asUIRoot.volume=0.3f;
				break;			
			case 4:
				asUIRoot.volume=0.4f;
				break;			
			case 5:
				asUIRoot.volume=0.5f;
				break;			
			case 6:
				asUIRoot.volume=0.6f;
				break;			
			case 7:
				asUIRoot.volume=0.7f;
				break;
			case 8:
				asUIRoot.volume=0.8f;
				break;
			case 9:
				asUIRoot.volume=0.83f;
				break;
			case 10:
				asUIRoot.volume=0.88f;
				break;
			case 11:
				asUIRoot.volume=0.93f;//メインステージのボリューム↑
				break;
			case 12:
				asUIRoot.volume=1f;//エンディングのボリューム↑
				break;
			default:
				asUIRoot.volume=0f;
				break;
		}

		asUIRoot.enabled = true;
		asUIRoot.Play ();

	}


	/// <summary>
	/// Plays a sound effect on its own new AudioSource on the Sound object, so effects can overlap.
	/// Sources that have finished are destroyed first, so finished sources pile up only until the
	/// next call.
	/// </summary>
	public void setOneShot (string strSEName) {
		goTmp = GameObject.Find ("Sound");

		AudioSource[] aArr = goTmp.GetComponents<AudioSource>();
		for(int iLoop=0 ; iLoop < aArr.Length ; iLoop++){
			if(aArr[iLoop].isPlaying == false){
				Destroy(aArr[iLoop]);
				aArr[iLoop] = null;
			}
		}
		Resources.UnloadUnusedAssets();


		asOneShot = goTmp.AddComponent<AudioSource>();
		goTmp = null;
		asOneShot.clip = Resources.Load ("Sounds/" + strSEName) as AudioClip;
		
		asOneShot.PlayOneShot(asOneShot.clip);
		
	}



	//オープニング表示設定
	public void setOpeningDisplay(){
		// Builds the first-run opening on goPanel5. It hides the ad icon, shows panels 3 and 4,
		// plays the OP music, and adds the background, page OP1 and the tap button 438 units below
		// centre. bmOPTap and twsOPTap are kept so scOpNext can reuse the same button for every
		// page.
		AdsManager.instance.ctrlIconView(1,false);

		goPanel3.SetActive(true);
		goPanel4.SetActive(true);

		setBgm("OP");

		goOPEDBg = MyMethod.setInstantiate(strCommonResPath+"OPEDBg");
		MyMethod.setParrent(ref goOPEDBg,ref goPanel5, Vector3.one, Vector3.zero, "Under");

		setObjOpening("1");

		goOPTap = MyMethod.setInstantiate(strOpeningResPath+"OPTap");
		MyMethod.setParrent(ref goOPTap,ref goPanel5, Vector3.one, new Vector3(0,-438,0), "Under");

		bmOPTap = goOPTap.GetComponent<BtnMng>();
		twsOPTap = goOPTap.GetComponent<TweenScale>();
	}

	/// <summary>
	/// Instantiates opening page OP&lt;strNum&gt; into goOpening; scOpNext destroys the previous
	/// page before calling this.
	/// </summary>
	public void setObjOpening(string strNum){
		goOpening = MyMethod.setInstantiate(strOpeningResPath+"OP"+strNum);
		MyMethod.setParrent(ref goOpening,ref goPanel5, Vector3.one, Vector3.zero, "Under");
	}

	/// <summary>
	/// Tap handler of the opening button; strArrArg[0] is the page to show next. Plays the button's
	/// own clip and scale tween, starts a fade, and swaps the page 1.1 s later in scOpNext.
	/// </summary>
	public void setOpNext(string[] strArrArg){
		goOPTap.GetComponent<AudioSource>().PlayOneShot(goOPTap.GetComponent<AudioSource>().clip);
		twsOPTap.ResetToBeginning();
		twsOPTap.Play();
		startFadeInOut();
		StartCoroutine("scOpNext",strArrArg[0]);
	}

	/// <summary>
	/// When the requested page exceeds iOpeningNum, the opening is torn down and the game screen is
	/// built. Otherwise the page is shown and the button's argument is set to the page after it.
	/// Example with iOpeningNum 3: argument 2 shows OP2 and stores 3, argument 3 shows OP3 and
	/// stores 4, then argument 4 ends the opening.
	/// </summary>
	private IEnumerator scOpNext(string strNextNum){
		yield return new WaitForSeconds(1.1f);


		Destroy(goOpening);goOpening = null;
		if(iOpeningNum < int.Parse(strNextNum)){
			Destroy(goOPEDBg);Destroy(goOPTap);
			goOPEDBg = null;
			goOPTap = null;
			bmOPTap = null;
			twsOPTap = null;
			Resources.UnloadUnusedAssets();
			setGameDisplay();
		}else{
			Resources.UnloadUnusedAssets();
			setObjOpening(strNextNum);
			// Writes straight into the BtnMng argument array, so the next tap asks for the
			// following page.
			bmOPTap.strArrArg[0] = (int.Parse(strNextNum)+1).ToString();
			// Undoes the scale left by the tap tween, so the button is full size for the next
			// page.
			MyMethod.setLocalScale(ref goOPTap,Vector3.one);
			twsOPTap.enabled = false;
			twsOPTap.ResetToBeginning();
		}

	}




	//Title終了後。
	public void setGameDisplay(){
		// Builds the game screen after the opening: shows the ad icon, starts BGM1, then creates
		// the background, character and header for the saved level and fills the exp gauge.
		// getNextLvExp must run before setExpGuage, which divides by iNeedExpNextLv.
		AdsManager.instance.ctrlIconView(1,true);

		setBgm("BGM1");

		//Titleだったか
		gcPP.setPPOpeningState();

		//人物の配置情報を要望(念のため追加)
		setCharaPosData();

		createBg();
		createChara();
		createTrump();
		setHeader();
		getNextLvExp();
		gcPP.getPPExp();
		setExpGuage();

		setFoodSpec();

		fFoodInterval = fFoodAppearTime;



		// Resumes an item boost when a non-zero timer was saved.
		setItemUseOnMidway();



		//Level1 Expが0のときだけ最初に画面中央に出現させる
		//PPに食べ物を持ってるかどうかで判断させる(決め打ちのEatはLevel1<のみ
		if(gcPP.iNowlv == 1 && gcPP.iNowExp == 0 && gcPP.getPPFoodAppearNum(1) <= 0){
			// First-run tutorial, entered at level 1 with no exp and no stored type-1 food: ten
			// foods spawn, one item is granted if none is held, and the Help popup opens.
			for(int iLoop=0;iLoop<10;iLoop++){
				setAppearFood();
			}

			//チュートリアルでのヘルプ表示。
			if(gcPP.iHaveItem == 0){
				gcPP.setPPHaveItem(1);
			}

			string[] strArr = new string[1];
			strArr[0] = "Help";
			openPopUp(strArr);
		}

	}



	public void setItemUseOnMidway(){

		// Loads the saved boost timer. A positive value restarts the boost with argument "0",
		// which setItemUse treats as a resume that consumes no item and closes no popup.
		fItemUseTimer = gcPP.getPPItemRestTime();
		if(0<fItemUseTimer){
			string[] strArrArg = new string[1];
			strArrArg[0] = "0";
			setItemUse(strArrArg);
		}
	}


	public void setExpGuage(){
		// Below iMaxLv, shows exp/needed and fills the gauge by their ratio; for example, 30 of
		// 120 fills 0.25. At iMaxLv or above, the label shows needed/needed and the gauge is full.
		if(gcPP.iNowlv+1 <= iMaxLv){
			S_Header.S_Status.uilExpText.text = gcPP.iNowExp + "/" + iNeedExpNextLv.ToString ();
			float fDividePer = ((float)gcPP.iNowExp/(float)iNeedExpNextLv);
			S_Header.S_Status.uisExp.fillAmount = fDividePer;
		}else{
			S_Header.S_Status.uilExpText.text = iNeedExpNextLv.ToString()+"/"+iNeedExpNextLv.ToString();
			S_Header.S_Status.uisExp.fillAmount = 1f;
		}
	}

	public void setHeader(){
		// Instantiates the header on goPanel3, 395 units above centre, caches its button and
		// status children, and shows money and the level image.
		S_Header.goObj = MyMethod.setInstantiate(strGameResPath+"Header");
		MyMethod.setParrent(ref S_Header.goObj,ref goPanel3, Vector3.one, new Vector3(0,395,0), "Top");
		
		S_Header.S_Item.goObj = S_Header.goObj.transform.FindChild("Item").gameObject;
		S_Header.S_Gallery.goObj = S_Header.goObj.transform.FindChild("Gallery").gameObject;
		S_Header.S_Help.goObj = S_Header.goObj.transform.FindChild("Help").gameObject;
		S_Header.S_Setting.goObj = S_Header.goObj.transform.FindChild("Setting").gameObject;
		S_Header.S_Status.goObj = S_Header.goObj.transform.FindChild("Status").gameObject;
		
		getHeaderBtnProperty(ref S_Header.S_Item);
		getHeaderBtnProperty(ref S_Header.S_Gallery);
		getHeaderBtnProperty(ref S_Header.S_Help);
		getHeaderBtnProperty(ref S_Header.S_Setting);

		getHeaderStatusProperty(ref S_Header.S_Status);
		setStatusLvImg();

		// After the true ending (bEndingEnd), the Item button's collider is turned off, so no more
		// boosts can start from the header.
		if(bEndingEnd){
			S_Header.S_Item.goObj.GetComponent<BoxCollider>().enabled = false;
		}

	}

	public void getHeaderBtnProperty(ref  MyDataType.ObjHeaderBtn S_HBtn){
		// Caches the button's BtnMng and TweenScale; scOpenPopUp plays this tween when the popup
		// opens.
		S_HBtn.bmObj = S_HBtn.goObj.GetComponent<BtnMng>();
		S_HBtn.twsObj = S_HBtn.goObj.GetComponent<TweenScale>();
	}
	
	//UILable及びUISpriteをGetComponentしておく。
	public void getHeaderStatusProperty(ref  MyDataType.ObjHeaderStatus S_HStatus){
		// Caches the exp bar, exp text, level sprite and money text of the status block, then
		// shows the current money.
		S_HStatus.goExp = S_HStatus.goObj.transform.FindChild("Exp").gameObject;
		S_HStatus.goExpText = S_HStatus.goObj.transform.FindChild("ExpTxt").gameObject;
		S_HStatus.goLv = S_HStatus.goObj.transform.FindChild("Lv").gameObject;
		S_HStatus.goMoneyText = S_HStatus.goObj.transform.FindChild("MoneyTxt").gameObject;
		S_HStatus.uisExp = S_HStatus.goExp.GetComponent<UISprite>();
		S_HStatus.uilExpText = S_HStatus.goExpText.GetComponent<UILabel>();
		S_HStatus.uisLv = S_HStatus.goLv.GetComponent<UISprite>();
		S_HStatus.uilMoneyText = S_HStatus.goMoneyText.GetComponent<UILabel>();

		S_HStatus.uilMoneyText.text = gcPP.iHaveMoney.ToString();
	}

	public void setStatusLvImg(){
			// Level sprite names are zero-padded to two digits; for example, level 7 gives
			// levelnumber07.
			S_Header.S_Status.uisLv.spriteName = "levelnumber"+gcPP.iNowlv.ToString("00");
	}



	public void updateHaveMoney(int iMoney){
		// Saves the new money total through gcPP, then redraws the header label from
		// gcPP.iHaveMoney.
		gcPP.setPPHaveMoney(iMoney);
		updateMoneytext();
	}

	public void updateMoneytext(){
		S_Header.S_Status.uilMoneyText.text = gcPP.iHaveMoney.ToString();
	}

	public void getCoinSound(){
		// Plays the coin effect and refreshes the money label; the money value itself is not
		// changed here.
		setOneShot("coin");
		updateMoneytext();
	}



	public void createBg(){
		// Replaces the background with prefab Bg<level> on goPanel1. scWhiteFade calls it again
		// after a level-up to show the new level's background.
		if(goBg){
			Destroy(goBg);
			goBg = null;
			Resources.UnloadUnusedAssets();
		}

		goBg = MyMethod.setInstantiate(strGameResPath+"Bg/Bg"+gcPP.iNowlv.ToString());
		MyMethod.setParrent(ref goBg,ref goPanel1, Vector3.one, Vector3.zero, "Under");
	}

	public void createChara(){
		// Replaces the character with prefab Chara<level> on goPanel2. It resets the S_ObjChara
		// struct so no reference to the old child objects remains, and caches the new CharaCtrl in
		// gcChara.
		if(S_ObjChara.goObj){
			Destroy(S_ObjChara.goObj);
			S_ObjChara.goObj = null;
			S_ObjChara = new MyDataType.ObjCharaType();
			gcChara = null;

			Resources.UnloadUnusedAssets();
		}

		S_ObjChara.goObj = MyMethod.setInstantiate(strGameResPath+"Chara/Chara"+gcPP.iNowlv.ToString());
		MyMethod.setParrent(ref S_ObjChara.goObj,ref goPanel2,Vector3.one,Vector3.zero,"Under");

		gcChara = S_ObjChara.goObj.GetComponent<CharaCtrl>();
	}

	public void testDestroy(){
		// Destroys the character and resets its struct without creating a new one.
		Destroy(S_ObjChara.goObj);
		S_ObjChara.goObj = null;
		S_ObjChara = new MyDataType.ObjCharaType();
		Resources.UnloadUnusedAssets();
	}

	//canvasの下にいるChara
	public void setCharaProperty(ref MyDataType.ObjCharaType S_ObjChara){
		// Fills the struct passed by ref with the character's tweens, sprite, animation and
		// collider, and with its ImgChara, ImgEat and ImgSerif children. addExp and scLastLvUp
		// disable and reposition these parts to pose the character.
		S_ObjChara.CharaScript = S_ObjChara.goObj.GetComponent<CharaCtrl>();
		S_ObjChara.twpObj = S_ObjChara.goObj.GetComponent<TweenPosition>();

		S_ObjChara.goObjImgChara = S_ObjChara.goObj.transform.FindChild("ImgChara").gameObject;
		S_ObjChara.bcObjImgChara = S_ObjChara.goObjImgChara.GetComponent<BoxCollider>();
		S_ObjChara.twpObjImgChara = S_ObjChara.goObjImgChara.GetComponent<TweenPosition>();
		S_ObjChara.uisObjImgChara = S_ObjChara.goObjImgChara.GetComponent<UISprite>();
		S_ObjChara.uisaObjImgChara = S_ObjChara.goObjImgChara.GetComponent<UISpriteAnimation>();

		S_ObjChara.goObjImgEat = S_ObjChara.goObj.transform.FindChild("ImgEat").gameObject;

		S_ObjChara.goObjImgSerif = S_ObjChara.goObj.transform.FindChild("ImgSerif").gameObject;
		S_ObjChara.uisObjImgSerif = S_ObjChara.goObjImgSerif.GetComponent<UISprite>();
				
	}



	public void createTrump(){
	}







	//食べ物を出現させる処理
	private void setAppearFood(){
		// Spawns one food of a weighted random type unless bEnding is set. It records the spawn
		// per type in gcPP and stores the spawn time as ticks for Start's catch-up.
		if(bEnding){
			return;
		}



		//アイテム使用中かどうかで出現率を切り替える
		int iNRate;
		int iRRate;
		int iSrRate;
		// The item boost uses its own rate set.
		if(bItemUseFlg){
			iNRate = iFoodNRateItem;
			iRRate = iFoodRRateItem;
			iSrRate = iFoodSRRateItem;
		}else{
			iNRate = iFoodNRate;
			iRRate = iFoodRRate;
			iSrRate = iFoodSRRate;
		}


		// Weighted pick over 1..total; Random.Range excludes its upper bound, hence the +1. With N
		// 70, R 25 and SR 5: a roll of 1-5 gives type 3, 6-30 gives type 2, and 31-100 gives type
		// 1.
		int iTotalRate = iNRate + iRRate + iSrRate;
		int iRnd = Random.Range(1,iTotalRate+1);
		if(iListFoodNum < int.MaxValue){
			iListFoodNum ++;
		}else{
			iListFoodNum = 1;
		}

		if(iRnd <= iSrRate){
			MyMethod.addListLastFood(ref listFoodAppear,iListFoodNum,3
				,strGameResPath+"Food/Food3");
			//PPに食べ物を記録
			gcPP.setPPAddFoodAppearNum(3);
		}else if(iRnd <= iSrRate+iRRate){
			MyMethod.addListLastFood(ref listFoodAppear,iListFoodNum,2
				,strGameResPath+"Food/Food2");
			//PPに食べ物を記録
			gcPP.setPPAddFoodAppearNum(2);
		}else{
			MyMethod.addListLastFood(ref listFoodAppear,iListFoodNum,1
				,strGameResPath+"Food/Food1");
			//PPに食べ物を記録
			gcPP.setPPAddFoodAppearNum(1);
		}

		float fXPos = Random.Range(-248,248);
		float fYPos = Random.Range(goWallDown.transform.localPosition.y,goWallTop.transform.localPosition.y);
		MyMethod.setParrent(ref listFoodAppear,ref goPanel2, Vector3.one
			, new Vector3(fXPos,fYPos,0), "Under");
		
		// Saved after every spawn, so the catch-up in Start measures from the latest food.
		long lInstitateTime = System.DateTime.Now.Ticks;
		gcPP.setPPLastFoodAppearTime(lInstitateTime.ToString());
	}

	public void setFoodEat(string[] strArrArg){
		// Tap handler for a food. strArrArg[0] is the food id from iListFoodNum, which
		// getFoodTargetNum turns into a list index. The food receives setTapStart, and the
		// character receives setFoodEatMove with the same arguments.
		listFoodAppear[MyMethod.getFoodTargetNum(ref listFoodAppear,int.Parse(strArrArg[0]))].goObj.SendMessage("setTapStart");
		S_ObjChara.goObj.SendMessage("setFoodEatMove",strArrArg);
	}



	//硬貨を生成
	public void createMoney(int iFoodType,Vector3 v3Pos){
		// Food types 1, 2 and 3 yield 1, 3 and 5 coins, spaced 0.1 s apart. The position goes into
		// the shared v3MoneyPos, which genCoin reads at spawn time, so later coins of an
		// unfinished earlier call appear at the newest position.
		v3MoneyPos = v3Pos;

		string[] strArrArg = new string[2];
		switch(iFoodType){
			case 1:
				strArrArg[0] = "1";
				strArrArg[1] = "0.1";
				break;
			case 2:
				strArrArg[0] = "3";
				strArrArg[1] = "0.1";
				break;
			case 3:
				strArrArg[0] = "5";
				strArrArg[1] = "0.1";
				break;
		}

		StartCoroutine("scCreateMoney",strArrArg);
	}
	private IEnumerator scCreateMoney(string[] strArrArg){
		// The zero wait delays the first coin by one frame. The interval is parsed with the
		// invariant culture, so "0.1" reads the same in any locale. Example: 3 coins gives one at
		// once and two more, each 0.1 s apart.
		yield return new WaitForSeconds(0f);

		int iMoneyNum = int.Parse(strArrArg[0]);
		float fInterval = float.Parse(strArrArg[1], System.Globalization.CultureInfo.InvariantCulture);

		genCoin();
		if(1 < iMoneyNum){
			for(int i = 0;i<iMoneyNum-1;i++){
				yield return new WaitForSeconds(fInterval);
				genCoin();
			}
		}

	}

	public void genCoin(){
		// Creates a Money prefab at half scale on goPanel2 at v3MoneyPos; the coin object is not
		// kept.
		goTmp = MyMethod.setInstantiate(strGameResPath+"Money");
		MyMethod.setParrent(ref goTmp,ref goPanel2, new Vector3(0.5f,0.5f,0.5f), v3MoneyPos, "Under");
		goTmp = null;
	}



	//各フードタイプから取得するExpを加算する。
	//昇格したかどうかを見る。
	public void addExp(int iFoodType){


		// Experience per food type is column 1 of fArrFoodSpec. After the exp is saved, a level-up
		// starts once gcPP.iNowExp reaches iNeedExpNextLv.
		int iAddExp = (int)fArrFoodSpec[iFoodType,1];

		//表示
		gcPP.setPPAddExp(iAddExp);
		setExpGuage();


		if(iNeedExpNextLv <= gcPP.iNowExp){
			// Level-up begins: input is blocked, bLvUp is set, all four popups are closed and the
			// ad icon is hidden. Each food being eaten gets setTapReset, and listFoodEat is
			// emptied.
			goAllNoneActive.SetActive(true);
			bLvUp = true;

			closePopUp(new string[]{"Item"});
			closePopUp(new string[]{"Help"});
			closePopUp(new string[]{"Gallery"});
			closePopUp(new string[]{"Setting"});

			//広告コントロール
			AdsManager.instance.ctrlIconView(1,false);

			//レベルアップ用途
			for(int iLoop=0;iLoop<listFoodEat.Count;iLoop++){
				//Eat中の食べ物をタップ連打しないようにする
				listFoodAppear[MyMethod.getFoodTargetNum(ref listFoodAppear,int.Parse(listFoodEat[iLoop]))].goObj.SendMessage("setTapReset");
			}
			//Eat中の食べ物全体を一旦初期化する。
			listFoodEat = new List<string>();


			// At level iMaxLv-1 before the true ending, the level does not rise here. Instead
			// bEnding is set and the character is posed and slid over 1 s to this level's level-up
			// spot; with bEnding set, setLvUpEffect then opens the ending instead of the flash.
			if(!bEndingEnd && gcPP.iNowlv == iMaxLv-1){//10 → 11
				bEnding = true;

				goLvUpBeforeBg = MyMethod.setInstantiate(strGameResPath+"LvUpBeforeBg");
				MyMethod.setParrent(ref goLvUpBeforeBg,ref goPanel2, Vector3.one, Vector3.zero, "Under");

				S_ObjChara.twpObj.enabled = false;
				S_ObjChara.twpObjImgChara.enabled = false;
				S_ObjChara.uisaObjImgChara.enabled = false;
				S_ObjChara.bcObjImgChara.enabled = false;
				S_ObjChara.goObjImgEat.SetActive(false);
				S_ObjChara.goObjImgSerif.SetActive(false);

				// Freezes the character on its still frame (level 10 shows chara10_0) at depth
				// 20002 while panels 3 and 4 are hidden.
				S_ObjChara.uisObjImgChara.spriteName = "chara"+gcPP.iNowlv.ToString("00")+"_0";
				S_ObjChara.uisObjImgChara.depth = 20002;

				goPanel3.SetActive(false);
				goPanel4.SetActive(false);

				S_ObjChara.twpObj.from = S_ObjChara.goObj.transform.localPosition;

				// A positive fScalableDiffPos (the NotExtend layout) shifts the target down by
				// that offset; otherwise the stored position is used as is. arrS_CPDT is indexed
				// by level minus one.
				if(0<MyNgui.Scalable.fScalableDiffPos){//NotExtend系
					S_ObjChara.twpObj.to = new Vector3(arrS_CPDT[gcPP.iNowlv-1].v3LvUpPos.x,
					                                   arrS_CPDT[gcPP.iNowlv-1].v3LvUpPos.y-MyNgui.Scalable.fScalableDiffPos,
					                                   arrS_CPDT[gcPP.iNowlv-1].v3LvUpPos.z);
				}else{//Extend系
					S_ObjChara.twpObj.to = arrS_CPDT[gcPP.iNowlv-1].v3LvUpPos;
				}

				MyMethod.setLocalRotate(ref S_ObjChara.goObjImgChara,Vector3.zero);

				S_ObjChara.twpObj.duration = 1f;

				S_ObjChara.twpObj.ResetToBeginning();
				S_ObjChara.twpObj.Play();
				

			}else{

				// Normal level-up: the level rises and surplus exp carries over (needing 100 with
				// 130 held leaves 30). getNextLvExp loads the new requirement before the gauge is
				// redrawn.
				gcPP.setPPNowLv((gcPP.iNowlv+1));
				setStatusLvImg();
				
				int iExp = gcPP.iNowExp-iNeedExpNextLv;
				gcPP.setPPExp(iExp);
				
				getNextLvExp();//上で必要経験値が変わったので必要なのはここだけ
				setExpGuage();
				
				// The dark pre-level-up background is added except during the final level-up,
				// where scLastLvUp has already created one.
				if(!bEndingEnd){
					goLvUpBeforeBg = MyMethod.setInstantiate(strGameResPath+"LvUpBeforeBg");
					MyMethod.setParrent(ref goLvUpBeforeBg,ref goPanel2, Vector3.one, Vector3.zero, "Under");
				}
				
				
				//common
				goLvUpBeforeWhite = MyMethod.setInstantiate(strGameResPath+"LvUpBeforeWhiteFade");
				MyMethod.setParrent(ref goLvUpBeforeWhite,ref goPanel2, Vector3.one, Vector3.zero, "None");
				
				// The evolved character for the new level sits at the new level's spot;
				// setlvUpCharaFlash toggles between it and the old character.
				goLvUpEvoChara = MyMethod.setInstantiate(strGameResPath+"Chara/LvUp/LvUpEvoChara"+gcPP.iNowlv.ToString());
				MyMethod.setParrent(ref goLvUpEvoChara,ref goPanel2, Vector3.one, arrS_CPDT[gcPP.iNowlv-1].v3LvUpPos, "Under");
				
				
				
				
				// Outside the true ending, the old character (named with level iNowlv-1 and placed
				// by index iNowlv-2) slides to its spot, and this branch does not start the flash
				// itself. In the true ending, setLvUpEffect runs at once because scLastLvUp has
				// already posed the character.
				if(!bEndingEnd){
					S_ObjChara.twpObj.enabled = false;
					S_ObjChara.twpObjImgChara.enabled = false;
					S_ObjChara.uisaObjImgChara.enabled = false;
					S_ObjChara.bcObjImgChara.enabled = false;
					S_ObjChara.goObjImgEat.SetActive(false);
					S_ObjChara.goObjImgSerif.SetActive(false);

					S_ObjChara.uisObjImgChara.spriteName = "chara"+(gcPP.iNowlv-1).ToString("00")+"_0";
					S_ObjChara.uisObjImgChara.depth = 20002;

					goPanel3.SetActive(false);
					goPanel4.SetActive(false);

					S_ObjChara.twpObj.from = S_ObjChara.goObj.transform.localPosition;

					if(0<MyNgui.Scalable.fScalableDiffPos){//NotExtend系
						S_ObjChara.twpObj.to = new Vector3(arrS_CPDT[gcPP.iNowlv-2].v3LvUpPos.x,
						                                   arrS_CPDT[gcPP.iNowlv-2].v3LvUpPos.y-MyNgui.Scalable.fScalableDiffPos,
						                                   arrS_CPDT[gcPP.iNowlv-2].v3LvUpPos.z);
					}else{//Extend系
						S_ObjChara.twpObj.to = arrS_CPDT[gcPP.iNowlv-2].v3LvUpPos;


					}

					MyMethod.setLocalRotate(ref S_ObjChara.goObjImgChara,Vector3.zero);

					S_ObjChara.twpObj.duration = 1f;

					S_ObjChara.twpObj.ResetToBeginning();
					S_ObjChara.twpObj.Play();

				}else{//エンディング中の場合
					
					setLvUpEffect();
				}//end 通常時レベルUP演出
			}//end 11以外

		}//end 規定値以上の経験値を持った。

	}//end Lvup判定


	/// <summary>
	/// With bEnding set (the iMaxLv-1 branch of addExp), opens the ending; otherwise runs the
	/// level-up flash and white fade.
	/// </summary>
	public void setLvUpEffect(){


		//エンディング中は予め作成してあるものを全て表示する。
		if(bEnding){
			setEndingStart();
		}else{
			StartCoroutine("scLvUpEffect");
		}
	}
	
	/// <summary>
	/// Alternates the old and evolved character: three swaps 0.4 s apart, then 0.1 s swaps.
	/// scWhiteFade starts partway through, and the sequence ends on the old character 0.4 s after
	/// that.
	/// </summary>
	private IEnumerator scLvUpEffect(){
		yield return new WaitForSeconds(0f);
		
		float fFlashSlowTime = 0.4f;
		float fFlashFastTime = 0.1f;
		float fFlashVeryFastTime = 0.1f;
		
		setlvUpCharaFlash(2);
		
		yield return new WaitForSeconds(fFlashSlowTime);
		
		
		
		setlvUpCharaFlash(1);
		
		yield return new WaitForSeconds(fFlashSlowTime);
		
		
		setlvUpCharaFlash(2);
		
		yield return new WaitForSeconds(fFlashSlowTime);
		
		
		setlvUpCharaFlash(1);
		
		yield return new WaitForSeconds(fFlashFastTime);
		
		setlvUpCharaFlash(2);
		
		yield return new WaitForSeconds(fFlashFastTime);
		
		
		
		setlvUpCharaFlash(1);
		
		yield return new WaitForSeconds(fFlashFastTime);
		
		
		setlvUpCharaFlash(2);
		
		yield return new WaitForSeconds(fFlashFastTime);
		
		
		
		setlvUpCharaFlash(1);
		
		yield return new WaitForSeconds(fFlashFastTime);
		
		
		
		setlvUpCharaFlash(2);
		
		yield return new WaitForSeconds(fFlashFastTime);
		
		setlvUpCharaFlash(1);


		StartCoroutine("scWhiteFade");
		
		yield return new WaitForSeconds(fFlashFastTime);
		
		setlvUpCharaFlash(2);
		
		yield return new WaitForSeconds(fFlashFastTime);
		
		
		
		setlvUpCharaFlash(1);
		
		yield return new WaitForSeconds(fFlashFastTime);
		
		
		
		setlvUpCharaFlash(2);
		
		yield return new WaitForSeconds(fFlashFastTime);
		
		
		
		setlvUpCharaFlash(1);
	}



	/// <summary>
	/// Type 1 shows the old character and hides the evolved one; any other value does the reverse.
	/// </summary>
	public void setlvUpCharaFlash(int iType){
		if(iType == 1){
			S_ObjChara.goObjImgChara.SetActive(true);
			goLvUpEvoChara.SetActive(false);
		}else{
			S_ObjChara.goObjImgChara.SetActive(false);
			goLvUpEvoChara.SetActive(true);
		}
	}

	


	/// <summary>
	/// 0.5 s after it starts, the white overlay fades in. 1.1 s later the old character and dark
	/// background are replaced by the new level's character, and a second white overlay on goPanel4
	/// fades from opaque to clear. Then the background and header return, and the LvUpResult popup
	/// with the evolved character and levelup_NN banner appears. Input is released 1 s after the
	/// sound.
	/// </summary>
	private IEnumerator scWhiteFade(){
		yield return new WaitForSeconds(0.5f);
		goLvUpBeforeWhite.GetComponent<TweenAlpha>().enabled = true;

		yield return new WaitForSeconds(1.1f);


		// Stops the flash routine if it is still running, before the objects it toggles are
		// destroyed.
		StopCoroutine("scLvUpEffect");
		
		Destroy(goLvUpBeforeBg);goLvUpBeforeBg = null;
		Destroy(goLvUpEvoChara);goLvUpEvoChara = null;
		
		createChara();


		//すこしだけ白くして・・・・
		goLvUpBeforeWhite2 = MyMethod.setInstantiate(strGameResPath+"LvUpBeforeWhiteFade");
		MyMethod.setParrent(ref goLvUpBeforeWhite2,ref goPanel4, Vector3.one, Vector3.zero, "None");

		goLvUpBeforeWhite2.GetComponent<TweenAlpha>().from = 1f;
		goLvUpBeforeWhite2.GetComponent<TweenAlpha>().to = 0f;
		goLvUpBeforeWhite2.GetComponent<TweenAlpha>().ResetToBeginning();
		// Opaque white, so the fade starts fully covering the screen.
		goLvUpBeforeWhite2.GetComponent<UISprite>().color = new Color32(255,255,255,255);
		
		goPanel4.SetActive(true);

		yield return new WaitForSeconds(0.2f);
		createBg();
		goPanel3.SetActive(true);
		
		
		Destroy(goLvUpBeforeWhite);goLvUpBeforeWhite = null;
		Resources.UnloadUnusedAssets();
		
		
		goLvUpEvoChara = MyMethod.setInstantiate(strGameResPath+"Chara/LvUp/LvUpEvoChara"+gcPP.iNowlv.ToString());
		// At iMaxLv, the evolved character uses a fixed position at 0.9 scale instead of the
		// position table.
		if(gcPP.iNowlv == iMaxLv){
			MyMethod.setParrent(ref goLvUpEvoChara,ref goPanel4, new Vector3(0.9f,0.9f,0.9f), new Vector3(7.1f,8.56f,0), "Under");
		}else{
			MyMethod.setParrent(ref goLvUpEvoChara,ref goPanel4, Vector3.one, arrS_CPDT[gcPP.iNowlv-1].v3LvUpPos, "Under");
		}
		goLvUpEvoChara.GetComponent<UISprite>().depth = 5;
		goLvUpEvoChara.SetActive(true);



		//Result生成	
		goLvUpResult = MyMethod.setInstantiate(strGameResPath+"LvUpResult");
		MyMethod.setParrent(ref goLvUpResult,ref goPanel4, Vector3.one, Vector3.zero, "Under");
		goLvUpResultGrow = goLvUpResult.transform.FindChild("GrowMongon").gameObject;
		// Banner names are zero-padded; for example, levelup_05 for level 5.
		goLvUpResultGrow.GetComponent<UISprite>().spriteName = "levelup_"+gcPP.iNowlv.ToString("00");
		
		
		goLvUpBeforeWhite2.GetComponent<TweenAlpha>().Play();



		//音
		setOneShot("LevelUp");

		yield return new WaitForSeconds(1f);
		goAllNoneActive.SetActive(false);
	}

	//LvUpResultから入る
	public void closeLvUpResult(){
		//音量調整
		VolumeIncreases();
		// After the ambience is set for the new level, destroys the result objects and clears
		// bLvUp so play resumes.
		Destroy(goLvUpEvoChara);goLvUpEvoChara = null;
		Destroy(goLvUpBeforeWhite2);goLvUpBeforeWhite2 = null;
		Destroy(goLvUpResultGrow);
		Destroy(goLvUpResult);goLvUpResultGrow = null;goLvUpResult = null;
		Resources.UnloadUnusedAssets();
		

		
		bLvUp = false;




		//綺麗な終了の為の記述位置
		if(bEndingEnd){
			// After the final level-up, the character idles and takes a depth from its height: y
			// -200 with fYPosDepth 100 gives 300, so lower characters draw in front. End2 is then
			// saved and the reset button is added to goPanel3.
			gcChara.setCharaIdle();

			S_ObjChara.uisObjImgChara.depth = Mathf.RoundToInt((S_ObjChara.goObj.transform.localPosition.y - arrS_CPDT[gcPP.iNowlv-1].fYPosDepth)*-1); 
			
			gcPP.setPPEndingState("End2");//Start2から変更
			goTrueEndReset = MyMethod.setInstantiate(strGameResPath+"Reset");
			MyMethod.setParrent(ref goTrueEndReset,ref goPanel3, Vector3.one, new Vector3(0,-351.9f,0), "Under");
		}


		//もしFoodをすでにタップしている場合はそれを終わらせるまで止める。
		if(0 < listFoodEat.Count && listFoodEat[0] != string.Empty && listFoodEat[0] != null){
			S_ObjChara.CharaScript.execFoodEatMove(new string[]{listFoodEat[0]});
		}else{
			S_ObjChara.CharaScript.bEat = false;
			S_ObjChara.CharaScript.setCharaAutoMove();
		}

		//広告処理
		AdsManager.instance.ctrlIconView(1,true);

	}




	//広告wall表示
	public void wallOpen(){
		//広告処理
		AdsManager.instance.ctrlWallAdView("AppliPromotion");
	}

	//Item&Shop表示
	public void openPopUp(string[] strArrArg){
		// strArrArg[0] names the popup (Item, Gallery, Help or Setting); closePopUp uses the same
		// names.
		StartCoroutine("scOpenPopUp",strArrArg[0]);
	}
	/// <summary>
	/// Plays the header button's scale tween with input blocked for 0.5 s, hides the ad icon and
	/// builds the popup. Then it unblocks input and restores the button to full scale with its
	/// tween disabled. Opening the Gallery also triggers an interstitial ad.
	/// </summary>
	private IEnumerator scOpenPopUp(string strPopUp){
		yield return new WaitForSeconds(0f);//演出のみ(ボタン押したときに縮小しておいて、大きくする。)
		MyDataType.ObjHeaderBtn S_HBtn = new MyDataType.ObjHeaderBtn();
		switch(strPopUp){
			case "Item":
				S_HBtn = S_Header.S_Item;
			break;
			case "Gallery":
				S_HBtn = S_Header.S_Gallery;
				AdsManager.instance.ctrlIntersDispersionView();
			break;
			case "Help":
				S_HBtn = S_Header.S_Help;
			break;
			case "Setting":
				S_HBtn = S_Header.S_Setting;
			break;
		}
		S_HBtn.twsObj.ResetToBeginning();
		S_HBtn.twsObj.Play();
		goAllNoneActive.SetActive(true);
		yield return new WaitForSeconds(0.5f);//演出のみ

		//広告の制御
		AdsManager.instance.ctrlIconView(1,false);

		createPopUp(strPopUp);//生成

		//起動後の微調整
		goAllNoneActive.SetActive(false);
		S_HBtn.goObj.transform.localScale = Vector3.one;
		S_HBtn.twsObj.enabled = false;
		S_HBtn.twsObj.ResetToBeginning();
	}

	//PopUp全体に一律生成する
	public void createPopUp(string strPopUp){
		
		// Every popup gets the black backdrop on goPanel4 first; closePopUp destroys it.
		goPopUpBgBlack = MyMethod.setInstantiate(strGameResPath+"PopUpBgBlack");
		MyMethod.setParrent(ref goPopUpBgBlack,ref goPanel4, Vector3.one, Vector3.zero, "None");

		switch(strPopUp){//ここの名前は、ボタンMgnのstring[0]で利用するBtnMgnの名前と必ず同じにすること。
			case "Item":
				ctrlPopUpItem(true);
				break;
			case "Gallery":
				ctrlPopUpGallery(true);
				break;
			case "Help":
				ctrlPopUpHelp(true);
				break;
			case "Setting":
				ctrlPopUpSetting(true);
				break;
		}
	}

	//bCreate = true:Create false:Destroy
	public void ctrlPopUpItem(bool bCreate){
		// Create caches the Item&Shop children (Use, Shop, ShopBuy) and adds an ItemShop component
		// to goPanel4, opened on the Use tab. Destroy releases and removes that component, then
		// destroys the object and resets the struct.
		if(bCreate){
			//生成Object
			S_ItemAndShop.goObj = MyMethod.setInstantiate(strGameResPath+"Item&Shop");
			MyMethod.setParrent(ref S_ItemAndShop.goObj,ref goPanel4, Vector3.one, Vector3.zero, "Under");
			
			S_ItemAndShop.goCancel = S_ItemAndShop.goObj.transform.FindChild("Cancel").gameObject;
			S_ItemAndShop.bmCancel = S_ItemAndShop.goCancel.GetComponent<BtnMng>();//Cancel 閉じるbtn 
			S_ItemAndShop.goItem = S_ItemAndShop.goObj.transform.FindChild("Item").gameObject;
			S_ItemAndShop.bmItem = S_ItemAndShop.goItem.GetComponent<BtnMng>();//item描画用 カラー変更用
			S_ItemAndShop.uisItem = S_ItemAndShop.goItem.GetComponent<UISprite>();
			S_ItemAndShop.bcItem = S_ItemAndShop.goItem.GetComponent<BoxCollider>();
			
			S_ItemAndShop.goItemBuy = S_ItemAndShop.goObj.transform.FindChild("ItemBuy").gameObject;
			// The ItemBuy child starts hidden.
			S_ItemAndShop.goItemBuy.SetActive(false);
			
			S_ItemAndShop.goUse = S_ItemAndShop.goObj.transform.FindChild("Use").gameObject;
			S_ItemAndShop.bmUse = S_ItemAndShop.goUse.GetComponent<BtnMng>();
			S_ItemAndShop.bcUse = S_ItemAndShop.goUse.GetComponent<BoxCollider>();
			S_ItemAndShop.uiwUse = S_ItemAndShop.goUse.GetComponent<UIWidget>();
			goTmp = S_ItemAndShop.goUse.transform.FindChild("ItemHave").gameObject;
			S_ItemAndShop.uiwUseItemHave = goTmp.GetComponent<UIWidget>();
			goTmp = S_ItemAndShop.goUse.transform.FindChild("HaveNumTxt").gameObject;
			S_ItemAndShop.uiwUseHaveNumTxt = goTmp.GetComponent<UIWidget>();
			S_ItemAndShop.uilUseHaveNumTxt = goTmp.GetComponent<UILabel>();
			
			S_ItemAndShop.goShop = S_ItemAndShop.goObj.transform.FindChild("Shop").gameObject;
			S_ItemAndShop.uiwShop = S_ItemAndShop.goShop.GetComponent<UIWidget>();
			S_ItemAndShop.bcShop = S_ItemAndShop.goShop.GetComponent<BoxCollider>();
			S_ItemAndShop.bmShop = S_ItemAndShop.goShop.GetComponent<BtnMng>();
			S_ItemAndShop.goShopDetail = S_ItemAndShop.goShop.transform.FindChild("BtnDetail").gameObject;
			S_ItemAndShop.bmShopDetail = S_ItemAndShop.goShopDetail.GetComponent<BtnMng>();
			S_ItemAndShop.bcShopDetail = S_ItemAndShop.goShopDetail.GetComponent<BoxCollider>();
			S_ItemAndShop.uiwShopDetail = S_ItemAndShop.goShopDetail.GetComponent<UIWidget>();
			
			S_ItemAndShop.goShopBuy = S_ItemAndShop.goShop.transform.FindChild("ShopBuy").gameObject;
			goTmp = S_ItemAndShop.goShopBuy.transform.FindChild("Cancel").gameObject;
			S_ItemAndShop.bmShopBuyCancel = goTmp.GetComponent<BtnMng>();
			goTmp = S_ItemAndShop.goShopBuy.transform.FindChild("Ok").gameObject;
			S_ItemAndShop.bmShopBuyOk = goTmp.GetComponent<BtnMng>();
			S_ItemAndShop.bcShopBuyOk = goTmp.GetComponent<BoxCollider>();
			S_ItemAndShop.uisShopBuyOk = goTmp.GetComponent<UISprite>();
			
			goTmp = S_ItemAndShop.goShopBuy.transform.FindChild("BuyNumTxt").gameObject;
			S_ItemAndShop.uilBuyNumTxt = goTmp.GetComponent<UILabel>();
			goTmp = S_ItemAndShop.goShopBuy.transform.FindChild("HaveMoneyTxt").gameObject;
			S_ItemAndShop.uilHaveMoneyTxt = goTmp.GetComponent<UILabel>();
			goTmp = S_ItemAndShop.goShopBuy.transform.FindChild("HaveItemTxt").gameObject;
			S_ItemAndShop.uilHaveItemTxt = goTmp.GetComponent<UILabel>();
			
			goTmp = S_ItemAndShop.goShopBuy.transform.FindChild("NumUp").gameObject;
			S_ItemAndShop.bmShopBuyNumUp = goTmp.GetComponent<BtnMng>();
			goTmp = S_ItemAndShop.goShopBuy.transform.FindChild("NumDown").gameObject;
			S_ItemAndShop.bmShopBuyNumDown = goTmp.GetComponent<BtnMng>();

			goTmp = null;


			//component追加
			goPanel4.AddComponent(typeof(ItemShop));
			gcItem = goPanel4.GetComponent<ItemShop>();
			gcItem.ctrlPopUpItemTab(new string[]{"Use"});
		}else{//削除
			if(gcItem){
				gcItem.releaseMemory();
				Destroy(gcItem);gcItem = null;//component削除
			}
			if(S_ItemAndShop.goObj){
				Destroy(S_ItemAndShop.goObj);//Object削除
				S_ItemAndShop = new MyDataType.ObjPopUpItemAndShop();
			}
		}
	}



	public void ctrlItemBuyEnd(bool bCreate){
		// Shows the purchase result. The chosen amount is read from the shop label before
		// ctrlPopUpItem(false) destroys it, then shown on a new ItemBuyEnd popup. The destroy path
		// is reached through closePopUp with ItemBuy.
		if(bCreate){

			//BuyNumTxtの数値だけ飛ばしたい。
			string strNum = S_ItemAndShop.uilBuyNumTxt.text;

			//親オブジェクトと子オブジェクトを破棄。
			ctrlPopUpItem(false);

			Resources.UnloadUnusedAssets();

			//生成Object
			S_ItemBuyEnd.goObj = MyMethod.setInstantiate(strGameResPath+"ItemBuyEnd");
			MyMethod.setParrent(ref S_ItemBuyEnd.goObj,ref goPanel4, Vector3.one, Vector3.zero, "Under");
			
			goTmp = S_ItemBuyEnd.goObj.transform.FindChild("BuyNumTxt").gameObject;
			S_ItemBuyEnd.uilBuyNumTxt = goTmp.GetComponent<UILabel>();
			S_ItemBuyEnd.uilBuyNumTxt.text = strNum;
			goTmp = null;
		}else{
			//component破棄
			if(gcItem){
				gcItem.releaseMemory();
				Destroy(gcItem);gcItem = null;
			}
			//gameObject破棄
			if(S_ItemBuyEnd.goObj){
				Destroy(S_ItemBuyEnd.goObj);
				S_ItemBuyEnd = new MyDataType.ObjPopUpItemBuyEnd();
			}
		}
	}




	public void ctrlPopUpGallery(bool bCreate){
		// Opens on page 1; closing destroys the gallery frame and the current page.
		if(bCreate){
			//生成Object
			S_Gallery.goObj = MyMethod.setInstantiate(strGameResPath+"Gallery/Gallery");
			MyMethod.setParrent(ref S_Gallery.goObj,ref goPanel4, Vector3.one, Vector3.zero, "Under");
			
			S_Gallery.goObjLeft = S_Gallery.goObj.transform.FindChild("Left").gameObject;
			S_Gallery.goObjRight = S_Gallery.goObj.transform.FindChild("Right").gameObject;
			S_Gallery.goObjPageNum = S_Gallery.goObj.transform.FindChild("PageNum").gameObject;

			iGalleryPageNum = 1;
			setGalleryPageNum(iGalleryPageNum);
		}else{//削除
			if(S_Gallery.goObj){
				Destroy(S_Gallery.goObj);//Object削除
				S_Gallery = new MyDataType.ObjPopUpGallery();
				// The page is destroyed along with the frame; the check below covers a page left
				// without a frame.
				Destroy(S_GalleryPage.goObj);//Object削除
				S_GalleryPage = new MyDataType.ObjPopUpGalleryPage();
			}

			if(S_GalleryPage.goObj){//Object削除
				Destroy(S_GalleryPage.goObj);
				S_GalleryPage = new MyDataType.ObjPopUpGalleryPage();
			}
		}
	}

	//表示ページの増減
	public void setGalleryPageNum(int iPageNum){
		// The label shows n / 3. Page 1 greys and disables Left, page 3 does the same to Right,
		// and page 2 enables both, so paging stays within 1 to 3.
		S_Gallery.goObjPageNum.GetComponent<UILabel>().text = iPageNum.ToString()+" / 3";

		switch(iPageNum){
			case 1:
				S_Gallery.goObjLeft.GetComponent<BoxCollider>().enabled = false;
				S_Gallery.goObjLeft.GetComponent<UISprite>().color = new Color32(140,140,140,255);
				S_Gallery.goObjRight.GetComponent<BoxCollider>().enabled = true;
				S_Gallery.goObjRight.GetComponent<UISprite>().color = new Color32(255,255,255,255);
				break;
			case 2:
				S_Gallery.goObjLeft.GetComponent<BoxCollider>().enabled = true;
				S_Gallery.goObjLeft.GetComponent<UISprite>().color = new Color32(255,255,255,255);
				S_Gallery.goObjRight.GetComponent<BoxCollider>().enabled = true;
				S_Gallery.goObjRight.GetComponent<UISprite>().color = new Color32(255,255,255,255);
				break;
			case 3:
				S_Gallery.goObjLeft.GetComponent<BoxCollider>().enabled = true;
				S_Gallery.goObjLeft.GetComponent<UISprite>().color = new Color32(255,255,255,255);
				S_Gallery.goObjRight.GetComponent<BoxCollider>().enabled = false;
				S_Gallery.goObjRight.GetComponent<UISprite>().color = new Color32(140,140,140,255);
				break;
		}
		setGalleryPageContents(iPageNum);
	}
	public void setGalleryPageMove(string[] strArrArg){//1がプラス方向 -1がマイナス方向
		// Argument "1" moves forward and anything else moves back; the bounds come from the
		// disabled arrows.
		if(strArrArg[0] == "1"){
			iGalleryPageNum++;
		}else{
			iGalleryPageNum--;
		}
		setGalleryPageNum(iGalleryPageNum);
	}
	//ページを作り直す
	public void setGalleryPageContents(int iPageNum){
		// Rebuilds GalleryP<n> and unlocks each of its four Detail entries up to the current
		// level; pages start at offsets 0, 4 and 8. Example: page 2 at level 6 unlocks Detail5 and
		// Detail6 (diary05_1, diary06_1) and leaves Detail7 and Detail8 as the prefab has them.
		if(S_GalleryPage.goObj){//Object削除
			Destroy(S_GalleryPage.goObj);
			S_GalleryPage = new MyDataType.ObjPopUpGalleryPage();
			Resources.UnloadUnusedAssets();
		}
		S_GalleryPage.goObj = MyMethod.setInstantiate(strGameResPath+"Gallery/GalleryP"+iPageNum.ToString());
		MyMethod.setParrent(ref S_GalleryPage.goObj,ref goPanel4, Vector3.one, Vector3.zero, "Under");

		int iTarget = 0;
		switch(iPageNum){
			case 2:
				iTarget = 4;
				break;
			case 3:
				iTarget = 8;
				break;
		}

		bool bHaveIt = false;
		for(int iLoop=1;iLoop<=4;iLoop++){
			if(iTarget+iLoop<=gcPP.iNowlv){
				bHaveIt = true;
			}

			switch(iLoop){
				case 1:
					S_GalleryPage.goObjDetail1 = S_GalleryPage.goObj.transform.FindChild("Detail"+(iTarget+iLoop)).gameObject;
					if(bHaveIt){
						S_GalleryPage.goObjDetail1.GetComponent<UISprite>().spriteName = "diary"+(iTarget+iLoop).ToString("00")+"_1";
						S_GalleryPage.goObjDetail1.GetComponent<BoxCollider>().enabled = true;
					}
					break;
				case 2:
					S_GalleryPage.goObjDetail2 = S_GalleryPage.goObj.transform.FindChild("Detail"+(iTarget+iLoop)).gameObject;
					if(bHaveIt){
						S_GalleryPage.goObjDetail2.GetComponent<UISprite>().spriteName = "diary"+(iTarget+iLoop).ToString("00")+"_1";
						S_GalleryPage.goObjDetail2.GetComponent<BoxCollider>().enabled = true;
					}
					break;
				case 3:
					S_GalleryPage.goObjDetail3 = S_GalleryPage.goObj.transform.FindChild("Detail"+(iTarget+iLoop)).gameObject;
					if(bHaveIt){
						S_GalleryPage.goObjDetail3.GetComponent<UISprite>().spriteName = "diary"+(iTarget+iLoop).ToString("00")+"_1";
						S_GalleryPage.goObjDetail3.GetComponent<BoxCollider>().enabled = true;
					}
					break;
				case 4:
					S_GalleryPage.goObjDetail4 = S_GalleryPage.goObj.transform.FindChild("Detail"+(iTarget+iLoop)).gameObject;
					if(bHaveIt){
						S_GalleryPage.goObjDetail4.GetComponent<UISprite>().spriteName = "diary"+(iTarget+iLoop).ToString("00")+"_1";
						S_GalleryPage.goObjDetail4.GetComponent<BoxCollider>().enabled = true;
					}
					break;
			}

			// Reset so each entry is tested on its own.
			bHaveIt = false;
		}
	}

	//ディティール
	public void setGalleryDetailChara(string[] strArrArg){
		// Opens one diary entry. The backdrop is raised to depth 99, and strArrArg (character
		// number in [0]) is handed to the Voice button, so setGalleryVoice receives it.
		goPopUpBgBlack.GetComponent<UISprite>().depth = 99;//いじる

		S_GalleryDetailBg.goObj = MyMethod.setInstantiate(strGameResPath+"Gallery/GalleryDetailBg");
		MyMethod.setParrent(ref S_GalleryDetailBg.goObj,ref goPanel4, Vector3.one, Vector3.zero, "Under");
		S_GalleryDetailBg.goClose = S_GalleryDetailBg.goObj.transform.FindChild("Close").gameObject;
		S_GalleryDetailBg.goVoice = S_GalleryDetailBg.goObj.transform.FindChild("Voice").gameObject;
		S_GalleryDetailBg.goVoice.GetComponent<BtnMng>().strArrArg = strArrArg;

		S_GalleryDetailChara.goObj = MyMethod.setInstantiate(strGameResPath+"Gallery/GalleryDetailChara"+strArrArg[0]);
		MyMethod.setParrent(ref S_GalleryDetailChara.goObj,ref goPanel4, Vector3.one, Vector3.zero, "Under");
		S_GalleryDetailChara.goChara = S_GalleryDetailChara.goObj.transform.FindChild("Chara").gameObject;
		S_GalleryDetailChara.goSerif = S_GalleryDetailChara.goObj.transform.FindChild("Serif").gameObject;
	}

	public void closeGalleryDetail(){
		// Stops a playing voice the same way setGalleryVoice does, drops the backdrop back to
		// depth -1000 and destroys the detail objects.
		if(asCharaVoice){
			StopCoroutine("scGalleryVoice");//タイマーを消す
			Destroy(asCharaVoice);asCharaVoice = null;//audioを消す
			Resources.UnloadUnusedAssets();//audioファイルを消す
			S_GalleryDetailChara.goChara.GetComponent<UISpriteAnimation>().enabled = true;//画像状態を戻す
			S_GalleryDetailChara.goSerif.SetActive(false);//吹き出しを消す。
		}
		goPopUpBgBlack.GetComponent<UISprite>().depth = -1000;//いじる

		Destroy(S_GalleryDetailBg.goObj);//Object削除
		S_GalleryDetailBg = new MyDataType.ObjPopUpGalleryDetailBg();
		Destroy(S_GalleryDetailChara.goObj);//Object削除
		S_GalleryDetailChara = new MyDataType.ObjPopUpGalleryDetailChara();
		Resources.UnloadUnusedAssets();
	}

	public void setGalleryVoice(string[] strArrArg){
		// Works as a toggle: while a voice plays, a press stops it and restores the animation.
		// Otherwise a new AudioSource on CharaVoice plays one of 20 random lines, and the speech
		// bubble uses the same index. Example: character 3 with roll 7 loads
		// Voice/Chara3/Chara03_serif07 and shows chara03_serif07.
		if(asCharaVoice){
			StopCoroutine("scGalleryVoice");//タイマーを消す
			Destroy(asCharaVoice);asCharaVoice = null;//audioを消す
			Resources.UnloadUnusedAssets();//audioファイルを消す
			S_GalleryDetailChara.goChara.GetComponent<UISpriteAnimation>().enabled = true;//画像状態を戻す
			S_GalleryDetailChara.goSerif.SetActive(false);//吹き出しを消す。
			return;
		}

		if(!asCharaVoice){
			goTmp = GameObject.Find ("CharaVoice");
			goTmp.AddComponent<AudioSource>();
			asCharaVoice = goTmp.GetComponent<AudioSource>();
			goTmp = null;
		}

		//鳴ってる間のイミテーション制御
		S_GalleryDetailChara.goChara.GetComponent<UISpriteAnimation>().enabled = false;
		// The animation is paused on a fixed frame while the voice plays.
		S_GalleryDetailChara.goChara.GetComponent<UISprite>().spriteName = "chara"+int.Parse(strArrArg[0]).ToString("00")+"_00";
		
		//ランダムでボイス生成。
		int iRnd = Random.Range(1,21);
		asCharaVoice.clip = Resources.Load ("Voice/Chara"+strArrArg[0]+"/Chara"+int.Parse(strArrArg[0]).ToString("00")+"_serif" + iRnd.ToString("00")) as AudioClip;
		asCharaVoice.PlayOneShot(asCharaVoice.clip);

		//吹き出しを生成
		S_GalleryDetailChara.goSerif.GetComponent<UISprite>().spriteName = "chara"+int.Parse(strArrArg[0]).ToString("00")+"_serif"+iRnd.ToString("00");
		S_GalleryDetailChara.goSerif.SetActive(true);


		StartCoroutine("scGalleryVoice");
	}
	
	private IEnumerator scGalleryVoice(){
		// Waits for the clip length, then removes the source and bubble, restarts the animation,
		// and makes the Voice button tappable and white again.
		yield return new WaitForSeconds(asCharaVoice.clip.length);
		Destroy(asCharaVoice);asCharaVoice = null;//audioを消す
		Resources.UnloadUnusedAssets();//audioファイルを消す
		S_GalleryDetailChara.goChara.GetComponent<UISpriteAnimation>().enabled = true;//画像状態を戻す
		S_GalleryDetailChara.goSerif.SetActive(false);//吹き出しを消す。

		S_GalleryDetailBg.goVoice.GetComponent<BoxCollider>().enabled = true;
		S_GalleryDetailBg.goVoice.GetComponent<UISprite>().color = new Color32(255,255,255,255);
	}













	public void ctrlPopUpHelp(bool bCreate){
		// Create adds a Help component to goPanel4 after caching the Contents and Next parts;
		// destroy runs only while that component exists.
		if(bCreate){
			//生成Object
			S_Help.goObj = MyMethod.setInstantiate(strGameResPath+"Help");
			MyMethod.setParrent(ref S_Help.goObj,ref goPanel4, Vector3.one, Vector3.zero, "Under");
			
			S_Help.goContents = S_Help.goObj.transform.FindChild("Contents").gameObject;
			S_Help.uisContents = S_Help.goContents.GetComponent<UISprite>();
			S_Help.goNext = S_Help.goObj.transform.FindChild("Next").gameObject;
			S_Help.bmNext = S_Help.goNext.GetComponent<BtnMng>();
			S_Help.twsNext = S_Help.goNext.GetComponent<TweenScale>();

			//component設定
			goPanel4.AddComponent (typeof(Help));
			gcHelp = goPanel4.GetComponent<Help> ();

		}else{//削除
			if(gcHelp){
				gcHelp.releaseMemory();
				
				Destroy(gcHelp);gcHelp = null;//component削除
				Destroy(S_Help.goObj);//Object削除
				S_Help = new MyDataType.ObjPopUpHelp();
			}
		}
	}
	
	public void ctrlPopUpSetting(bool bCreate){
		// Shows the sound toggle as on for iAudioSetting 1. Once reviewed (iReview 1), the review
		// button is disabled and shows button_review_2.
		if(bCreate){
			//生成Object
			S_Setting.goObj = MyMethod.setInstantiate(strGameResPath+"Setting");
			MyMethod.setParrent(ref S_Setting.goObj,ref goPanel4, Vector3.one, Vector3.zero, "Under");
			
			S_Setting.goObjSetting = S_Setting.goObj.transform.FindChild("SettingContents").gameObject;

			S_Setting.goObjSettingStaff = S_Setting.goObjSetting.transform.FindChild("Staff").gameObject;
			S_Setting.goObjSettingSound = S_Setting.goObjSetting.transform.FindChild("SoundOnOff").gameObject;

			S_Setting.goObjStaff = S_Setting.goObj.transform.FindChild("StaffContents").gameObject;
			S_Setting.goObjStaffBack = S_Setting.goObjStaff.transform.FindChild("BackBtn").gameObject;
			if(gcPP.iAudioSetting == 1){
				S_Setting.goObjSettingSound.GetComponent<UISprite>().spriteName = "sound_on";
			}else{
				S_Setting.goObjSettingSound.GetComponent<UISprite>().spriteName = "sound_off";
			}

			//レビュー済みの判断
			if(gcPP.iReview == 1){
				goTmp = S_Setting.goObjSetting.transform.FindChild("Review").gameObject.transform.FindChild("Btn").gameObject;
				goTmp.GetComponent<BoxCollider>().enabled = false;
				goTmp.GetComponent<UISprite>().spriteName = "button_review_2";
				goTmp = null;
			}
		}else{//削除
			if(S_Setting.goObj){
				Destroy(S_Setting.goObj);//Object削除
				S_Setting = new MyDataType.ObjPopUpSetting();
			}
		}
	}
	
	public void setAudio(){
		// Flips the audio setting between 1 (on) and 2 (off), saves it, and mutes or unmutes
		// through AudioListener.volume.
		if(gcPP.iAudioSetting == 1){
			gcPP.setPPAudioSetting(2);
			AudioListener.volume = 0f;
			S_Setting.goObjSettingSound.GetComponent<UISprite>().spriteName = "sound_off";
		}else{
			gcPP.setPPAudioSetting(1);
			AudioListener.volume = 1f;
			S_Setting.goObjSettingSound.GetComponent<UISprite>().spriteName = "sound_on";
		}
	}





	public void openGameStaff(){
		// Plays the Staff button's tween, then after 0.5 s swaps the settings page for the staff
		// page.
		S_Setting.goObjSettingStaff.GetComponent<TweenScale>().ResetToBeginning();
		S_Setting.goObjSettingStaff.GetComponent<TweenScale>().Play();
		StartCoroutine("scOpenGameStaff");
	}

	private IEnumerator scOpenGameStaff(){
		yield return new WaitForSeconds(0.5f);
		//演出
		S_Setting.goObjSettingStaff.GetComponent<TweenScale>().enabled = false;
		S_Setting.goObjSettingStaff.GetComponent<TweenScale>().ResetToBeginning();
		S_Setting.goObjSetting.SetActive(false);
		S_Setting.goObjStaff.SetActive(true);
	}



	
	public void closeGameStaff(){
		// Reverse of openGameStaff, triggered from BackBtn.
		S_Setting.goObjStaffBack.GetComponent<TweenScale>().ResetToBeginning();
		S_Setting.goObjStaffBack.GetComponent<TweenScale>().Play();
		StartCoroutine("scCloseGameStaff");
	}
	
	private IEnumerator scCloseGameStaff(){
		yield return new WaitForSeconds(0.5f);
		//演出
		S_Setting.goObjStaffBack.GetComponent<TweenScale>().enabled = false;
		S_Setting.goObjStaffBack.GetComponent<TweenScale>().ResetToBeginning();

		S_Setting.goObjStaff.SetActive(false);
		S_Setting.goObjSetting.SetActive(true);
	}









	
	public void closePopUp(string[] strArrArg){
		// Destroys the named popup (including ItemBuy from ctrlItemBuyEnd), then the shared black
		// backdrop, and shows the ad icon again. addExp calls it for all four names; each ctrl
		// method checks for existing objects before destroying.
		switch(strArrArg[0]){//ここの名前は、ボタンMgnのstring[0]で利用するBtnMgnの名前と必ず同じにすること。
			case "Item":
				ctrlPopUpItem(false);
				break;

			case "Gallery":
				ctrlPopUpGallery(false);
				break;

			case "Help":
				ctrlPopUpHelp(false);
				break;

			case "Setting":
				ctrlPopUpSetting(false);
				break;

			case "ItemBuy":
				ctrlItemBuyEnd(false);
				break;
		}
		Destroy(goPopUpBgBlack);goPopUpBgBlack = null;
		Resources.UnloadUnusedAssets();

		//広告
		AdsManager.instance.ctrlIconView(1,true);
	}








	public void setItemUse(string[] strArrArg){

		// Starts the item boost: the flag switches spawn rates and interval, the header Item
		// button is disabled and tinted, and fever music and ItemUseBg start. Any argument except
		// "0" spends one item and closes the Item popup.
		setOneShot("LevelUp");
				

		bItemUseFlg = true;


		S_Header.S_Item.goObj.GetComponent<BoxCollider>().enabled = false;
		S_Header.S_Item.goObj.GetComponent<UISprite>().color= new Color32(100,100,150,255);
		setBgm("fever");
		
		goItemUseBg = MyMethod.setInstantiate(strGameResPath+"ItemUseBg");
		MyMethod.setParrent(ref goItemUseBg,ref goPanel1, Vector3.one, Vector3.zero, "Under");


		if(strArrArg[0] != "0"){
			//所持数更新
			gcPP.setPPHaveItem(gcPP.iHaveItem-1);
			//Item画面の表示更新
			string[] strArr = new string[1];
			strArr[0] = "Item";
			closePopUp (strArr);
		}
	}
	public void setItemUseEnd(){
		// Ends the boost: the saved timer is zeroed so a restart does not resume it, and the
		// normal music, interval and header button return.
		bItemUseFlg = false;
		gcPP.setPPItemRestTime(0f);
		setBgm("BGM1");



		fItemUseTimer = 0f;
		fFoodInterval = fFoodAppearTime;

		
		Destroy(goItemUseBg);goItemUseBg = null;
		Resources.UnloadUnusedAssets();

		S_Header.S_Item.goObj.GetComponent<UISprite>().color = new Color32 (255,255,255,255);
		S_Header.S_Item.goObj.GetComponent<BoxCollider>().enabled = true;
	}


	public void setEndingStart(){
		//音を消しておく
		asUIRoot.volume = 0f;


		startFadeInOut();
		StartCoroutine("scEndingStart");
	}
	private IEnumerator scEndingStart(){

		// After the fade, destroys the character, backgrounds, header, Trump-tagged objects, all
		// foods and all coins. It also clears the food list and the saved per-type food counts,
		// then shows EndStart with its first text and stops the music.
		yield return new WaitForSeconds(1.1f);
		


		Destroy(S_ObjChara.goObj);S_ObjChara = new MyDataType.ObjCharaType();
		Destroy(goBg);goBg = null;

		Destroy(goLvUpBeforeBg);goLvUpBeforeBg = null;
		

		//ぜってぇ食い込まないデータの削除
		goPanel3.SetActive(true);//一時的に表示
		GameObject[] goArr = GameObject.FindGameObjectsWithTag("Trump");
		foreach (GameObject goTrumpTmp in goArr)
		{
			Destroy(goTrumpTmp);
		}
		Destroy(S_Header.goObj);
		S_Header = new MyDataType.ObjHeaderType();
		goPanel3.SetActive(false);
		goArr = null;


		//食べ物のタグを全て消す。
		goArr = GameObject.FindGameObjectsWithTag("Food");
		foreach (GameObject goFoodTmp in goArr)
		{
			Destroy(goFoodTmp);
		}
		goArr = null;
		
		listFoodAppear = new List<MyDataType.ObjFoodType>();
		gcPP.setPPInitFoodAppearNum(1);
		gcPP.setPPInitFoodAppearNum(2);
		gcPP.setPPInitFoodAppearNum(3);
		
		goArr = GameObject.FindGameObjectsWithTag("Money");
		foreach (GameObject goMoneyTmp in goArr)
		{
			Destroy(goMoneyTmp);
		}
		goArr = null;
		Resources.UnloadUnusedAssets();


		S_Ending.goObj = MyMethod.setInstantiate(strGameResPath+"Ending/EndStart");
		MyMethod.setParrent(ref S_Ending.goObj,ref goPanel5, Vector3.one, Vector3.zero, "Under");
		S_Ending.goObjYes = S_Ending.goObj.transform.FindChild("Yes").gameObject;
		S_Ending.goObjNo = S_Ending.goObj.transform.FindChild("No").gameObject;
		S_Ending.goObjNext = S_Ending.goObj.transform.FindChild("Next").gameObject;
		S_Ending.goObjReset = S_Ending.goObj.transform.FindChild("Reset").gameObject;
		
		
		S_Ending.goEndStartText = MyMethod.setInstantiate(strGameResPath+"Ending/EndStartText1");
		MyMethod.setParrent(ref S_Ending.goEndStartText,ref goPanel5, Vector3.one, Vector3.zero, "Under");

		setBgm(string.Empty);

		yield return new WaitForSeconds(1.3f);
		goAllNoneActive.SetActive(false);
	}


	public void ctrlEndingYesNoBtn(string[] strArrArg){
		// Yes picks the bad ending (type 1, Start1). The first No ("No","1") shows a second text
		// and rewrites the No button's argument to "No","2", so a second No picks the true ending
		// (type 2, Start2). Each choice saves the state before scEnding builds the epilogue.
		switch(strArrArg[0]){
			case "Yes":
				goAllNoneActive.SetActive(true);

				iEndingType = 1;
				gcPP.setPPEndingState("Start1");

				S_Ending.goObjYes.GetComponent<TweenScale>().ResetToBeginning();
				S_Ending.goObjYes.GetComponent<TweenScale>().Play();

				startFadeInOut();

				AdsManager.instance.ctrlIconView(1,false);

				StartCoroutine("scEnding");
				break;
			case "No":
				switch(strArrArg[1]){
					case "1":
						goAllNoneActive.SetActive(true);
						S_Ending.goObjNo.GetComponent<TweenScale>().ResetToBeginning();
						S_Ending.goObjNo.GetComponent<TweenScale>().Play();
						//引数を変えて継続の場合は2にしておく
						S_Ending.goObjNo.GetComponent<BtnMng>().strArrArg =new string[]{"No","2"};
						
						startFadeInOut();
						StartCoroutine("scTextNext");
						break;
					case "2":
						goAllNoneActive.SetActive(true);
						iEndingType = 2;
						gcPP.setPPEndingState("Start2");

						S_Ending.goObjNo.GetComponent<TweenScale>().ResetToBeginning();
						S_Ending.goObjNo.GetComponent<TweenScale>().Play();
						
						startFadeInOut();

						AdsManager.instance.ctrlIconView(1,false);

						StartCoroutine("scEnding");
						break;
				}
				break;
		}
	}


	private IEnumerator scTextNext(){
		// Swaps EndStartText1 for EndStartText2 and restores the No button's scale.
		yield return new WaitForSeconds(1.1f);
		S_Ending.goObjNo.GetComponent<TweenScale>().enabled = false;
		S_Ending.goObjNo.GetComponent<TweenScale>().ResetToBeginning();
		S_Ending.goObjNo.transform.localScale = Vector3.one;


		Destroy(S_Ending.goEndStartText);S_Ending.goEndStartText = null;
		Resources.UnloadUnusedAssets();


		S_Ending.goEndStartText = MyMethod.setInstantiate(strGameResPath+"Ending/EndStartText2");
		MyMethod.setParrent(ref S_Ending.goEndStartText,ref goPanel5, Vector3.one, Vector3.zero, "Under");
		
		yield return new WaitForSeconds(1.3f);//演出
		goAllNoneActive.SetActive(false);
		
	}
	
	private IEnumerator scEnding(){
		// Plays the chosen ending's music, stops the other button's tween, removes Yes, No and the
		// text, and shows epilogue page 1 with Next.
		yield return new WaitForSeconds(1.1f);
		if(iEndingType == 1){
			setBgm("BGM3");
			S_Ending.goObjNo.GetComponent<TweenScale>().enabled = false;
		}else{
			setBgm("BGM2");
			S_Ending.goObjYes.GetComponent<TweenScale>().enabled = false;
		}


		if(S_Ending.goObjNo){
			Destroy(S_Ending.goObjNo);
			S_Ending.goObjNo = null;
		}
		
		
		if(S_Ending.goObjYes){
			Destroy(S_Ending.goObjYes);
			S_Ending.goObjYes = null;
		}
		
		if(S_Ending.goEndStartText){
			Destroy(S_Ending.goEndStartText);
			S_Ending.goEndStartText = null;
		}
		
		Resources.UnloadUnusedAssets();
		
		S_Ending.goObjNext.SetActive (true);
		setEpilogue (1);
		
		yield return new WaitForSeconds(1.3f);//演出
		goAllNoneActive.SetActive(false);
	}








	public void nextEpilogue (string[] strArrArg) {

		// Next button handler; strArrArg[0] is the page to show. In the true ending, the press
		// carrying 4 starts setLastLvUp instead. Otherwise the button's argument becomes n+1 and
		// the page is swapped after the fade; for example, argument 3 shows page 3 and stores 4.
		if(iEndingType == 2 && strArrArg[0] == "4"){
			setLastLvUp();
			return;
		}


		S_Ending.goObjNext.GetComponent<TweenScale>().ResetToBeginning();
		S_Ending.goObjNext.GetComponent<TweenScale>().Play();

		goAllNoneActive.SetActive(true);

		//引数を今の値　+ 1 に書き換える。
		S_Ending.goObjNext.GetComponent<BtnMng>().strArrArg = new string[]{(int.Parse(strArrArg[0])+1).ToString()};

		startFadeInOut();
		StartCoroutine("scNextEpilogue",int.Parse(strArrArg[0]));
	}
	
	private IEnumerator scNextEpilogue(int iNum){
		yield return new WaitForSeconds(1.1f);

		setEpilogue(iNum);

		// S_Ending.goObjNext is null after page 8 of the bad ending removes it, hence the check.
		if(S_Ending.goObjNext){
			S_Ending.goObjNext.GetComponent<TweenScale>().enabled = false;
			S_Ending.goObjNext.GetComponent<TweenScale>().ResetToBeginning();
			S_Ending.goObjNext.transform.localScale = Vector3.one;
		}

		yield return new WaitForSeconds(1.3f);//演出
		goAllNoneActive.SetActive(false);
	}



	public void setLastLvUp(){

		// Begins the final level-up of the true ending. bEndNowFlg stops Update's food timer,
		// bEndingEnd marks the true ending, and input stays blocked until the fade ends.
		bEndNowFlg = true;//時間が経過しなくする
		goAllNoneActive.SetActive(true);

		bEndingEnd = true;

		//演出
		S_Ending.goObjNext.GetComponent<TweenScale>().ResetToBeginning();
		S_Ending.goObjNext.GetComponent<TweenScale>().Play();
		
		StartCoroutine("scLastLvUp");
	}
	
	private IEnumerator scLastLvUp(){

		// Removes the ending screen, rebuilds the background, character and header for the current
		// level, adds TrueEndTitle, and poses the character at its level-up spot. It then calls
		// addExp(3). With bEndingEnd set and bEnding cleared, addExp takes its normal branch once
		// exp reaches the requirement, and calls setLvUpEffect at once for the flash.
		yield return new WaitForSeconds(0.5f);

		//演出
		S_Ending.goObjNext.GetComponent<TweenScale>().enabled = false;
		S_Ending.goObjNext.GetComponent<TweenScale>().ResetToBeginning();
		S_Ending.goObjNext.transform.localScale = Vector3.one;

		startFadeInOut();

		yield return new WaitForSeconds(1.1f);


		goAllNoneActive.SetActive(false);


		Destroy(S_Ending.goObj);S_Ending.goObj = null;
		Destroy(S_Ending.goEpilogue);S_Ending.goEpilogue = null;
		S_Ending = new MyDataType.ObjEnding();
		
		Resources.UnloadUnusedAssets();
		
		createBg();
		createChara();


		goTrueEndTitle = MyMethod.setInstantiate(strGameResPath+"TrueEndTitle");
		MyMethod.setParrent(ref goTrueEndTitle,ref goPanel2, Vector3.one, new Vector3(0f,-358.8f,0f), "Under");

		setHeader();
		
		bEnding = false;

		goLvUpBeforeBg = MyMethod.setInstantiate(strGameResPath+"LvUpBeforeBg");
		MyMethod.setParrent(ref goLvUpBeforeBg,ref goPanel2, Vector3.one, Vector3.zero, "Under");

		goLvUpBeforeBg.GetComponent<TweenAlpha>().enabled = false;
		goLvUpBeforeBg.GetComponent<UISprite>().color = new Color32(255,255,255,255);
		

		yield return new WaitForSeconds(0.5f);

		S_ObjChara.twpObj.enabled = false;
		S_ObjChara.twpObjImgChara.enabled = false;
		S_ObjChara.uisaObjImgChara.enabled = false;
		S_ObjChara.bcObjImgChara.enabled = false;
		S_ObjChara.goObjImgEat.SetActive(false);
		S_ObjChara.goObjImgSerif.SetActive(false);
		
		S_ObjChara.uisObjImgChara.spriteName = "chara"+gcPP.iNowlv.ToString("00")+"_0";
		S_ObjChara.uisObjImgChara.depth = 20002;


		goPanel3.SetActive(false);
		goPanel4.SetActive(false);
		
		S_ObjChara.twpObj.from = S_ObjChara.goObj.transform.localPosition;
		S_ObjChara.twpObj.to = arrS_CPDT[gcPP.iNowlv-1].v3LvUpPos;
		
		MyMethod.setLocalRotate(ref S_ObjChara.goObjImgChara,Vector3.zero);

		S_ObjChara.goObj.transform.localPosition = arrS_CPDT[gcPP.iNowlv-1].v3LvUpPos;

		yield return new WaitForSeconds(0.8f);

		addExp(3);

	}

	public void setEpilogue (int iNum) {

		// Shows epilogue page iNum of the current ending. Page 8 of the bad ending keeps the
		// current page, saves End1, swaps its text for the BadEndTitle sprite, removes Next, shows
		// Reset, and unblocks input after 1 s. Other pages replace the previous one and are
		// parented to goPanel5.
		if(S_Ending.goEpilogue && iNum!=8){
			Destroy(S_Ending.goEpilogue);
			S_Ending.goEpilogue = null;
			Resources.UnloadUnusedAssets();
		}



		switch(iEndingType){
			case 1://bad_END

				if(iNum!=8){
					S_Ending.goEpilogue = MyMethod.setInstantiate(strGameResPath+"Ending/BadEpilogue"+iNum.ToString());
				}
				if(iNum==8){//終了演出
					gcPP.setPPEndingState("End1");
					goAllNoneActive.SetActive(true);
					S_Ending.goEpilogue.transform.FindChild("ImgText").GetComponent<UISprite>().enabled = false;
					S_Ending.goEpilogue.transform.FindChild("BadEndTitle").GetComponent<UISprite>().enabled = true;
					Destroy(S_Ending.goObjNext);
					S_Ending.goObjNext = null;
					Resources.UnloadUnusedAssets();
					S_Ending.goObjReset.SetActive(true);//TrueEndでは違う処理

					StartCoroutine("scBadEndTitle");
				}
				break;

			default://true_END

				S_Ending.goEpilogue = MyMethod.setInstantiate(strGameResPath+"Ending/TrueEpilogue"+iNum.ToString());
				break;
		}

		if(iNum!=8){
			MyMethod.setParrent(ref S_Ending.goEpilogue,ref goPanel5, Vector3.one, Vector3.zero, "Under");
		}
	}
	

	private IEnumerator scBadEndTitle(){
		yield return new WaitForSeconds(1f);//演出
		goAllNoneActive.SetActive(false);
	}
	


	public void resetGameData(){

		// Reset button handler. After the true ending (End2) the goTrueEndReset button is
		// animated, otherwise the ending screen's Reset button; 0.5 s later the confirmation
		// window opens.
		goAllNoneActive.SetActive(true);
		if(gcPP.strEndingState == "End2"){
			goTrueEndReset.GetComponent<TweenScale>().ResetToBeginning();
			goTrueEndReset.GetComponent<TweenScale>().Play();
		}else{
			S_Ending.goObjReset.GetComponent<TweenScale>().ResetToBeginning();
			S_Ending.goObjReset.GetComponent<TweenScale>().Play();
		}

		StartCoroutine("scResetgameData");
	}

	private IEnumerator scResetgameData(){
		yield return new WaitForSeconds(0.5f);

		if(gcPP.strEndingState == "End2"){
			goTrueEndReset.GetComponent<TweenScale>().enabled = false;
			goTrueEndReset.GetComponent<TweenScale>().ResetToBeginning();
			goTrueEndReset.transform.localScale = Vector3.one;
		}else{
			S_Ending.goObjReset.GetComponent<TweenScale>().enabled = false;
			S_Ending.goObjReset.GetComponent<TweenScale>().ResetToBeginning();
			S_Ending.goObjReset.transform.localScale = Vector3.one;

		}

		S_Reset.goObj = MyMethod.setInstantiate(strGameResPath+"ResetWindow");
		MyMethod.setParrent(ref S_Reset.goObj,ref goPanel5, Vector3.one, Vector3.zero, "Under");
		S_Reset.goObjNo = S_Reset.goObj.transform.FindChild("No").gameObject;
		S_Reset.goObjYes = S_Reset.goObj.transform.FindChild("Yes").gameObject;

		goAllNoneActive.SetActive(false);
	}

	public void closeResetGameData(){
		// No in the confirmation window: closes it after the button tween.
		goAllNoneActive.SetActive(true);
		S_Reset.goObjNo.GetComponent<TweenScale>().ResetToBeginning();
		S_Reset.goObjNo.GetComponent<TweenScale>().Play();
		StartCoroutine("scCloseResetGameData");
	}
	
	private IEnumerator scCloseResetGameData(){
		yield return new WaitForSeconds(0.5f);

		execCloseResetGameWindow();
		goAllNoneActive.SetActive(false);
	}

	//リセットを執行した場合はこれは必要無い
	public void execCloseResetGameWindow(){
		// Destroys the confirmation window and resets its struct; scExecResetGameData calls it
		// too.
		Destroy(S_Reset.goObj);S_Reset.goObj = null;
		S_Reset = new MyDataType.ObjReset();
		Resources.UnloadUnusedAssets();
	}

	public void execResetGameData(){
		// Yes in the confirmation window: fades out, closes the window and the ending screen, and
		// clears saved data through setPPResetGameData. It then destroys the game objects and
		// foods, reloads the fresh state from gcPP, and restarts at the opening.
		goAllNoneActive.SetActive(true);
		S_Reset.goObjYes.GetComponent<TweenScale>().ResetToBeginning();
		S_Reset.goObjYes.GetComponent<TweenScale>().Play();
		StartCoroutine("scExecResetGameData");
	}

	private IEnumerator scExecResetGameData(){
		yield return new WaitForSeconds(0.5f);

		startFadeInOut();

		yield return new WaitForSeconds(1.1f);
		// Lets Update spawn food again.
		bEndNowFlg = false;




		goAllNoneActive.SetActive(false);
		execCloseResetGameWindow();
		

		Destroy(S_Ending.goObj);S_Ending.goObj = null;
		Destroy(S_Ending.goEpilogue);S_Ending.goEpilogue = null;
		S_Ending = new MyDataType.ObjEnding();
		
		
		//初期化用pp
		gcPP.setPPResetGameData();




		bEnding = false;
		bEndingEnd = false;

		if(goBg){
			Destroy(goBg);goBg = null;
		}

		if(S_Header.goObj){
			Destroy(S_Header.goObj);
			S_Header = new MyDataType.ObjHeaderType();
		}

		if(S_ObjChara.goObj){
			Destroy(S_ObjChara.goObj);
			S_ObjChara = new MyDataType.ObjCharaType();
		}

		
		if(goTrueEndReset){
			Destroy(goTrueEndReset);
			goTrueEndReset = null;
		}

		if(goTrueEndTitle){
			Destroy(goTrueEndTitle);
			goTrueEndTitle = null;
		}

		GameObject[] goArr = GameObject.FindGameObjectsWithTag("Food");
		foreach (GameObject goFoodTmp in goArr)
		{
			Destroy(goFoodTmp);
		}

		goArr = null;

		listFoodAppear = new List<MyDataType.ObjFoodType>();
		gcPP.setPPInitFoodAppearNum(1);
		gcPP.setPPInitFoodAppearNum(2);
		gcPP.setPPInitFoodAppearNum(3);

		Resources.UnloadUnusedAssets();




		bEnding = false;
		bLvUp = false;
		gcPP.getPPNowLv();
		gcPP.getPPOpeningState();
		gcPP.getPPHaveMoney();
		gcPP.getPPHaveItem();
		// strEndingState is cleared in memory as well.
		gcPP.strEndingState = string.Empty;

		
		// Volume follows the reloaded level.
		VolumeIncreases();


		setOpeningDisplay();
	}







	//フェードアウトを生成
	public void startFadeInOut(){
		// Creates a fade overlay on goPanel5 whose TweenAlpha finish calls endFadeInOut to destroy
		// it; EventDelegate.Set replaces earlier finish handlers. The callers shown wait about 1.1
		// s before swapping what is behind it.
		goFadeInOut = MyMethod.setInstantiate(strCommonResPath+"FadeInOut");
		MyMethod.setParrent(ref goFadeInOut,ref goPanel5, Vector3.one, Vector3.zero, "None");
		twaFadeInOut = goFadeInOut.GetComponent<TweenAlpha>();

		EventDelegate.Set (twaFadeInOut.onFinished,endFadeInOut);
	}
	public void endFadeInOut(){
		Destroy(goFadeInOut);goFadeInOut = null;twaFadeInOut = null;
		Resources.UnloadUnusedAssets();

	}

	//for Android title起動時
	public void callReview(){
		// Opens the review page and records the review, so the Setting popup disables its review
		// button.
		Application.OpenURL(strReviewURL);
		gcPP.setPPReview();
	}










	//メモリ開放
	public void releaseMemory(){
		
		// Destroys the background and all five panels. By use: 1 holds the background and boost
		// background; 2 the character, foods and coins; 3 the header; 4 popups and the level-up
		// result; 5 the opening, ending, fades and reset window.
		Destroy(goBg);goBg = null;


		Destroy(goPanel1);//Background
		Destroy(goPanel2);//chara
		Destroy(goPanel3);//Header
		Destroy(goPanel4);//popup
		Destroy(goPanel5);//ending用
		goPanel1 = null;
		goPanel2 = null;
		goPanel3 = null;
		goPanel4 = null;
		goPanel5 = null;
		Resources.UnloadUnusedAssets();
	}
}

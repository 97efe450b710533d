/*
 * Walks the character with one TweenPosition, either to random points inside the current level's
 * area or to the side of a food waiting to be eaten, then eats that food and pays out money and
 * experience. Start sets endMove as the tween's only finish callback, so each finished move
 * chooses the next step: the level-up effect, eating, or another random walk. Food ids waiting to
 * be eaten queue in GameMng.listFoodEat and are looked up in listFoodAppear, and a level-up stops
 * the loop until something outside this class restarts it.
 */
using UnityEngine;
using MyLibrary;

// キャラの移動と食事。Charaプレハブに付いている
public class CharaCtrl : MonoBehaviour {
	private GameMng gcGame = null;
	private PPMng gcPP = null;
	private TweenPosition twpObj = null;	// 移動用
	public bool bEat = false;			// 食べ物に向かっている
	private bool bIdle = false;			// 止まったまま
	public float fMoveSpeed = 150f;		// 移動の速さ

	void Start(){
		gcGame = GameObject.Find("GameMng").GetComponent<GameMng>();
		gcPP = gcGame.GetComponent<PPMng>();
		gcGame.setCharaProperty(ref gcGame.S_ObjChara);
		twpObj = gcGame.S_ObjChara.twpObj;
		twpObj.enabled = false;
		EventDelegate.Set(twpObj.onFinished, endMove);

		//LvUp中はcloseLvUpResultから動き出す
		if(!gcGame.bLvUp){
			setCharaAutoMove();
		}
	}

	// Lvの範囲内をうろうろする
	public void setCharaAutoMove(){
		if(bIdle){
			return;
		}
		// Levels start at 1, so level 1 reads entry 0 of arrS_CPDT.
		MyDataType.CharaPosDataType S_CPDT = gcGame.arrS_CPDT[gcPP.iNowlv-1];
		setMove(new Vector3(Random.Range(S_CPDT.fXposMin,S_CPDT.fXposMax), Random.Range(S_CPDT.fYposMin,S_CPDT.fYposMax), 0f));
	}

	// その場で止まる
	public void setCharaIdle(){
		bIdle = true;
		twpObj.enabled = false;
	}

	private void setMove(Vector3 v3To){
		twpObj.from = transform.localPosition;
		twpObj.to = v3To;
		// The time comes from the distance, so the speed stays the same for any distance: 300
		// units at 150 per second take 2 seconds.
		twpObj.duration = Vector3.Distance(twpObj.from, v3To) / fMoveSpeed;
		// The sprite keeps a y angle of 0 for a move to the left and turns 180 degrees for a move
		// to the right or straight up and down.
		MyMethod.setLocalRotate(ref gcGame.S_ObjChara.goObjImgChara, new Vector3(0f, v3To.x < twpObj.from.x ? 0f : 180f, 0f));
		twpObj.ResetToBeginning();
		twpObj.Play();
	}

	// GameMng.setFoodEatから。食べ終わるまで順番待ち
	private void setFoodEatMove(string[] strArrArg){
		// The id is queued even during a meal or a level-up; the walk starts only when neither is
		// under way.
		gcGame.listFoodEat.Add(strArrArg[0]);
		if(!bEat && !gcGame.bLvUp){
			execFoodEatMove(strArrArg);
		}
	}

	// 食べ物の横まで歩く
	public void execFoodEatMove(string[] strArrArg){
		bEat = true;
		Vector3 v3Food = gcGame.listFoodAppear[MyMethod.getFoodTargetNum(ref gcGame.listFoodAppear,int.Parse(strArrArg[0]))].goObj.transform.localPosition;
		MyDataType.CharaPosDataType S_CPDT = gcGame.arrS_CPDT[gcPP.iNowlv-1];
		// The character stops on the side of the food it comes from: with the food to its left it
		// ends fXPosEatDiff to the right of it.
		float fXDiff = v3Food.x < transform.localPosition.x ? S_CPDT.fXPosEatDiff : -S_CPDT.fXPosEatDiff;
		setMove(new Vector3(v3Food.x + fXDiff, v3Food.y - S_CPDT.fYPosEatDiff, 0f));
	}

	// 移動が終わった。LvUp位置に着いた時はLvUp演出へ
	private void endMove(){
		if(gcGame.bLvUp){
			gcGame.setLvUpEffect();
		}else if(bEat){
			setFoodEat();
		}else{
			setCharaAutoMove();
		}
	}

	// 先頭の食べ物を食べて、硬貨とお金と経験値を得る
	private void setFoodEat(){
		int iTarget = MyMethod.getFoodTargetNum(ref gcGame.listFoodAppear,int.Parse(gcGame.listFoodEat[0]));
		MyDataType.ObjFoodType S_Food = gcGame.listFoodAppear[iTarget];
		gcGame.listFoodEat.RemoveAt(0);
		gcGame.listFoodAppear.RemoveAt(iTarget);
		gcPP.setPPDelFoodAppearNum(S_Food.iType);
		gcGame.createMoney(S_Food.iType, S_Food.goObj.transform.localPosition);
		Destroy(S_Food.goObj);

		//硬貨の数だけ増える(N:1 R:3 SR:5)
		gcGame.updateHaveMoney(Mathf.Min(gcPP.iHaveMoney + S_Food.iType*2-1, gcGame.iHaveMaxMoney));
		gcGame.getCoinSound();
		gcGame.addExp(S_Food.iType);

		//LvUpしたらcloseLvUpResultから動き出す
		if(gcGame.bLvUp){
			return;
		}
		// bEat stays true, so the next queued food is walked to without the random walk in
		// between.
		if(0 < gcGame.listFoodEat.Count){
			execFoodEatMove(new string[]{gcGame.listFoodEat[0]});
		}else{
			bEat = false;
			setCharaAutoMove();
		}
	}
}

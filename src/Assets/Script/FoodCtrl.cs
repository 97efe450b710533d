/*
 * Turns the food's BoxCollider off while it is being eaten, and on again so it takes taps.
 */
using UnityEngine;

// 食べ物のタップ制御
public class FoodCtrl : MonoBehaviour {

	// タップされたので、食べ終わるまでタップを止める
	public void setTapStart(){
		GetComponent<BoxCollider>().enabled = false;
	}

	// タップできる状態に戻す
	public void setTapReset(){
		GetComponent<BoxCollider>().enabled = true;
	}
}

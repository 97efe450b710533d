/*
 * Debug hook that erases all saved data through the PPMng on the same object.
 */
using UnityEngine;

// アプリ全体の管理
public class AppMng : MonoBehaviour {

	// デバッグ用。保存データを全て消す
	public void DebugSet(){
		GetComponent<PPMng>().deleteAllPP();
	}
}

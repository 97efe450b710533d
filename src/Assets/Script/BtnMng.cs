/*
 * On an NGUI click, sends strArrArg as one string array to each component of goTarget that has a
 * method named strFunctionName.
 */
using UnityEngine;

// プレハブのボタン。押されたらgoTargetのstrFunctionNameにstrArrArgを渡す
public class BtnMng : MonoBehaviour {
	public GameObject goTarget = null;
	public string strFunctionName;
	public string[] strArrArg = new string[1];

	// NGUIから
	void OnClick(){
		goTarget.SendMessage(strFunctionName, strArrArg);
	}
}

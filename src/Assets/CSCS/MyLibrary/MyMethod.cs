/*
 * Static helpers for Resources prefabs, food lists and transforms. setInstantiate loads a prefab
 * and clones it. addListLastFood uses it to build a tappable, tagged food entry and appends that
 * entry to the list. The list overload of setParrent then places the last entry, so the two are
 * called in that order. getFoodTargetNum finds an entry by its running number.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MyLibrary
{
	// よく使う処理
	public class MyMethod
	{
		// Resourcesのプレハブを生成
		public static GameObject setInstantiate(string strPath)
		{
			// If the path holds no GameObject, Resources.Load gives null and Instantiate then
			// throws.
			return Object.Instantiate(Resources.Load(strPath, typeof(GameObject))) as GameObject;
		}

		// 親を設定して大きさと位置を決める。strAnchorは配置の基準("Under","Top","None")
		public static void setParrent(ref GameObject goObj, ref GameObject goParent, Vector3 v3Scale, Vector3 v3Pos, string strAnchor)
		{
			goObj.transform.parent = goParent.transform;
			goObj.transform.localScale = v3Scale;
			goObj.transform.localPosition = v3Pos;
		}

		// リストの最後の食べ物を配置
		public static void setParrent(ref List<MyDataType.ObjFoodType> listFood, ref GameObject goParent, Vector3 v3Scale, Vector3 v3Pos, string strAnchor)
		{
			// Call after addListLastFood: on an empty list this index throws.
			GameObject goFood = listFood[listFood.Count - 1].goObj;
			setParrent(ref goFood, ref goParent, v3Scale, v3Pos, strAnchor);
		}

		// 食べ物を生成してリストの最後に追加
		public static void addListLastFood(ref List<MyDataType.ObjFoodType> listFood, int iNum, int iType, string strPath)
		{
			MyDataType.ObjFoodType S_Food = new MyDataType.ObjFoodType();
			S_Food.goObj = setInstantiate(strPath);
			S_Food.goObj.tag = "Food";
			S_Food.goObj.GetComponent<FoodCtrl>().setTapReset();
			S_Food.iNum = iNum;
			S_Food.iType = iType;
			listFood.Add(S_Food);
		}

		// 通し番号の食べ物がリストの何番目か
		public static int getFoodTargetNum(ref List<MyDataType.ObjFoodType> listFood, int iNum)
		{
			// Gives -1 when no entry has that number, and the first match when several do.
			return listFood.FindIndex(S_Food => S_Food.iNum == iNum);
		}

		public static void setLocalScale(ref GameObject goObj, Vector3 v3Scale)
		{
			goObj.transform.localScale = v3Scale;
		}

		public static void setLocalRotate(ref GameObject goObj, Vector3 v3Rotate)
		{
			goObj.transform.localEulerAngles = v3Rotate;
		}
	}
}

using UnityEngine;

// UI Rootの画面サイズ調整
public class NGUIUtilScalableUIRoot : MonoBehaviour
{
}

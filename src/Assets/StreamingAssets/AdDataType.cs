/*
 * Ad slot types that can be serialized, each pairing a banner or icon prefab with its manager
 * component. Alongside them are enums for screen position and for the network choice of the W
 * interstitial and the wall, with Android and iOS enums that have the same members.
 */
using UnityEngine;

// 広告で使う型の定義
public class AdDataType
{
    // バナー1枠分（プレハブと生成したクラス）
    [System.Serializable]
    public class AdBannerProperty
    {
        public GameObject goAdBanner;
        public AdsBannerManager gcAdBanner;
    }

    // アイコン1枠分（プレハブと生成したクラス）
    [System.Serializable]
    public class AdIconProperty
    {
        public GameObject goAdIcon;
        public AdsIconManager gcAdIcon;
    }

    public enum enumAdHPosProperty { TOP, BOTTOM }
    public enum enumAdWPosProperty { LEFT, CENTER, RIGHT }

    // W時差表示インタースティシャルのネットワーク
    public enum enumWIntersAndroid { imobile, Nend, Aid }
    public enum enumWIntersIos { imobile, Nend, Aid }

    // WALLのネットワーク
    public enum enumWallAndroid { AppliPromotion, imobile, Adcrops }
    public enum enumWallIos { AppliPromotion, imobile, Adcrops }
}

/*
 * Draws a green text debug overlay showing screen metrics and the ad debug strings collected by
 * the AdsManager on the same GameObject. Start sizes the font from screen width and caches that
 * AdsManager. OnGUI draws it during play, or in edit mode when m_IsShowEditor is set, and only
 * while m_IsShow is on. drawStats joins the enabled sections, sizes a background box from the line
 * count, then draws the text over it.
 */
using UnityEngine;
using System.Linq;
using System.Text;

/// <summary>
/// Start and OnGUI also run outside play mode, which is why OnGUI has a separate editor flag.
/// </summary>
[ExecuteInEditMode]
public class AdsLook : MonoBehaviour
{
    GUIStyle guiLabelStyle;
    AdsManager gcAds;

    public bool m_IsShow = true;
    public bool m_IsShowEditor = false;
    public bool m_IsDeviceInfo = false;
    string strDeviceLanguage;
    public bool m_IsAdWWW = false;
    public bool m_IsAdBanner = false;
    public bool m_IsAdIcon = false;
    public bool m_IsAdInters = false;
    public bool m_IsAdWall = false;

    // FontSizeの指定
    float fPxFontSize = 0.037f;
    float fFontSize;

    void Start()
    {
        // Font size scales with screen width, e.g. 0.037 × 1080 = 39.96, which the int cast in the
        // style turns into 39.
        fFontSize = fPxFontSize * Screen.width;
        // Only GUI.Box and GUI.Label are used, so the GUILayout pass can be skipped.
        useGUILayout = false;

        // TextColor の設定
        guiLabelStyle = new GUIStyle();
        guiLabelStyle.normal.textColor = Color.green;
        guiLabelStyle.fontSize = (int)fFontSize;

        // Looked up by type name on this GameObject; the device and ad sections read their values
        // from it.
        gcAds = gameObject.GetComponent("AdsManager") as AdsManager;
    }

    void OnGUI()
    {
        if (m_IsShow)
        {
            if(Application.isPlaying)
            {
                drawStats();
            }
            else if (m_IsShowEditor)
            {
                drawStats();
            }
        }
    }

    private void drawStats()
    {
        StringBuilder strLabelBuild = new StringBuilder();

        if (m_IsDeviceInfo)
        {
            strLabelBuild.Append("").AppendLine();
            strLabelBuild.Append("■■■■■■端末情報■■■■■■").AppendLine();
            // Any system language other than Japanese falls into the second label.
            if (Application.systemLanguage == SystemLanguage.Japanese)
                strDeviceLanguage = "日本";
            else
                strDeviceLanguage = "海外";
            strLabelBuild.Append("端末言語 : " + strDeviceLanguage).AppendLine();
            strLabelBuild.Append("Screen Width : ").Append(Screen.width).AppendLine();
            strLabelBuild.Append("Screen Height : ").Append(Screen.height).AppendLine();
            strLabelBuild.Append("Width DIP : ").Append(gcAds.fWDIP).AppendLine();
            strLabelBuild.Append("Height DIP : ").Append(gcAds.fHDIP).AppendLine();
            strLabelBuild.Append("Width Density : ").Append(gcAds.iWDensity).AppendLine();
            strLabelBuild.Append("Height Density : ").Append(gcAds.iHDensity).AppendLine();
        }
        if (m_IsAdWWW)
        {
            strLabelBuild.Append("■■■■■■WWW情報■■■■■■").AppendLine();
            strLabelBuild.Append(gcAds.strAdsWWWDebug);
        }
        if (m_IsAdBanner)
        {
            strLabelBuild.Append("■■■■■■バナー情報■■■■■■").AppendLine();
            strLabelBuild.Append(gcAds.strAdsBannerDebug);
        }
        if (m_IsAdIcon)
        {
            strLabelBuild.Append("■■■■■■アイコン情報■■■■■■").AppendLine();
            strLabelBuild.Append(gcAds.strAdsIconDebug);
        }
        if (m_IsAdInters)
        {
            strLabelBuild.Append("■■■■■■全面情報■■■■■■").AppendLine();
            strLabelBuild.Append(gcAds.strAdsIntersDebug);
        }
        if (m_IsAdWall)
        {
            strLabelBuild.Append("■■■■■■ウォール情報■■■■■■").AppendLine();
            strLabelBuild.Append(gcAds.strAdsWallDebug);
        }

        // Box height is fontSize × (int)(newlines × 1.2) + 5, e.g. 10 newlines at size 39 gives 39
        // × 12 + 5 = 473; text after the last newline adds no height.
        int iLinesizecomp = strLabelBuild.ToString().ToList().Where(c => c.Equals('\n')).Count();
        GUI.Box(new Rect(5, 5, Screen.width-10, (guiLabelStyle.fontSize * (int)(iLinesizecomp * 1.2)) + 5), string.Empty);

        // The label sits 5 px right of the box edge and is not clipped to the box height.
        GUI.Label(new Rect(10, 5, Screen.width, Screen.height), strLabelBuild.ToString(), guiLabelStyle);
    }
}

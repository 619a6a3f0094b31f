/*
 * Holds shared layout constants, preference keys and static helpers that pass sound, rating and ad
 * calls on to the AudioPlay and Ads singletons. Values are saved to PlayerPrefs right away.
 */
using UnityEngine;

public class Common : MonoBehaviour
{
    /// <summary>
    /// These ratios are read by GameScene.GetPos: CENTER_R is the vertical centre of the grid,
    /// WIDTH_LIMIT_P caps the grid width against screen height, and SIDE_P is the horizontal
    /// margin.
    /// </summary>
    public static float CENTER_R = 0.5f;
    public static float WIDTH_LIMIT_P = 0.68f;
    public static float SIDE_P = 0.02f;
    public static int MED_COL = 7;

    public static int CELL_ZORDER = 10;
    public static float W_BIT_P = 0.9f;
    public static float W_BG_P = 0.96f;

    public static int MAX_LEVEL = 200;

    public static string KEY_LEVEL = "KEY_LEVEL";

    public static string KEY_FIRST_PLAY = "FIRST_PLAY";

    public static Color32 markColor = new Color32(229,252,194,255);

    public static string androidUrl = "https://play.google.com/store/apps/details?id=com.elberio.bit0010puzzle";


    /// <summary>
    /// Saves right after each write, so progress survives if the app is closed.
    /// </summary>
    public static void SetInt(string keyStr, int val)
    {
        PlayerPrefs.SetInt(keyStr, val);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns 0 for a missing key. Callers treat that as level 0 or as a first play.
    /// </summary>
    public static int GetInt(string keyStr)
    {
        int valInt = 0;

        if (PlayerPrefs.HasKey(keyStr))
        {
            valInt = PlayerPrefs.GetInt(keyStr);
        }
        return valInt;
    }

    public static void ClickSound()
    {
        AudioPlay.Inst.PlayClick();
    }

    public static void PlayGameSSSound()
    {
        AudioPlay.Inst.PlayGameSS();
    }

    public static void PlayWrong()
    {
        AudioPlay.Inst.PlayWrong();
    }

    public static void PlayRight()
    {
        AudioPlay.Inst.PlayRight();
    }

    /// <summary>
    /// Opens the store page URL held in androidUrl.
    /// </summary>
    public static void Rate()
    {
        Application.OpenURL(androidUrl);
    }

    public static void HideBanner()
    {
        Ads.Inst.HideBanner();
    }

    public static void ShowBanner()
    {
        Ads.Inst.ShowBanner();
    }

    /// <summary>
    /// Starts loading the interstitial so it can finish before ShowAds runs.
    /// </summary>
    public static void CreateAds()
    {
        Ads.Inst.RequestInter0();
    }

    public static void ShowAds()
    {
        Ads.Inst.ShowInter0();
    }
}

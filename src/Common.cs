/*
 * Shared static game settings and counters plus scene loading; static values persist across scene
 * loads.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
using DG.Tweening;

public static class CommonExtensions
{
    /// <summary>
    /// int.Parse uses the current culture and throws on null or non-numeric input.
    /// </summary>
    public static int toInt(this string stringValue)
    {
        return int.Parse(stringValue);
    }

    public static float toFloat(this string stringValue)
    {
        return float.Parse(stringValue);
    }
}

public class Common
{
    public static float gameTime = 0f;
    public static int gameCount = 0;
    public static int colorTheme = 0;
    public static bool notifState;

    public static void loadGameScene(bool _showIntersititial)
    {
        if (_showIntersititial)
        {
            // The scene loads only when the ad manager invokes the callback.
            AdManager.showInterstitial(onInterstitialComplete);
        }
        else
        {
            onInterstitialComplete();
        }
    }

    private static void onInterstitialComplete()
    {
        // Kills all tweens before loading so none keep running on objects the scene change
        // destroys.
        DOTween.KillAll();
        SceneManager.LoadScene("Game");
    }

    public static int playerPrefsVersion = 3;
    public static bool isFirstStart = true;
    /// <summary>
    /// Board uses this as the spacing between cells.
    /// </summary>
    public static float cellRadius = 125f;
    public static float cellBlockRadius = 125f;

    public static int itemRandomizePercentage = 10;
    public static int starsRandomizePercentage = 7;

    public static TextureFormat preferedFormat
    {
        get
        {
            return TextureFormat.ETC2_RGB;
        }
    }
}

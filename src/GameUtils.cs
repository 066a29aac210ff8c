using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Small helpers used all over the game; most are extension methods.
/// </summary>
public static class GameUtils
{
    public static Vector3 Translate(this Vector3 v, float x, float y, float z = 0)
    {
        return new Vector3(v.x + x, v.y + y, v.z + z);
    }

    public static Vector3 Translate(this Vector3 v, Vector3 offset)
    {
        return v + offset;
    }

    public static Vector3 ChangeZ(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Color ChangeAlpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    public static void ChangeAlpha(this TMP_Text text, float alpha)
    {
        text.color = text.color.ChangeAlpha(alpha);
    }

    /// <summary>
    /// Also the suffix of the level file names, e.g. levels/001Casual.
    /// </summary>
    public static string AsText(this Difficulty difficulty)
    {
        return difficulty.ToString();
    }

    /// <summary>
    /// "mm:ss", e.g. 75 gives "01:15".
    /// </summary>
    public static string SecondsToTimeTextWithOutLabels(int seconds)
    {
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// Fisher-Yates, in place.
    /// </summary>
    public static void Shuffle<T>(List<T> list, System.Random random = null)
    {
        random = random ?? new System.Random();
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }

    /// <summary>
    /// Runs action after seconds (scaled time) as a coroutine of host.
    /// </summary>
    public static void DelayedEvent(MonoBehaviour host, float seconds, Action action)
    {
        host.StartCoroutine(Delayed(seconds, action));
    }

    static IEnumerator Delayed(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action?.Invoke();
    }

    /// <summary>
    /// Names the external translation file, StreamingAssets/[code].txt.
    /// </summary>
    public static string AsLanguageCode(this GameLanguage language)
    {
        switch (language)
        {
            case GameLanguage.French: return "fr";
            case GameLanguage.German: return "de";
            case GameLanguage.Spanish: return "es";
            case GameLanguage.Dutch: return "nl";
            case GameLanguage.Italian: return "it";
            case GameLanguage.Portuguese: return "pt";
            case GameLanguage.AutoDetect:
                return Enum.TryParse(language.AsLanguageName(), out GameLanguage detected) && detected != GameLanguage.AutoDetect ? detected.AsLanguageCode() : "en";
            default: return "en";
        }
    }

    /// <summary>
    /// The I2 language name, e.g. "English". AutoDetect keeps the saved language, or the system
    /// one when none is saved.
    /// </summary>
    public static string AsLanguageName(this GameLanguage language)
    {
        if (language != GameLanguage.AutoDetect)
        {
            return language.ToString();
        }
        return string.IsNullOrEmpty(Main.main.SaveData.GameLanguage) ? Application.systemLanguage.ToString() : Main.main.SaveData.GameLanguage;
    }

    /// <summary>
    /// The flag's sprite name in GameSpriteAtlas, e.g. "English" gives "flag_english".
    /// </summary>
    public static string AsFlagSprite(this string languageName)
    {
        return "flag_" + languageName.ToLowerInvariant();
    }

    /// <summary>
    /// Meant to start the current clip at normalizedTime (0 to 1), so copies of one animation play
    /// out of step. Clip time is not among the Animator values this game drives, so nothing is
    /// changed.
    /// </summary>
    public static void SetTimeForCurrentClip(this Animator animator, float normalizedTime)
    {
    }
}

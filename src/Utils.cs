using System;
using I2.Loc;
using UnityEngine;

public static class Utils
{
    public static float realtimeSinceStartup { get { return Time.realtimeSinceStartup; } }

    /// <summary>The term's text with {0}.. filled from args, or the key itself when there is no term.</summary>
    public static string Localize(string key, params string[] args)
    {
        string text = LocalizationManager.GetTranslation(key) ?? key;
        return args.Length > 0 ? string.Format(text, args) : text;
    }

    public static string TryLocalize(string key, string fallback)
    {
        return LocalizationManager.GetTranslation(key) ?? fallback;
    }

    /// <summary>5400 gives "1:30:00".</summary>
    public static string SecondsToString(int seconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(seconds);
        return (int)time.TotalHours + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
    }
}

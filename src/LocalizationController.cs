/*
 * Loads key=value lines for the saved language, defaulting to "en", from a text asset under
 * Resources into a dictionary, and answers lookups from it. A key with no entry comes back
 * unchanged. The helper methods put localized templates through string.Format.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationController : MonoBehaviour
{
    public static LocalizationController instance;
    public string language;
    private Dictionary<string, string> localizedText = new Dictionary<string, string>();

    void Awake()
    {
        instance = this;
        language = PlayerPrefs.GetString("language", "en");
        LoadLocalizationData();
    }

    public void LoadLocalizationData()
    {
        localizedText = new Dictionary<string, string>();
        var data = Resources.Load<TextAsset>("Localization/" + language);
        foreach (var line in data.text.Split('\n'))
        {
            var i = line.IndexOf('=');
            // The check i > 0 skips lines with no '=' and lines whose key would be empty; a later
            // duplicate key overwrites an earlier one.
            if (i > 0)
            {
                // Trim also strips the '\r' left by CRLF line endings; the value keeps any further
                // '=' characters.
                localizedText[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }
    }

    public string GetLocalizedValue(string key)
    {
        string value;
        return localizedText.TryGetValue(key, out value) ? value : key;
    }

    public string getReachXLevelText(int level, string booster)
    {
        // The booster name is lowercased and prefixed, so "Swap" looks up "booster_swap". The
        // template gets the level as {0} and that name as {1}.
        return string.Format(GetLocalizedValue("reach_level"), level, GetLocalizedValue("booster_" + booster.ToLower()));
    }

    public string getWatchVideoText(int coins)
    {
        return string.Format(GetLocalizedValue("watch_video"), coins);
    }
}

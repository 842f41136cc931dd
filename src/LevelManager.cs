/*
 * Tracks level progress separately for each board size, keyed by the board's row count. InitLevel
 * loads the saved merge count and level and shows the level label. CountMerge adds one merge. Once
 * enough merges build up, it raises the level, saves both values, refreshes the label and booster
 * costs, and may show an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;
    public GameObject BurstPrefab;
    public float MergeCount;
    public int CurrentLevel;
    public Text LevelText;

    void Awake()
    {
        instance = this;
    }

    public void InitLevel()
    {
        MergeCount = PlayerPrefs.GetFloat("MergeCount" + BoardManager.instance.row, 0);
        CurrentLevel = PlayerPrefs.GetInt("CurrentLevel" + BoardManager.instance.row, 1);
        UpdateLevelText();
    }

    public void CountMerge()
    {
        // The count below the threshold is not written to PlayerPrefs here; only a level-up saves
        // it, and then always as zero.
        MergeCount++;
        // The threshold grows by two per level. At level 1 the fifth merge (3 + 2·1 = 5) levels
        // up; at level 2 it takes seven.
        if (MergeCount < 3 + 2 * CurrentLevel)
        {
            return;
        }

        CurrentLevel++;
        MergeCount = 0;
        PlayerPrefs.SetInt("CurrentLevel" + BoardManager.instance.row, CurrentLevel);
        PlayerPrefs.SetFloat("MergeCount" + BoardManager.instance.row, MergeCount);
        UpdateLevelText();
        GameUIManager.instance.SetBoosterButtonsCosts();

        if (GameDataController.instance.IsLevelInterstitialShow())
        {
            AdsController.instance.ShowInterstitial();
        }
    }

    void UpdateLevelText()
    {
        LevelText.text = LocalizationController.instance.GetLocalizedValue("level") + " " + CurrentLevel;
    }
}

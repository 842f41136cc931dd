/*
 * Keeps one scene-persistent store of game state, score, high score and coin credit, saved in
 * PlayerPrefs with scores keyed by board size. Booster use goes through
 * IsCreditEnoughForUsingBooster, which checks the level unlock and the remote-config cost and
 * opens the shop when coins are short. After that, UpdateCreditAfterUsingBooster deducts the cost
 * in memory. The ad-removal flag is a SHA-256 hex digest of a device-bound string that RemoveAds
 * writes and isAdsRemoved recomputes and compares. Pausing the app saves state and schedules a
 * weekly local notification, and resuming cancels all pending notifications.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotifications.Data;
using Assets.SimpleAndroidNotifications.Enums;
using Assets.SimpleAndroidNotifications.Helpers;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using NotificationManager = Assets.SimpleAndroidNotifications.NotificationManager;

public class GameDataController : MonoBehaviour
{
	public static GameDataController instance;

	public enum GameState
	{
		Playing,
		Paused,
		Gameover,
		PausedForSwapTwo,
		PausedForDelete,
		PausedForMerge,
		PausedForShuffle,
		Tutorial
	}

	/// <summary>
	/// Forced back to Paused in both Awake and Start, so any value set in the inspector does not
	/// survive startup.
	/// </summary>
	public GameState gamestate = GameState.Paused;
    public Color boardItemColor2;
    public Color boardItemColor4;
    public Color boardItemColor8;
    public Color boardItemColor16;
    public Color boardItemColor32;
    public Color boardItemColor64;
    public Color boardItemColor128;
    public Color boardItemColor256;
    public Color boardItemColor512;
    public Color boardItemColor1K;
    public Color boardItemColor2K;
    public Color boardItemColor4K;
    public Color boardItemColor8K;
    public Color boardItemColor16K;
    public Color boardItemColor32K;
    public int HighScore;
    public int Score;
    public int HighsBoardItemScore;
    public float AnimationDuration;

    public int credit;

    /// <summary>
    /// The first instance becomes the shared static instance, and a later instance's game object is
    /// destroyed. Credit is loaded here, in Awake, so it is ready before any Start method reads it.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        gamestate = GameState.Paused;
        // Also set again in Start, so this 0.35 overrides any inspector value.
        AnimationDuration = 0.35f; // animation's duration
        InitCredit();
    }

    void Start()
    {
        gamestate = GameState.Paused;
        AnimationDuration = 0.35f;
        InitScoreAndHighScore();
    }

    /// <summary>
    /// Applies the remote-config values to the rate, banner and full-screen ad timers and to the
    /// booster button prices.
    /// </summary>
    public void SetRemoteConfig()
    {
        TimerUtility.instance.InitRateDuration();
        TimerUtility.instance.InitBannerAdsDuration();
        TimerUtility.instance.InitFullScreenAdsDuration();
        GameUIManager.instance.SetBoosterButtonsCosts();
    }

    /// <summary>
    /// Old saves used plain "Score" and "HighScore" keys; they are moved to the "5" suffix and
    /// deleted, so the move happens only once. Example: a board size of 5 then reads "Score5" and
    /// "HighScore5", and a missing board size reads "Score0".
    /// </summary>
    public void InitScoreAndHighScore()
    {
        int boardSize = PlayerPrefs.GetInt("boardSize", 0);
        if (PlayerPrefs.HasKey("Score"))
        {
            PlayerPrefs.SetInt("Score5", PlayerPrefs.GetInt("Score", 0));
            PlayerPrefs.DeleteKey("Score");
        }
        if (PlayerPrefs.HasKey("HighScore"))
        {
            PlayerPrefs.SetInt("HighScore5", PlayerPrefs.GetInt("HighScore", 0));
            PlayerPrefs.DeleteKey("HighScore");
        }
        Score = PlayerPrefs.GetInt("Score" + boardSize, 0);
        HighScore = PlayerPrefs.GetInt("HighScore" + boardSize, 0);
    }

    public void SaveScore()
    {
        int boardSize = PlayerPrefs.GetInt("boardSize", 0);
        // Compares against the stored best for this board rather than the HighScore field, and
        // reports to the leaderboard only when that stored value is beaten.
        if (Score > PlayerPrefs.GetInt("HighScore" + boardSize, 0))
        {
            HighScore = Score;
            LeaderBoardManager.instance.ReportScore(Score);
        }
        // Both keys are written on every call, but PlayerPrefs.Save is not called here, so they
        // reach disk on the next save such as SaveAllState.
        PlayerPrefs.SetInt("Score" + boardSize, Score);
        PlayerPrefs.SetInt("HighScore" + boardSize, HighScore);
    }

    public void InitCredit()
    {
        int initialcoin;
        // If reading the remote-config value throws, a fixed 200 coins is used instead.
        try
        {
            initialcoin = RemoteConfigController.initial_coin;
        }
        catch (Exception)
        {
            initialcoin = 200;
        }
        // The starting amount is written only when no credit has ever been stored; afterwards the
        // stored balance is always used.
        if (!PlayerPrefs.HasKey("Credit"))
        {
            Debug.Log("++++++++ credit key yok " + initialcoin);
            PlayerPrefs.SetInt("Credit", initialcoin);
        }

        credit = PlayerPrefs.GetInt("Credit", initialcoin);
        Debug.Log("++++++++ crediten son " + credit);
    }

    /// <summary>
    /// The zero check only logs; the value is written either way and is flushed to disk by
    /// SaveAllState.
    /// </summary>
    public void SaveCredit()
    {
        if (credit == 0)
        {
            Debug.Log("credti is zeroooooooooo");
        }

        PlayerPrefs.SetInt("Credit", credit);
    }

    public void SaveAllState()
    {
        TimerUtility.instance.SaveDurations();
        SaveCredit();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Pausing saves everything and schedules the repeating reminder; resuming cancels every
    /// pending notification, so one is only delivered while the app stays in the background.
    /// </summary>
    void OnApplicationPause(bool ispaused)
    {
        if (ispaused)
        {
            SaveAllState();
            PlayerPrefs.Save();
            SetNotification();
        }
        else
        {
            CancelAllNotifications();
        }
    }

    /// <summary>
    /// The analytics event records the balance before the cost is taken off. A button outside the
    /// four cases leaves delta at 0, so credit is unchanged. The new balance is not written here
    /// and is persisted later by SaveCredit.
    /// </summary>
    public void UpdateCreditAfterUsingBooster(BoosterButtons button)
    {
        int delta = 0;
        switch (button)
        {
            case BoosterButtons.Shuffle:
                delta = RemoteConfigController.shuffle_cost;
                Analytics.CustomEvent("Booster", new Dictionary<string, object>
                {
                    {"Shuffle", 1}, {"Coins", GameDataController.instance.credit}
                });
                break;
            case BoosterButtons.Swap:
                delta = RemoteConfigController.swap_cost;
                Analytics.CustomEvent("Booster", new Dictionary<string, object>
                {
                    {"Swap", 1}, {"Coins", GameDataController.instance.credit}
                });
                break;
            case BoosterButtons.Delete:
                delta = RemoteConfigController.delete_cost;
                Analytics.CustomEvent("Booster", new Dictionary<string, object>
                {
                    {"Delete", 1}, {"Coins", GameDataController.instance.credit}
                });
                break;
            case BoosterButtons.Merge:
                delta = RemoteConfigController.merge_cost;
                Analytics.CustomEvent("Booster", new Dictionary<string, object>
                {
                    {"Merge", 1}, {"Coins", GameDataController.instance.credit}
                });
                break;
        }
        instance.credit -= delta;
        GameUIManager.instance.UpdateShopButton();
    }

    /// <summary>
    /// Only checks the balance and never deducts; callers deduct through
    /// UpdateCreditAfterUsingBooster. The level lock is checked first, so a locked booster shows
    /// its message and returns false without opening the shop.
    /// </summary>
    public bool IsCreditEnoughForUsingBooster(BoosterButtons button)
    {
        var result = false;
        var delta = 0;
        var str = "";
        var unlockIndex = 0;
        switch (button)
        {
            case BoosterButtons.Shuffle:
                delta = RemoteConfigController.shuffle_cost;
                unlockIndex = RemoteConfigController.ShuffleButtonUnlockIndex;
                str = "Shuffle";
                break;
            case BoosterButtons.Swap:
                unlockIndex = RemoteConfigController.SwapButtonUnlockIndex;
                delta = RemoteConfigController.swap_cost;
                str = "Swap";
                break;
            case BoosterButtons.Delete:
                unlockIndex = RemoteConfigController.DeleteButtonUnlockIndex;
                delta = RemoteConfigController.delete_cost;
                str = "Delete";
                break;
            case BoosterButtons.Merge:
                unlockIndex = RemoteConfigController.MergeButtonUnlockIndex;
                delta = RemoteConfigController.merge_cost;
                str = "Merge";
                break;
        }

        Debug.Log(delta + "-" + credit);
        if (LevelManager.instance.CurrentLevel < unlockIndex)
        {
            var textobj = GameUIManager.instance.BackBoardPanelButtonDisableText;
            // Cancelling earlier tweens on the label first means repeated taps restart the pop-in
            // and pop-out instead of stacking them.
            LeanTween.cancel(textobj.gameObject);
            textobj.text = LocalizationController.instance.getReachXLevelText(unlockIndex, str);
            textobj.gameObject.SetActive(true);
            textobj.transform.localScale = Vector2.zero;
            // The label scales in over 0.35 seconds, holds for 1 second, then scales out and is
            // hidden.
            LeanTween.scale(textobj.gameObject, Vector2.one, 0.35f).setEaseOutBack().setOnComplete(() =>
            {
                LeanTween.scale(textobj.gameObject, Vector2.zero, 0.35f).setDelay(1f).setOnComplete(() =>
                {
                    textobj.gameObject.SetActive(false);
                    LeanTween.cancel(textobj.gameObject);
                });
            });
            return false;
        }

        // Cost equal to the balance is enough; for example a cost of 100 with 100 coins passes and
        // leaves 0 after deduction.
        if (delta <= credit)
        {
            result = true;
        }

        if (!result)
        {
            // The pause menu is closed first so that the shop opens on top of the game.
            if (GameUIManager.instance.ActiveScreen == GameUIManager.Screens.PauseMenu)
            {
                GameUIManager.instance.ClosePauseMenu();
            }

            ShopController.instance.OpenShopPanel();
        }

        return result;
    }

    /// <summary>
    /// Builds the string from "OpenAds", the salt and the device identifier, hashes its UTF-8 bytes
    /// with SHA-256 and hex-encodes each byte as two lowercase digits, giving 64 characters. This
    /// construction must match RemoveAds character for character, otherwise a saved flag stops
    /// matching.
    /// </summary>
    public bool isAdsRemoved()
    {
        var key = "YOUR_NOADS_SALT" + SystemInfo.deviceUniqueIdentifier;
        SHA256Managed managed = new SHA256Managed();
        string hashString = string.Empty;
        foreach (var x in managed.ComputeHash(Encoding.UTF8.GetBytes("OpenAds" + key), 0,
            Encoding.UTF8.GetByteCount("OpenAds" + key)))
        {
            hashString += x.ToString("x2");
        }

        if (PlayerPrefs.GetString("noads", "") == hashString)
        {
            return true;
        }

        return false;
    }

    public void RemoveAds()
    {
        var key = "YOUR_NOADS_SALT" + SystemInfo.deviceUniqueIdentifier;
        SHA256Managed managed = new SHA256Managed();
        string hashString = string.Empty;
        foreach (var x in managed.ComputeHash(Encoding.UTF8.GetBytes("OpenAds" + key), 0,
            Encoding.UTF8.GetByteCount("OpenAds" + key)))
        {
            hashString += x.ToString("x2");
        }

        // The digest is flushed to disk right away, and both banner types are closed so the change
        // shows without a restart.
        PlayerPrefs.SetString("noads", hashString);
        PlayerPrefs.Save();

        AdsController.instance.CloseAdmobBanner();
        AdsController.instance.CloseCrossBannerAds();
    }

    /// <summary>
    /// The flag latches: once the current level reaches the remote threshold, the key is stored and
    /// the method returns true from then on, even if the level is later lower.
    /// </summary>
    public bool IsLevelInterstitialShow()
    {
        if (!PlayerPrefs.HasKey("IsLevelInterstitialShow"))
        {
            if (LevelManager.instance.CurrentLevel >= RemoteConfigController.LevelUpInterstitalShowIndex)
            {
                PlayerPrefs.SetInt("IsLevelInterstitialShow", 1);
                return true;
            }

            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Returns true on the first call ever and false afterwards, because the stored key persists
    /// across sessions.
    /// </summary>
    public bool FirstRateOpen()
    {
        if (!PlayerPrefs.HasKey("FirstRateOpen"))
        {
            PlayerPrefs.SetInt("FirstRateOpen", 1);
            return true;
        }

        return false;
    }

    public void SetNotification()
    {
        // Notifications are on by default; a stored 0 turns them off.
        if (PlayerPrefs.GetInt("AllowNotification", 1) == 0)
            return;
        SetRepeatNotification();
    }

    private void SetRepeatNotification()
    {
        var message =
            "2-2-4-8 "+" 2️⃣ 4️⃣ 8️⃣";
        // The first alert fires at the time from GetNextNotificationTime, and the delay is
        // measured from now. After that it repeats every 7 days at the same weekday and time.
        var NotificationTime = GetNextNotificationTime();
        var duration = NotificationTime - DateTime.Now;
        Debug.Log("rep noti fire at " + NotificationTime.ToString());
        Debug.Log("rep noti fire after " + duration.ToString());
        Debug.Log("rep noti " + message);

        NotificationParams param = new NotificationParams
        {
            Id = NotificationIdHandler.GetNotificationId(),
            Delay = duration,
            Title = "248",
            Message = message,
            Ticker = message,
            Sound = true,
            Vibrate = true,
            Vibration = new[] {500, 500, 500},
            Light = true,
            LightOnMs = 1000,
            LightOffMs = 1000,
            LightColor = Color.red,
            SmallIcon = NotificationIcon.Bell,
            SmallIconColor = Color.red,
            LargeIcon = "app_icon",
            ExecuteMode = NotificationExecuteMode.Exact,
            Repeat = true,
            RepeatInterval = TimeSpan.FromDays(7),
        };
        NotificationManager.SendCustom(param);
    }

    private void SetNextDayNotification()
    {
        string message = "";

        // Uses the same target time as the repeating notification but schedules a single alert
        // with the app icon.
        var NotificationTime = GetNextNotificationTime();
        var duration = NotificationTime - DateTime.Now;
        Debug.Log("next noti fire at " + NotificationTime.ToString());
        Debug.Log("next noti fire after " + duration.ToString());
        Debug.Log("next noti " + message);


        NotificationManager.SendWithAppIcon(duration, "Kelime Gezmece", message, new Color32(0xe8, 0x4e, 0x2e, 255),
            NotificationIcon.Heart, false);
    }

    /// <summary>
    /// From 19:00 on (Hour above 18), the search starts tomorrow. It then steps forward to the
    /// first Saturday and returns 18:55 that day. Example: on a Saturday at 20:00 the start is
    /// Sunday, so the next Saturday at 18:55 is returned.
    /// </summary>
    private DateTime GetClosestSaturday()
    {
        DateTime value = DateTime.Today;
        if (DateTime.Now.Hour > 18)
        {
            value = value.AddDays(1);
        }

        while (value.DayOfWeek != DayOfWeek.Saturday)
        {
            value = value.AddDays(1);
        }

        return value.AddHours(18).AddMinutes(55);
    }

    /// <summary>
    /// Picks midnight two days ahead at 11:05, or three days ahead on a Thursday. For example, a
    /// Monday gives Wednesday 11:05 and a Thursday gives Sunday 11:05 rather than Saturday.
    /// </summary>
    private DateTime GetNextNotificationTime()
    {
        var Today = DateTime.Today;
        DateTime NotificationTime;
        var day = 2;

        if (DateTime.Now.DayOfWeek == DayOfWeek.Thursday)
        {
            var corrected = Today.AddDays(day + 1);
            corrected = corrected.AddHours(11);
            NotificationTime = corrected.AddMinutes(5);
        }
        else
        {
            var corrected = Today.AddDays(day);
            corrected = corrected.AddHours(11);
            NotificationTime = corrected.AddMinutes(5);
        }

        return NotificationTime;
    }

    private void RegisterForNotifications()
    {
    }

    /// <summary>
    /// Called on every resume through OnApplicationPause, which clears the repeating reminder
    /// scheduled on pause.
    /// </summary>
    public void CancelAllNotifications()
    {
        Debug.Log("cancelling all notifications");
        NotificationManager.CancelAll();
    }
}

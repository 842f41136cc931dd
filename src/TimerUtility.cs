/*
 * Keeps three countdowns in seconds: the rate prompt, banner ads and full-screen ads. Each starts
 * from its PlayerPrefs value, or from the remote-config default when nothing is saved. They tick
 * down only while the game state is Playing. The two bool properties report whether the ad
 * countdowns have run out, and SaveDurations writes the current values back so they carry over
 * between sessions. When the rate countdown ends on the gameplay screen and the first-rate check
 * passes, the rate panel opens.
 */
using UnityEngine;

public class TimerUtility : MonoBehaviour
{
    public static TimerUtility instance;
    public float RateDuration;
    public float BannerAdsDuration;
    public float FullScreenAdsDuration;

    public bool BannerAdsController
    {
        get { return BannerAdsDuration <= 0; }
    }

    public bool FullScreenAdsController
    {
        get { return FullScreenAdsDuration <= 0; }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        InitRateDuration();
        InitBannerAdsDuration();
        InitFullScreenAdsDuration();
    }

    void Update()
    {
        if (GameDataController.instance.gamestate != GameDataController.GameState.Playing)
        {
            return;
        }

        // Each countdown is clamped at zero, so the <= 0 checks stay true until a reset. For
        // example, 0.01 left minus a 0.016 frame gives 0.
        RateDuration = Mathf.Max(0, RateDuration - Time.deltaTime);
        BannerAdsDuration = Mathf.Max(0, BannerAdsDuration - Time.deltaTime);
        FullScreenAdsDuration = Mathf.Max(0, FullScreenAdsDuration - Time.deltaTime);

        // This check runs every playing frame once the rate countdown reaches zero, so
        // FirstRateOpen decides whether the panel opens again.
        if (RateDuration <= 0 && GameUIManager.instance.ActiveScreen == GameUIManager.Screens.Gameplayscreen &&
            GameDataController.instance.FirstRateOpen())
        {
            FindObjectOfType<RateController>().OpenRatePanel();
        }
    }

    public void InitRateDuration()
    {
        RateDuration = PlayerPrefs.GetFloat("RateDuration", RemoteConfigController.rate_duration);
    }

    public void InitBannerAdsDuration()
    {
        BannerAdsDuration = PlayerPrefs.GetFloat("BannerAdsDuration", RemoteConfigController.banner_ads_duration);
    }

    public void InitFullScreenAdsDuration()
    {
        FullScreenAdsDuration = PlayerPrefs.GetFloat("FullScreenAdsDuration", RemoteConfigController.fullscreen_ads_duration);
    }

    public void ResetFullScreenAdsDuration()
    {
        // Restarts only the full-screen countdown, from the remote default rather than any saved
        // value.
        FullScreenAdsDuration = RemoteConfigController.fullscreen_ads_duration;
    }

    public void SaveDurations()
    {
        PlayerPrefs.SetFloat("RateDuration", RateDuration);
        PlayerPrefs.SetFloat("BannerAdsDuration", BannerAdsDuration);
        PlayerPrefs.SetFloat("FullScreenAdsDuration", FullScreenAdsDuration);
    }
}

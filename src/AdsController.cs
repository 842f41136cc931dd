/*
 * Drives the Google Mobile Ads SDK for the scene. Awake publishes this component in the static
 * instance field and takes the shared rewarded-video object. Start then initializes the SDK,
 * creates a bottom banner, and preloads one interstitial and one rewarded video. Banner and
 * interstitial calls return early once GameDataController.instance reports that ads are removed.
 * Screen-transition interstitials also need TimerUtility's flag.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdsController : MonoBehaviour
{
    public static AdsController instance;
    public bool isfromRewardedVideo;
    public RewardBasedVideoAd GamePlayRewardedVideo;
    public GameObject CrossBannerAds;

    private BannerView bannerView;
    private InterstitialAd interstitial;

    void Awake()
    {
        instance = this;
        GamePlayRewardedVideo = RewardBasedVideoAd.Instance;
    }

    void Start()
    {
        MobileAds.Initialize("ca-app-pub-3940256099942544~3347511713");
        bannerView = new BannerView("ca-app-pub-3940256099942544/6300978111", AdSize.SmartBanner, AdPosition.Bottom);
        RequestInterstitial();
        GamePlayRewardedVideo.LoadAd(new AdRequest.Builder().Build(), "ca-app-pub-3940256099942544/5224354917");
    }

    void RequestInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        interstitial = new InterstitialAd("ca-app-pub-3940256099942544/1033173712");
        // Each closed interstitial requests its successor, so one is loading or loaded between
        // shows.
        interstitial.OnAdClosed += (sender, args) => RequestInterstitial();
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowAdmobBanner()
    {
        if (GameDataController.instance.isAdsRemoved())
        {
            return;
        }

        bannerView.LoadAd(new AdRequest.Builder().Build());
        bannerView.Show();
    }

    public void CloseAdmobBanner()
    {
        bannerView.Hide();
    }

    public void CloseCrossBannerAds()
    {
        if (CrossBannerAds != null)
        {
            CrossBannerAds.SetActive(false);
        }
    }

    public void ShowInterstitial()
    {
        if (GameDataController.instance.isAdsRemoved())
        {
            return;
        }

        // An ad that is not ready shows nothing; the call restarts loading so that a later call
        // can succeed.
        if (!interstitial.IsLoaded())
        {
            RequestInterstitial();
            return;
        }

        interstitial.Show();
    }

    public void ShowScreenTransitionsInterstitialAds()
    {
        if (!TimerUtility.instance.FullScreenAdsController)
        {
            return;
        }

        ShowInterstitial();
        // This runs even when ShowInterstitial returned early, so the timer restarts whether or
        // not an ad appeared.
        TimerUtility.instance.ResetFullScreenAdsDuration();
    }
}

/*
 * Runs the in-game shop and its rewarded-video offers. It slides the shop and watch-video panels
 * in and out with LeanTween, fills pack labels from RemoteConfigController and IAPManager, and
 * passes purchases and restores to IAPManager. Rewarded videos come from Unity Ads or
 * AdsController, tried in an order set by remote config. rewardedVideoSource must be set before
 * each show, because HandleResult reads it to pick the reward. Rewards and bought packs end in
 * coroutines that fly nine coin images to a shop button while the credit text counts up;
 * GameDataController holds and saves the real credit.
 */
using Firebase.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so other scripts reach the last ShopController to
    /// wake.
    /// </summary>
    public static ShopController instance;
    public GameObject ShopPanel;
    /// <summary>
    /// Target of coin flights during gameplay; its parent Canvas also becomes the parent of every
    /// spawned coin.
    /// </summary>
    public GameObject ShopButtonPosition;
    /// <summary>
    /// Prefab cloned once for each flying coin.
    /// </summary>
    public GameObject CoinImageWidth;
    public GameObject WatchPanel;
    public Text WatchPanelInfo;
    public Button WatchPanelButton;
    public GameObject RestoreButton;

    public Text CreditTextOnShopButton;
    public Text NoadsPrice;
    public Text CoinGroup1Price;
    public Text CoinGroup2Price;
    public Text CoinGroup3Price;
    public Text CoinGroup4Price;
    public Text CoinGroup5Price;
    /// <summary>
    /// Pack sizes. SetPrices overwrites them from remote config each time the shop opens, so the
    /// Inspector values only apply until the first open.
    /// </summary>
    public int CoinGroup1Amount;
    public int CoinGroup2Amount;
    public int CoinGroup3Amount;
    public int CoinGroup4Amount;
    public int CoinGroup5Amount;
    public Text CoinGroup1AmountText;
    public Text CoinGroup2AmountText;
    public Text CoinGroup3AmountText;
    public Text CoinGroup4AmountText;
    public Text CoinGroup5AmountText;
    public Text CoinGroup2DiscountText;
    public Text CoinGroup3DiscountText;
    public Text CoinGroup4DiscountText;
    public Text CoinGroup5DiscountText;
    /// <summary>
    /// Picks the reward HandleResult grants. Callers set it before WatchRevardedVideo, and
    /// HandleResult never resets it, so the last value stays until the next caller changes it.
    /// </summary>
    public RewardedVideoSource rewardedVideoSource = RewardedVideoSource.InGame;
    public Canvas mainCanvas;
    /// <summary>
    /// The screen that was active before the shop or watch panel opened, restored when that panel
    /// closes. The shop and watch panels share it, so OpenWatchPanel overwrites the value saved by
    /// OpenShopPanel.
    /// </summary>
    public GameUIManager.Screens currentScreen;
    /// <summary>
    /// Coin target used when the player is on the main menu.
    /// </summary>
    public Transform shoppositiononmainmenu;

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // Nothing in this class shows the restore button again.
        RestoreButton.SetActive(false);

        // Hide the no-ads pack's parent entry once ads are removed. OpenShopPanel repeats the
        // check because ads can be removed after Start.
        if (GameDataController.instance.isAdsRemoved())
        {
            NoadsPrice.transform.parent.gameObject.SetActive(false);
        }

    }
    public void OpenShopPanel()
    {
        if (GameDataController.instance.isAdsRemoved())
        {
            NoadsPrice.transform.parent.gameObject.SetActive(false);
        }
        SoundManager.instance.PlaySwipemenu();
        // Save the screen to return to before marking the shop active, so CloseShopPanel can
        // restore it.
        currentScreen = GameUIManager.instance.ActiveScreen;
        GameUIManager.instance.ActiveScreen = GameUIManager.Screens.ShopPanel;

        // Refreshes amounts, prices and discount labels before the panel becomes visible.
        SetPrices();

        Transform bg = ShopPanel.transform.Find("BG");

        // Park the BG 2000 units above centre so the slide-in starts off screen.
        bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);

        // Keep the panel's base colour so the tweens change only its alpha.
        Color ScreenColor = ShopPanel.GetComponent<Image>().color;

        ShopPanel.gameObject.SetActive(true);

        // Fade the backdrop to half alpha while the BG drops from 2000 to 0 over 0.4 s;
        // EaseOutBack overshoots slightly before it settles.
        LeanTween.value(0, 0.5f, 0.4f).setOnUpdate((float val) =>
        {
            ShopPanel.GetComponent<Image>().color = new Color(ScreenColor.r, ScreenColor.g, ScreenColor.b, val);
        });
        LeanTween.value(2000, 0, 0.4f).setOnUpdate((float val) =>
        {
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, val);
        }).setEaseOutBack().setOnComplete(() =>
        {
        });
    }

    public void CloseShopPanel()
    {
        // Restore the screen saved by OpenShopPanel before the slide-out starts.
        GameUIManager.instance.ActiveScreen = currentScreen;
        SoundManager.instance.PlaySwipemenu();

        Transform bg = ShopPanel.transform.Find("BG");
        Color ScreenColor = ShopPanel.GetComponent<Image>().color;
        LeanTween.value(0.5f, 0, 0.4f).setOnUpdate((float val) =>
        {
            ShopPanel.GetComponent<Image>().color = new Color(ScreenColor.r, ScreenColor.g, ScreenColor.b, val);

        });
        // Slide the BG down to -2000. On completion, put it back at 2000 and deactivate the panel,
        // so the next open starts from the same state.
        LeanTween.value(0, -2000, 0.4f).setOnUpdate((float val) =>
        {
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, val);

        }).setEaseInBack().setOnComplete(() =>
        {
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);
            ShopPanel.gameObject.SetActive(false);
        });
        // Offer the watch panel when either ad source has a rewarded video ready, 0.3 s into the
        // close tween. Invoke finds the method by its name string, so renaming OpenWatchPanel
        // breaks this call without a compile error.
        if (AdsController.instance.GamePlayRewardedVideo.IsLoaded() || Advertisement.IsReady("rewardedVideo"))
        {
            Invoke("OpenWatchPanel", 0.3f);
        }
    }
    public void OpenWatchPanel()
    {
        // Re-enable the button that OnWatchButtonOnWatchClicked disables.
        WatchPanelButton.enabled = true;
        // This runs after CloseShopPanel has restored ActiveScreen, so currentScreen again holds
        // the screen under the shop. HandleResult reads it to choose where the coins fly.
        currentScreen = GameUIManager.instance.ActiveScreen;
        GameUIManager.instance.ActiveScreen = GameUIManager.Screens.WatchPanel;
        SoundManager.instance.PlaySwipemenu();

        // The text states the reward amount, RemoteConfigController.cost_of_video.
        WatchPanelInfo.text = LocalizationController.instance.getWatchVideoText(RemoteConfigController.cost_of_video);

        Transform bg = WatchPanel.transform.Find("BG");

        bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);

        Color ScreenColor = WatchPanel.GetComponent<Image>().color;

        WatchPanel.gameObject.SetActive(true);

        LeanTween.value(0, 0.5f, 0.4f).setOnUpdate((float val) =>
        {
            WatchPanel.GetComponent<Image>().color = new Color(ScreenColor.r, ScreenColor.g, ScreenColor.b, val);
        });
        LeanTween.value(2000, 0, 0.4f).setOnUpdate((float val) =>
        {
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, val);
        }).setEaseOutBack().setOnComplete(() =>
        {
        });
    }

    public void CloseWatchPanel()
    {
        Debug.Log("close watch panel");
        // Same slide-out as CloseShopPanel, but it offers no follow-up panel.
        GameUIManager.instance.ActiveScreen = currentScreen;
        SoundManager.instance.PlaySwipemenu();

        Transform bg = WatchPanel.transform.Find("BG");
        Color ScreenColor = WatchPanel.GetComponent<Image>().color;
        LeanTween.value(0.5f, 0, 0.4f).setOnUpdate((float val) =>
        {
            WatchPanel.GetComponent<Image>().color = new Color(ScreenColor.r, ScreenColor.g, ScreenColor.b, val);

        });
        LeanTween.value(0, -2000, 0.4f).setOnUpdate((float val) =>
        {
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, val);

        }).setEaseInBack().setOnComplete(() =>
        {
            bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 2000);
            WatchPanel.gameObject.SetActive(false);
        });
    }

    public void OnWatchButtonOnWatchClicked()
    {
        // Stays disabled until the next OpenWatchPanel, so a second tap during the close tween
        // cannot request another video.
        WatchPanelButton.enabled = false;
        // Set before showing, so a finished Unity Ads video is credited through the
        // AfterShopPanelClosed branch.
        instance.rewardedVideoSource = RewardedVideoSource.AfterShopPanelClosed;
        WatchRevardedVideo();
        CloseWatchPanel();
        FirebaseAnalytics.LogEvent("ce_rewarded_shop_close");
    }
    public void WatchRevardedVideo()
    {
        // Remote config decides which source is tried first; the other is the fallback. If neither
        // is ready, nothing is shown and no reward follows.
        if (RemoteConfigController.rewardedVideo_order_unity_isfirst)
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                Debug.Log("unity first and ready");
                // HandleResult is attached only to Unity Ads shows; the AdsController path does
                // not call it from here.
                var options = new ShowOptions { resultCallback = HandleResult };
                Advertisement.Show("rewardedVideo", options);
            }
            else if (AdsController.instance.GamePlayRewardedVideo.IsLoaded())
            {
                Debug.Log("unity first and but admob ready");
                AdsController.instance.GamePlayRewardedVideo.Show();
            }
        }
        else
        {
            if (AdsController.instance.GamePlayRewardedVideo.IsLoaded())
            {
                Debug.Log("admob first and ready");
                AdsController.instance.GamePlayRewardedVideo.Show();
                Debug.Log("showing ....");
            }
            else if (Advertisement.IsReady("rewardedVideo"))
            {
                Debug.Log("admob first and but unity ready");
                var options = new ShowOptions { resultCallback = HandleResult };
                Advertisement.Show("rewardedVideo", options);
            }
        }
    }
    public void WatchRVForBooster(int r)
    {
        // 0 selects a swap; any other value selects a delete.
        if (r == 0)
        {
            rewardedVideoSource = RewardedVideoSource.PauseMenuSwap;

        }
        else
        {
            rewardedVideoSource = RewardedVideoSource.PauseMenuDelete;
        }
        WatchRevardedVideo();
    }
    void HandleResult(ShowResult sr)
    {

        // Only a fully watched video pays out; skipped or failed results grant nothing.
        if (sr == ShowResult.Finished)
        {
            switch (instance.rewardedVideoSource)
            {
                case RewardedVideoSource.None:
                    break;
                case RewardedVideoSource.InGame:
                    // InGame is the field's initial value, so a Unity Ads video finished before
                    // any caller sets the source is paid here.
                    instance.StartCoroutine(instance.AnimateCoinForGamePlay(RemoteConfigController.cost_of_video));
                    UnityEngine.Analytics.Analytics.CustomEvent("WatchRV", new Dictionary<string, object>
                        {
                            { "InGame", 1 },
                        });
                    FirebaseAnalytics.LogEvent("ce_rewarded_game_play");
                    break;
                case RewardedVideoSource.AfterShopPanelClosed:
                    {
                        // currentScreen is the screen under the shop. Players in gameplay see
                        // coins fly to the in-game shop button; everyone else sees them fly to the
                        // menu position.
                        if (currentScreen == GameUIManager.Screens.Gameplayscreen)
                        {
                            instance.StartCoroutine(instance.AnimateCoinForGamePlay(RemoteConfigController.cost_of_video));
                        }
                        else
                        {
                            instance.StartCoroutine(instance.AnimateCoin(RemoteConfigController.cost_of_video));
                        }
                        UnityEngine.Analytics.Analytics.CustomEvent("WatchRV", new Dictionary<string, object>
                        {
                            { "AfterShopPanelClosed", 1 },
                        });
                        FirebaseAnalytics.LogEvent("ce_rewarded_shop_closed");
                        break;
                    }
                case RewardedVideoSource.PauseMenuSwap:
                    {
                        // Booster rewards run the board action at once and hide the
                        // disabled-button text.
                        AdsController.instance.isfromRewardedVideo = true;
                        BoardManager.instance.Swap();
                        GameUIManager.instance.BackBoardPanelButtonDisableText.gameObject.SetActive(false);
                        UnityEngine.Analytics.Analytics.CustomEvent("WatchRV", new Dictionary<string, object>
                        {
                            { "PauseMenuMerge", 1 },
                        });
                        FirebaseAnalytics.LogEvent("ce_rewarded_game_over");
                        break;
                    }
                case RewardedVideoSource.DailyGift2X:
                    {
                        // Grants twice the credittoadd of the first DailyGiftController found in
                        // the scene; for example, 50 becomes 100.
                        instance.StartCoroutine(instance.AnimateCoin(FindObjectOfType<DailyGiftController>().credittoadd * 2));
                        UnityEngine.Analytics.Analytics.CustomEvent("WatchRV", new Dictionary<string, object>
                        {
                            { "DailyGift2X", 1 },
                        });
                        FirebaseAnalytics.LogEvent("ce_rewarded_daily_double");
                        break;
                    }
                case RewardedVideoSource.PauseMenuDelete:
                    {
                        AdsController.instance.isfromRewardedVideo = true;
                        BoardManager.instance.Hammer();
                        GameUIManager.instance.BackBoardPanelButtonDisableText.gameObject.SetActive(false);
                        UnityEngine.Analytics.Analytics.CustomEvent("WatchRV", new Dictionary<string, object>
                        {
                            { "PauseMenuDelete", 1 },
                        });
                        FirebaseAnalytics.LogEvent("ce_rewarded_game_over");
                        break;
                    }
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Plays the reward animation toward the main-menu shop position and only then adds coincount
    /// to the saved credit. Nine coins spawn one per frame at random offsets within a third of the
    /// screen width. Each arrival adds coincount/9 to a float shown truncated: from credit 100 with
    /// coincount 100, the label steps 111, 122, 133 and so on. The final 1 s wait outlasts the 0.75
    /// s tweens.
    /// </summary>
    public IEnumerator AnimateCoin(int coincount)
    {
        yield return new WaitForSeconds(0.5f);
        float floatcredit = GameDataController.instance.credit;
        SoundManager.instance.PlaySoundFx("coinfirst");
        for (int i = 0; i < 9; i++)
        {
            GameObject coin = Instantiate(CoinImageWidth, Vector2.zero, Quaternion.identity);
            coin.transform.SetParent(ShopButtonPosition.GetComponentInParent<Canvas>().transform, false);
            // Random.Range with int arguments excludes the upper bound.
            coin.transform.localPosition = new Vector3(Random.Range(-Screen.width / 3, Screen.width / 3), Random.Range(-Screen.width / 3, Screen.width / 3), 0f);
            coin.transform.localScale = Vector2.one;

            LeanTween.move(coin.gameObject, shoppositiononmainmenu.position, 0.75f).setEaseInQuad().setOnComplete(() =>
            {
                SoundManager.instance.PlayIncreaseCoin(0.75f);
                Destroy(coin.gameObject, 0.1f);
                // All nine callbacks capture the same floatcredit, so they add to one running
                // total.
                floatcredit += coincount / 9f;
                CreditTextOnShopButton.text = ((int)floatcredit).ToString();

            });

            yield return null;
        }
        yield return new WaitForSeconds(1f);
        // Credit changes and is saved only here, at the end of the coroutine; the label then shows
        // the exact value.
        GameDataController.instance.credit += coincount;
        GameDataController.instance.SaveCredit();
        CreditTextOnShopButton.text = GameDataController.instance.credit.ToString();
    }
    /// <summary>
    /// Same as AnimateCoin, except the coins fly to ShopButtonPosition, the in-game shop button.
    /// </summary>
    public IEnumerator AnimateCoinForGamePlay(int coincount)
    {
        yield return new WaitForSeconds(0.5f);
        float floatcredit = GameDataController.instance.credit;
        SoundManager.instance.PlaySoundFx("coinfirst");
        for (int i = 0; i < 9; i++)
        {
            GameObject coin = Instantiate(CoinImageWidth, Vector2.zero, Quaternion.identity);
            coin.transform.SetParent(ShopButtonPosition.GetComponentInParent<Canvas>().transform, false);
            coin.transform.localPosition = new Vector3(Random.Range(-Screen.width / 3, Screen.width / 3), Random.Range(-Screen.width / 3, Screen.width / 3), 0f);
            coin.transform.localScale = Vector2.one;

            LeanTween.move(coin.gameObject, ShopButtonPosition.transform.position, 0.75f).setEaseInQuad().setOnComplete(() =>
            {
                SoundManager.instance.PlayIncreaseCoin(0.75f);
                Destroy(coin.gameObject, 0.1f);
                floatcredit += coincount / 9f;
                CreditTextOnShopButton.text = ((int)floatcredit).ToString();

            });
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        GameDataController.instance.credit += coincount;
        GameDataController.instance.SaveCredit();
        CreditTextOnShopButton.text = GameDataController.instance.credit.ToString();
    }
    /// <summary>
    /// Unlike the reward coroutines, this credits the pack before animating. Groups 1 to 5 map to
    /// CoinGroupNAmount, and groups 3 to 5 also remove ads. Any other number logs a message and
    /// adds nothing. The coin target follows the active screen.
    /// </summary>
    IEnumerator AnimateCoinIAP(int coinGroup)
    {
        int coinAmount = 0;
        switch (coinGroup)
        {
            case 1:
                coinAmount = CoinGroup1Amount;
                break;
            case 2:
                coinAmount = CoinGroup2Amount;
                break;
            case 3:
                coinAmount = CoinGroup3Amount;
                GameDataController.instance.RemoveAds();
                break;
            case 4:
                coinAmount = CoinGroup4Amount;
                GameDataController.instance.RemoveAds();
                break;
            case 5:
                coinAmount = CoinGroup5Amount;
                GameDataController.instance.RemoveAds();
                break;
            default:
                Debug.Log("Invalid group number");
                break;
        }


        GameDataController.instance.credit += coinAmount;
        GameDataController.instance.SaveCredit();


        yield return new WaitForSeconds(0.5f);
        Vector3 shopposition = Vector3.zero;
        if (GameUIManager.instance.ActiveScreen == GameUIManager.Screens.Gameplayscreen)
        {
            shopposition = ShopButtonPosition.transform.position;
        }
        else
        {
            shopposition = shoppositiononmainmenu.transform.position;
        }
        // The counter starts below the saved total and climbs back to it. For example, with credit
        // 1,000 after a 500-coin pack, the label starts at 500 and each coin adds about 55.6.
        float floatcredit = GameDataController.instance.credit - coinAmount;
        SoundManager.instance.PlaySoundFx("coinfirst");
        for (int i = 0; i < 9; i++)
        {
            GameObject coin = Instantiate(CoinImageWidth, Vector2.zero, Quaternion.identity);
            coin.transform.SetParent(ShopButtonPosition.GetComponentInParent<Canvas>().transform, false);
            // Here the random offset is added to the coin's world position rather than set as a
            // local position, as the reward coroutines do.
            coin.transform.position = coin.transform.position + new Vector3(Random.Range(-Screen.width / 3, Screen.width / 3), Random.Range(-Screen.width / 3, Screen.width / 3), 0f);
            coin.transform.localScale = Vector2.one;

            // The 1 s InOutQuint tweens run longer than the reward coroutines' 0.75 s, but the
            // final 1 s wait still outlasts them.
            LeanTween.move(coin.gameObject, shopposition, 1f).setEaseInOutQuint().setOnComplete(() =>
            {
                SoundManager.instance.PlayIncreaseCoin(0.75f);
                Destroy(coin.gameObject, 0.1f);

                floatcredit += coinAmount / 9f;
                Debug.Log(floatcredit);
                CreditTextOnShopButton.text = ((int)floatcredit).ToString();

            });
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        // Snap the label to the real credit, since truncating the float can leave it one unit
        // short.
        CreditTextOnShopButton.text = GameDataController.instance.credit.ToString();
        GameDataController.instance.SaveCredit();


    }

    public void RemoveAdsUI()
    {
        SoundManager.instance.PlayButtonClick();
        // Hides the shop at once, with no slide-out, then hands the no-ads purchase to IAPManager.
        ShopPanel.SetActive(false);
        IAPManager.instance.RemoveAds();
    }

    public void BuyCoinUI(int coinGroup)
    {
        SoundManager.instance.PlayButtonClick();
        // The shop closes before the store flow starts; BuyCoinUISucces later plays the coin
        // animation for the bought group.
        CloseShopPanel();
        IAPManager.instance.BuyCoin(coinGroup);
    }
    public void BuyCoinUISucces(int coinGroup)
    {
        StartCoroutine(AnimateCoinIAP(coinGroup));
    }
    public void Restore()
    {
        IAPManager.instance.RestorePurchases();
    }
    public void RemoveAdsSuccess()
    {
        Debug.Log("removeing ads");
        // Only marks ads as removed; unlike AnimateCoinIAP, it adds no coins.
        GameDataController.instance.RemoveAds();
    }

    /// <summary>
    /// Fills the shop labels. Pack sizes come from remote config and are formatted with N0, so
    /// 12500 shows as 12,500 in an English culture. Price strings come from IAPManager. Packs 2 to
    /// 5 each get a discount label measured against pack 1's price per coin, and packs 3 to 5 also
    /// get the localized remove-ads suffix.
    /// </summary>
    void SetPrices()
    {

        CoinGroup1Amount = RemoteConfigController.android_numberspuzzle_coinpack1;
        CoinGroup2Amount = RemoteConfigController.android_numberspuzzle_coinpack2;
        CoinGroup3Amount = RemoteConfigController.android_numberspuzzle_coinpack3;
        CoinGroup4Amount = RemoteConfigController.android_numberspuzzle_coinpack4;
        CoinGroup5Amount = RemoteConfigController.android_numberspuzzle_coinpack5;
        CoinGroup1AmountText.text = CoinGroup1Amount.ToString("N0");
        CoinGroup2AmountText.text = CoinGroup2Amount.ToString("N0");
        CoinGroup3AmountText.text = CoinGroup3Amount.ToString("N0");
        CoinGroup4AmountText.text = CoinGroup4Amount.ToString("N0");
        CoinGroup5AmountText.text = CoinGroup5Amount.ToString("N0");

        NoadsPrice.text = IAPManager.instance.NoadsPrice;
        CoinGroup1Price.text = IAPManager.instance.CoinGroup1Price;
        CoinGroup2Price.text = IAPManager.instance.CoinGroup2Price;
        CoinGroup3Price.text = IAPManager.instance.CoinGroup3Price;
        CoinGroup4Price.text = IAPManager.instance.CoinGroup4Price;
        CoinGroup5Price.text = IAPManager.instance.CoinGroup5Price;

        // x is pack 1's price divided by its coin count, the base rate the other packs' discount
        // labels use.
        float x = IAPManager.instance.CoinGroup1Pricefloat / CoinGroup1Amount;

        string more_text = " " + LocalizationController.instance.GetLocalizedValue("more");
        string incl_text = " + " + LocalizationController.instance.GetLocalizedValue("remove_ads");

        string vip = "";
        // For zh_TW, the localized "more" word goes before the percentage instead of after it.
        if (LocalizationController.instance.language == "zh_TW")
        {
            vip = LocalizationController.instance.GetLocalizedValue("more") + " ";
            more_text = "";
        }
        // P0 formats the ratio as a whole percentage; for example, 0.25 shows as 25% in an English
        // culture.
        CoinGroup2DiscountText.text = vip + (((CoinGroup2Amount - IAPManager.instance.CoinGroup2Pricefloat * x) / IAPManager.instance.CoinGroup2Pricefloat * x) - 1).ToString("P0") + more_text;
        CoinGroup3DiscountText.text = vip + (((CoinGroup3Amount - IAPManager.instance.CoinGroup3Pricefloat * x) / IAPManager.instance.CoinGroup3Pricefloat * x) - 1).ToString("P0") + more_text + incl_text;
        CoinGroup4DiscountText.text = vip + (((CoinGroup4Amount - IAPManager.instance.CoinGroup4Pricefloat * x) / IAPManager.instance.CoinGroup4Pricefloat * x) - 1).ToString("P0") + more_text + incl_text;
        CoinGroup5DiscountText.text = vip + (((CoinGroup5Amount - IAPManager.instance.CoinGroup5Pricefloat * x) / IAPManager.instance.CoinGroup5Pricefloat * x) - 1).ToString("P0") + more_text + incl_text;

        // These run after the price texts are set, so any empty store price shows "Buy" instead of
        // a blank.
        if (string.IsNullOrEmpty(IAPManager.instance.NoadsPrice)) NoadsPrice.text = "Buy";
        if (string.IsNullOrEmpty(IAPManager.instance.CoinGroup1Price)) CoinGroup1Price.text = "Buy";
        if (string.IsNullOrEmpty(IAPManager.instance.CoinGroup2Price)) CoinGroup2Price.text = "Buy";
        if (string.IsNullOrEmpty(IAPManager.instance.CoinGroup3Price)) CoinGroup3Price.text = "Buy";
        if (string.IsNullOrEmpty(IAPManager.instance.CoinGroup4Price)) CoinGroup4Price.text = "Buy";
        if (string.IsNullOrEmpty(IAPManager.instance.CoinGroup5Price)) CoinGroup5Price.text = "Buy";
    }

    public void RestorePurchase()
    {
        // Starts the store restore and closes the shop without waiting for the result.
        IAPManager.instance.RestorePurchases();
        CloseShopPanel();
    }

}

/*
 * Runs a once-per-day gift: on start it reads today's UTC date from an HTTP response's Date header
 * and compares its day number with the one stored under "DailyGiftPreviousDay" in PlayerPrefs. On
 * a later day it opens a panel whose three gift boxes pulse until one is picked. Picking a box
 * (SelectDailyGift) stops the pulsing, hides the other boxes and runs a chained tween sequence
 * that opens the box, rolls a random coin amount into credittoadd and reveals the collect buttons.
 * Collect passes that amount to ShopController's coin animation, while the double button starts a
 * rewarded video tagged DailyGift2X; both close the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class DailyGiftController : MonoBehaviour
{
    public GameObject DailyGiftPanel;
    public GameObject[] Buttons;
    public GameObject CollectButton;
    public GameObject DoubleCollectButton;

    public GameObject CoinImagBig;
    public Text picktext;
    public Text CongText;
    public TMP_Text coincountText;
    public TMP_Text DoublecoincountText;

    /// <summary>
    /// The box the player picked, set by animateSelectedButton and read by every tween callback in
    /// its chain.
    /// </summary>
    GameObject selectedButton;
    /// <summary>
    /// Coin amount rolled while the box opens and later read by Collect; it holds no new roll until
    /// the opening sequence reaches that step.
    /// </summary>
    public int credittoadd;

    /// <summary>
    /// Handles of the looping pulse tweens started by animateButtons; animateSelectedButton cancels
    /// them by id, so animateButtons must run before a box can be picked.
    /// </summary>
    LTDescr b1;
    LTDescr b2;
    LTDescr b3;

    /// <summary>
    /// DateTime.MinValue here means the network date is not known yet; CheckDailyGift waits for it
    /// to change.
    /// </summary>
    System.DateTime currentDate;

    private void Start()
    {
        StartCoroutine(CheckDailyGift());
    }

    IEnumerator GetNistTimeWithWWW()
    {
        using (WWW www = new WWW("http://www.google.com"))
        {
            // Suspends the coroutine until the request finishes, so the response headers are only
            // read once they have arrived.
            yield return www;

            if(www.responseHeaders.Count>0)
            {
                if (www.responseHeaders.ContainsKey("date"))
                {
                    // Parses the header's fixed English form (weekday, day, month name, year,
                    // time, then "GMT") with the invariant culture, treats it as UTC and keeps it
                    // in UTC.
                    currentDate = System.DateTime.ParseExact(www.responseHeaders["date"],
                                                             "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                                                             System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat,
                                                             System.Globalization.DateTimeStyles.AssumeUniversal).ToUniversalTime();

                }
                else
                {
                    // Leaving the sentinel in place means CheckDailyGift keeps waiting and shows
                    // no gift.
                    currentDate = System.DateTime.MinValue;
                }
            }
            else
            {
                currentDate = System.DateTime.MinValue;
            }
            Debug.Log("==========www==========" + currentDate + "==================== " + Time.realtimeSinceStartup);
        }
    }

    public IEnumerator CheckDailyGift()
    {
        yield return null;
        currentDate = System.DateTime.MinValue;
        StartCoroutine(GetNistTimeWithWWW());
        // Polls once per frame until GetNistTimeWithWWW stores a real date.
        while (currentDate==System.DateTime.MinValue)
        {
            yield return null;
        }
        string dailygiftkey = "DailyGiftPreviousDay";
        // Whole days since year 1, so consecutive calendar days differ by exactly 1 and the value
        // fits the int stored in PlayerPrefs.
        int today = (currentDate - System.DateTime.MinValue).Days;
        int prev = PlayerPrefs.GetInt(dailygiftkey,0);

        // Example: a stored day of 1000 and today of 1010 give diff 10, which is over 6, so the
        // return event is logged with 10; a stored 0 means no earlier day and skips the event.
        int diff = Mathf.Abs(prev - today);
        if(prev!=0 && diff>6)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("ce_returned_within_7_days", "day", diff);
        }
        // On the very first run only today's day is recorded and no gift is shown.
        if (!PlayerPrefs.HasKey(dailygiftkey))
        {
            PlayerPrefs.SetInt(dailygiftkey, today);
        }
        else if ((PlayerPrefs.GetInt(dailygiftkey) < today) || (today == 1))
        {
            // Reached when the stored day is before today (or today equals 1); recording today
            // first means later checks on the same day compare equal and skip the gift.
            PlayerPrefs.SetInt(dailygiftkey, today);

            // Both collect buttons start at zero scale and are scaled up only after the box opens;
            // the congratulation text starts almost transparent and fades in during the same
            // sequence.
            CollectButton.transform.localScale = Vector2.zero;
            DoubleCollectButton.transform.localScale= Vector2.zero;
            CollectButton.GetComponent<Button>().enabled = true;
            CongText.canvasRenderer.SetAlpha(0.01f);

            animateButtons();
            OpenDailyGiftPanel();
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the factor is 4 to 10 and the result is
    /// 20, 25, up to 50 coins.
    /// </summary>
    int getRandomCredit()
    {
        return 5 * UnityEngine.Random.Range(4, 11);
    }

    public void SelectDailyGift(int index)
    {
        // Disabling every box button right away means only the first tap is acted on.
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].GetComponent<Button>().enabled = false;
        }
        StartCoroutine(animateSelectedButton(index));
    }

    /// <summary>
    /// The button is disabled before anything else so a second tap while the panel closes cannot
    /// add the coins twice.
    /// </summary>
    public void Collect()
    {
        CollectButton.GetComponent<Button>().enabled = false;
        SoundManager.instance.PlayButtonClick();
        CloseDailyGiftPanel();
        StartCoroutine(ShopController.instance.AnimateCoin(credittoadd));

    }

    public void OnDailyGiftWatch2XButtonClicked()
    {
        DoubleCollectButton.GetComponent<Button>().enabled = false;
        // The source is set before the video starts so ShopController can tell which reward the
        // video is for.
        ShopController.instance.rewardedVideoSource = RewardedVideoSource.DailyGift2X;
        ShopController.instance.WatchRevardedVideo();
        CloseDailyGiftPanel();
    }

    /// <summary>
    /// Stops the pulsing, then takes one frame per box to hide the others at zero scale and
    /// remember the chosen one. The chosen box then slides to x = 0 while its scale tweens to 0.8.
    /// Each following step starts in the completion callback of the one before: rotate the lid
    /// child "kapak", show and lift the coin image, fade the box and roll credittoadd, then enlarge
    /// the coin and finally fill the texts and show the buttons.
    /// </summary>
    IEnumerator animateSelectedButton(int buttonindex)
    {
        LeanTween.cancel(b1.id);
        LeanTween.cancel(b2.id);
        LeanTween.cancel(b3.id);
        for (var i = 0; i < Buttons.Length; i++)
        {
            yield return null;
            if (i != buttonindex)
            {
                Buttons[i].transform.localScale = Vector2.zero;
            }
            else
            {
                selectedButton = Buttons[i];
            }
        }


        yield return null;

        // The slide only animates x and forces y to 0 on every update, so the box ends at the
        // anchored origin.
        var v = selectedButton.GetComponent<RectTransform>().anchoredPosition;
        SoundManager.instance.PlaySoundFx("dailygiftboxbring");
        LeanTween.value(v.x, 0f, 0.5f).setOnUpdate((float val) =>
        {
            selectedButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(val, 0);
        });

        picktext.CrossFadeAlpha(0f, 0.7f, false);
        LeanTween.scale(selectedButton, new Vector2(0.8f, 0.8f), 0.5f).setEaseInCubic()
         .setOnComplete(() =>
         {
             LeanTween.rotateAroundLocal(selectedButton.transform.Find("kapak").gameObject, Vector3.forward, 100, 0.5f).setEaseInCubic()
             .setOnComplete(() =>
             {
                 CoinImagBig.SetActive(true);
                 SoundManager.instance.PlaySoundFx("dailygiftboxopen");
                 // A 500-degree turn over 20 seconds on loop-clamp keeps the "isik" child spinning
                 // for as long as the panel stays open.
                 LeanTween.rotateAroundLocal(CoinImagBig.transform.Find("isik").gameObject, Vector3.forward, 500, 20).setLoopClamp();
                 LeanTween.moveLocalY(CoinImagBig, CoinImagBig.transform.localPosition.y + 150f, 0.5f).setEaseOutQuart().setOnComplete(() =>
                 {
                     selectedButton.GetComponent<Image>().CrossFadeAlpha(0f, 0.7f, false);
                     selectedButton.transform.Find("kapak").gameObject.GetComponent<Image>().CrossFadeAlpha(0f, 0.7f, false);
                     // The coin amount is rolled here, before either collect button can become
                     // clickable, so Collect never runs before it is set.
                     credittoadd = getRandomCredit();
                     CongText.CrossFadeAlpha(1f, 1.7f, false);
                     LeanTween.moveLocalY(CoinImagBig, CoinImagBig.transform.localPosition.y + 40f, 0.4f).setEaseOutQuart().setDelay(0.3f).setOnComplete(() =>
                     {
                         selectedButton.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                     });
                     SoundManager.instance.PlaySoundFx("dailygiftcoinoutbox",0.25f);
                     LeanTween.scale(CoinImagBig, new Vector2(3f, 3f), 0.4f).setEaseOutQuart().setDelay(0.3f).setOnComplete(() =>
                     {
                         // Example: a roll of 35 shows "35" on the collect button and "70" on the
                         // double button, each followed by sprite 0.
                         coincountText.text = credittoadd + " <sprite=0>";
                         DoublecoincountText.text = credittoadd*2 + " <sprite=0>";
                         CollectButton.SetActive(true);
                         CollectButton.GetComponent<Button>().enabled = true;
                         LeanTween.scale(CollectButton, Vector2.one, 0.3f).setEaseOutBack();
                         // The double offer appears only when either ad source reports a rewarded
                         // video ready; in both branches an analytics event records whether it was
                         // offered.
                         if (Advertisement.IsReady("rewardedVideo") || AdsController.instance.GamePlayRewardedVideo.IsLoaded())
                         {
                             Analytics.CustomEvent("DailyGift", new Dictionary<string, object>
                             {
                                 {"DoubleOfferLoaded", 1}
                             });
                             DoubleCollectButton.SetActive(true);
                             DoubleCollectButton.GetComponent<Button>().enabled = true;
                             LeanTween.scale(DoubleCollectButton, Vector2.one, 0.3f).setEaseOutBack();
                         }
                         else
                         {
                             Analytics.CustomEvent("DailyGift", new Dictionary<string, object>
                             {
                                 {"DoubleOfferNotLoaded", 1}
                             });
                         }
                     });
                 });

             });
         });

    }

    /// <summary>
    /// Reads fixed indexes 0 to 2, so Buttons needs at least three entries; each box pulses between
    /// its scale and 0.55 until cancelled.
    /// </summary>
    void animateButtons()
    {
        b1 = LeanTween.scale(Buttons[0], new Vector2(0.55f, 0.55f), 0.5f).setEaseInCubic().setLoopPingPong();
        b2 = LeanTween.scale(Buttons[1], new Vector2(0.55f, 0.55f), 0.5f).setEaseInCubic().setLoopPingPong();
        b3 = LeanTween.scale(Buttons[2], new Vector2(0.55f, 0.55f), 0.5f).setEaseInCubic().setLoopPingPong();
    }

    public void OpenDailyGiftPanel()
    {
        SoundManager.instance.PlaySoundFx("pop");
        // The back button stays disabled while the panel is open; CloseDailyGiftPanel turns it
        // back on.
        GameUIManager.instance.backButtonDisabled = true;
        var bg = DailyGiftPanel.transform.Find("BG");
        bg.localScale = Vector2.zero;
        DailyGiftPanel.gameObject.transform.localScale = Vector2.one;
        // The panel color is captured once so that only alpha changes during the 0 to 0.5 fade and
        // the RGB values stay as set in the scene.
        var color = DailyGiftPanel.GetComponent<Image>().color;
        DailyGiftPanel.gameObject.SetActive(true);
        LeanTween.value(0, 0.5f, 0.4f).setOnUpdate((float val) =>
        {
            DailyGiftPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        });

        LeanTween.value(0, 1f, 0.4f).setOnUpdate((float val) =>
        {
            bg.localScale = new Vector2(val, val);
        }).setEaseOutBack().setOnComplete(() =>
        {

        });
    }

    /// <summary>
    /// Reverses OpenDailyGiftPanel over the same 0.4 seconds and deactivates the panel only after
    /// the BG scale tween finishes, so the closing animation stays visible.
    /// </summary>
    public void CloseDailyGiftPanel()
    {
        GameUIManager.instance.backButtonDisabled = false;
        var bg = DailyGiftPanel.transform.Find("BG");
        var color = DailyGiftPanel.GetComponent<Image>().color;
        LeanTween.value(0.5f, 0f, 0.4f).setOnUpdate((float val) =>
        {
            DailyGiftPanel.GetComponent<Image>().color = new Color(color.r, color.g, color.b, val);
        });

        LeanTween.value(1f, 0, 0.4f).setOnUpdate((float val) =>
        {
            bg.localScale = new Vector2(val, val);
        }).setEaseInBack().setOnComplete(() =>
        {
            DailyGiftPanel.gameObject.SetActive(false);
        });
    }
}

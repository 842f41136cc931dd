/*
 * Checks coin purchases, restore, ad removal, video rewards and the daily gift. Purchases only pay
 * when the fake store has the product marked as paid. Coin rewards are checked through the credit
 * value, the saved prefs and the flying coin images, which Closest follows frame by frame.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Store product ids are this prefix plus the pack name.
    /// </summary>
    const string Product = "com.puzzlestudio.numberspuzzle248.";

    static int Count(string text)
    {
        // Counts log lines, so a repeated event, such as a banner shown twice, shows up as a
        // number above 1.
        return Engine.Log.Count(line => line.Contains(text));
    }

    // Steps three seconds of play: how close a flying coin comes to that place.
    static float Closest(string place)
    {
        var target = Play.Find(place).transform.position;
        // Stays at float.MaxValue if no coin appears in the 180 frames, so a "< 1" check then
        // fails.
        float closest = float.MaxValue;
        for (int frame = 0; frame < 180; frame++)
        {
            Engine.Step();
            // Clones are found among inactive objects too, so a coin counts even if it is hidden
            // when a frame ends.
            foreach (var coin in Resources.FindObjectsOfTypeAll<Transform>().Where(t => t.name == "CoinImage(Clone)"))
                closest = Math.Min(closest, Vector3.Distance(coin.position, target));
        }
        return closest;
    }

    [Fact]
    public void Shop_shows_packs_and_only_a_paid_purchase_adds_coins()
    {
        Play.Start();
        Play.Do("click ShopButton");
        Assert.Equal(GameUIManager.Screens.ShopPanel, Play.Screen);
        // The amount is formatted with the current culture's group separator. The price stays
        // "Buy" because no store price is shown in its place.
        Assert.Equal(1500.ToString("N0"), Play.Find("CoinPack4").transform.Find("Amount").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Buy", Play.Find("CoinPack4").transform.Find("Price").GetComponent<UnityEngine.UI.Text>().text);
        Play.Do("click CoinPack1", "wait 3");
        // The pack was not paid, so the click leaves credit at 200.
        Assert.Equal(200, Play.Data.credit);
        Play.Do("click ShopButton", "click NoAdsButton");
        Assert.False(Play.Data.isAdsRemoved());

        UnityPurchasing.MarkPaid(Product + "coinpack3");
        Play.Do("click ShopButton", "click CoinPack3");
        Assert.True(Closest("ShopPositionOnMainMenu") < 1);
        // Pack 3 adds 600 to the 200 credit and saves it to prefs. It also removes ads, so the
        // cross banner hides.
        Assert.Equal(800, Play.Data.credit);
        Assert.Equal(800, PlayerPrefs.GetInt("Credit"));
        Assert.True(Play.Data.isAdsRemoved());
        Assert.False(Play.Shown("CrossBannerAds"));
    }

    [Fact]
    public void Restore_brings_back_a_paid_no_ads()
    {
        Play.Start();
        ShopController.instance.Restore();
        Assert.False(Play.Data.isAdsRemoved());
        UnityPurchasing.MarkPaid(Product + "noads");
        ShopController.instance.Restore();
        Assert.True(Play.Data.isAdsRemoved());
    }

    [Fact]
    public void Removed_ads_close_the_banner_and_show_no_more_ads()
    {
        Play.Start(Play.Checker + "2 2 4 8 32", () =>
        {
            PlayerPrefs.SetInt("CurrentLevel5", 3);
            // A merge count of 8 at level 3 makes the next merge raise the level, which is when an
            // interstitial could play.
            PlayerPrefs.SetFloat("MergeCount5", 8);
        });
        Play.Do("click PlayButton");
        Assert.Equal(1, Count("AdMob banner shown"));
        UnityPurchasing.MarkPaid(Product + "noads");
        Play.Do("click ShopButton", "click NoAdsButton");
        Assert.True(Play.Logged("AdMob banner hidden"));
        Play.Do("drag 0,0 0,1", "click HomeButton", "click PlayButton");
        // The level-up happened, but the banner count stays at 1 and no interstitial shows once
        // ads are removed.
        Assert.Equal(4, LevelManager.instance.CurrentLevel);
        Assert.Equal(1, Count("AdMob banner shown"));
        Assert.False(Play.Logged("AdMob interstitial shown"));
    }

    [Fact]
    public void Closing_the_shop_offers_a_video_that_pays_coins()
    {
        Play.Start(Play.Checker + "2 2 4 8 32");
        Play.Do("click PlayButton", "click ShopButton", "click CloseShopButton");
        Assert.Equal(GameUIManager.Screens.WatchPanel, Play.Screen);
        // The offer pays 25, so watching takes credit from 200 to 225 and returns to gameplay.
        Assert.Equal("Watch a video and earn 25 coins", Play.Text("WatchInfo"));
        Play.Do("click WatchButton");
        Assert.True(Closest("ShopButtonPosition") < 1);
        Assert.Equal(225, Play.Data.credit);
        Assert.Equal(GameUIManager.Screens.Gameplayscreen, Play.Screen);

        // With no video ready, closing the shop skips the offer.
        Advertisement.ready = false;
        Play.Do("click ShopButton", "click CloseShopButton");
        Assert.Equal(GameUIManager.Screens.Gameplayscreen, Play.Screen);
    }

    [Fact]
    public void Daily_gift_on_a_later_day_pays_the_picked_box_or_double()
    {
        // The first run records the current day without a gift. After the clock moves to a later
        // day, the restarted program offers one.
        Play.Start(null, () => WWW.now = new DateTime(2026, 12, 30, 9, 0, 0, DateTimeKind.Utc));
        Play.Do("wait 1");
        Assert.False(Play.Shown("DailyGiftPanel"));
        WWW.now = new DateTime(2027, 1, 2, 9, 0, 0, DateTimeKind.Utc);
        Play.Restart();
        Play.Do("wait 1");
        Assert.True(Play.Shown("DailyGiftPanel"));
        Play.Do("click GiftBox2", "wait 2");
        var gift = UnityEngine.Object.FindObjectOfType<DailyGiftController>().credittoadd;
        // A box pays between 20 and 50, and the collect button shows that amount.
        Assert.InRange(gift, 20, 50);
        Assert.Equal(gift + " <sprite=0>", Play.Find("CollectButton").GetComponentInChildren<TMPro.TMP_Text>().text);
        Play.Do("click CollectButton", "wait 2");
        Assert.Equal(200 + gift, Play.Data.credit);
        Assert.False(Play.Shown("DailyGiftPanel"));

        // A saved previous day of 1 is enough for the gift to show without setting the clock.
        Play.Start(null, () => PlayerPrefs.SetInt("DailyGiftPreviousDay", 1));
        Play.Do("wait 1", "click GiftBox1", "wait 2");
        gift = UnityEngine.Object.FindObjectOfType<DailyGiftController>().credittoadd;
        Play.Do("click DoubleCollectButton", "wait 2");
        // Double collect pays twice the box amount.
        Assert.Equal(200 + 2 * gift, Play.Data.credit);
    }

    [Fact]
    public void No_daily_gift_on_the_same_day()
    {
        // Both runs see the same time, so the restart finds the gift already given that day.
        Play.Start(null, () => WWW.now = new DateTime(2027, 1, 1, 9, 0, 0, DateTimeKind.Utc));
        Play.Do("wait 1");
        Play.Restart();
        Play.Do("wait 1");
        Assert.False(Play.Shown("DailyGiftPanel"));
    }
}

/*
 * Exercises the royal subscription, the watermark button, ads and the settings screen on a running
 * game scene, driven by clicks and simulated time from the GameTest base. Store ownership is
 * switched with SetOwnedForTest and ResetForTest, and results are read back from PlayerPrefs, the
 * analytics log and the MobileAds log. Several tests change shared test doubles (a product price,
 * NoFillForTest, the host version and platform) and put them back in finally blocks so later tests
 * start from the defaults.
 */
using System;
using System.Linq;
using EasyMobile;
using Elronex.Core.Helpers;
using Elronex.ZALVALIN.Core;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : GameTest
{
    private static bool Shown(string name) => Program.FindButton(name) != null;

    /// <summary>
    /// Read fresh on each use: the tests flip PlayerPrefs or store ownership between reads and
    /// expect the value to follow.
    /// </summary>
    private bool Royal => Scene.GameController.RoyalMode;

    /// <summary>
    /// Last throws if no banner line has been logged yet.
    /// </summary>
    private static string LastBanner => MobileAds.Log.Last(l => l.StartsWith("banner"));

    /// <summary>The button opens the royal offer, which is closed again.</summary>
    private void OffersRoyal(string button)
    {
        Click(button);
        Run(0.5f);
        Assert.True(Scene.Royal.gameObject.activeInHierarchy);
        Click("RoyalClose");
        Run(0.5f);
    }

    [Fact]
    public void SubscriptionIsAnsweredUnpaidAndRoyalPicturesStayLocked()
    {
        StartAndAccept();
        IAPProduct product = InAppPurchasing.GetIAPProductByName("royal");
        product.Price = "3.99 $";
        // The lower price is only in place while the offer opens, which is enough for the panel to
        // show it; finally restores the default even if the click fails.
        try
        {
            Click("RoyalButton");
        }
        finally
        {
            product.Price = "7.49 $";
        }
        Run(0.5f);
        Assert.True(Scene.Royal.gameObject.activeInHierarchy);
        string screen = ScreenText.Describe();
        Assert.Contains("for 3.99 $ a week", screen);
        Assert.Contains("\"3.99 $ a week. Cancel", screen);

        Click("BuyButton");
        Run(0.5f);
        // The test store does not complete the purchase, so one Buy click is expected to log two
        // purchase_canceled events and grant nothing.
        Assert.Equal(2, AnalyticsLog.Events.Count(e => e.Name == "purchase_canceled"));
        Assert.False(Royal);
        Assert.Equal(0, PlayerPrefs.GetInt("PremiumAccount"));
    }

    [Fact]
    public void StoreSubscriptionGivesRoyalModeUntilExpiredTime()
    {
        StartAndAccept();
        PlayerPrefs.SetInt("PremiumAccount", 1);
        Assert.False(Royal); // no ExpiredTime: premium cleared
        // Seven days of ownership switch royal mode on and store ExpiredTime; checking for more
        // than six days leaves room for clock drift.
        InAppPurchasing.SetOwnedForTest("royal", DateTime.Now.AddDays(7));
        Assert.True(Royal);
        Assert.True(DateTime.Parse(PlayerPrefs.GetString("ExpiredTime")) > DateTime.Now.AddDays(6));
        Assert.Equal(1, PlayerPrefs.GetInt("PremiumAccount"));

        InAppPurchasing.ResetForTest();
        Assert.True(Royal); // premium kept until the stored expiry
        // Backdating the stored expiry by one minute is enough to end royal mode.
        PlayerPrefs.SetString("ExpiredTime", DateTime.Now.AddMinutes(-1).ToString());
        Assert.False(Royal);
        InAppPurchasing.SetOwnedForTest("royal", DateTime.Now.AddMinutes(-1));
        Assert.False(Royal); // an expired subscription grants nothing
    }

    [Fact]
    public void WaterMarkButtonOffersRoyalOrHidesInRoyalMode()
    {
        StartAndAccept();
        // With the tutorial off, opening the picture goes straight to painting, and filter then
        // done reach the share screen that has the watermark button.
        Scene.GameController.UseTutorial = false;
        Click("Picture(Clone)");
        Run(1f);
        Click("FilterButton");
        Run(0.5f);
        Click("FilterDone");
        Run(1f);
        OffersRoyal("RemoveWaterMark");

        // Once royal, the same button hides the watermark and then disappears itself.
        InAppPurchasing.SetOwnedForTest("royal", DateTime.Now.AddDays(7));
        Click("RemoveWaterMark");
        Assert.False(Scene.Share.transform.Find("WaterMark").gameObject.activeSelf);
        Assert.False(Shown("RemoveWaterMark"));
    }

    [Fact]
    public void AdsNeedSettingsOutsideRoyalModeAndInterstitialsWaitTheirInterval()
    {
        StartAndAccept();
        Scene.GameController.UseTutorial = false;
        Func<int> shown = () => MobileAds.Log.Count(l => l == "interstitial shown");
        AdsManager ads = Singleton<AdsManager>.Instance;
        Click("Picture(Clone)");
        Run(1f);
        // Opening the first picture shows one interstitial; reopening right after shows none.
        Assert.Equal(1, shown());
        Click("BackButton");
        Run(1f);
        Click("Picture(Clone)", 2);
        Run(1f);
        Assert.Equal(1, shown());
        // About 32 s of simulated time have now passed since the first ad, so ShowSampleAds shows
        // a second one.
        Run(29f);
        ads.ShowSampleAds();
        Assert.Equal(2, shown());

        Run(31f);
        // Royal mode blocks the interstitial even though the interval has passed again, and a
        // banner request is logged as hidden.
        InAppPurchasing.SetOwnedForTest("royal", DateTime.Now.AddDays(7));
        ads.ShowSampleAds();
        ads.ShowBanner(true);
        Assert.Equal("banner hidden", LastBanner);
        InAppPurchasing.ResetForTest();
        PlayerPrefs.DeleteKey("ExpiredTime");
        // Arguments follow the order checked at the end of the file: AdsEnabled is false and the
        // interval is 30 s, which 31 s already exceeds, so only the disabled flag keeps the count
        // at 2.
        Scene.GameController.PlayerData.SetGameConfiguration(new GameRemoteConfiguration(0.3f, 0.85f, 0.2f, false, true, 30, 60));
        ads.ShowSampleAds();
        Assert.Equal(2, shown());
    }

    [Fact]
    public void RewardedVideoWithoutFillEndsLoadingWithoutReward()
    {
        Run(1f);
        AdsManager ads = Singleton<AdsManager>.Instance;
        int loaded = 0, rewarded = 0;
        ads.loadingCallback += () => loaded++;
        // Without fill, loading still reports once but the reward callback never runs.
        MobileAds.NoFillForTest = true;
        try
        {
            ads.showRewardedVideo(() => rewarded++);
            UnityHost.Step();
        }
        finally
        {
            MobileAds.NoFillForTest = false;
        }
        Assert.Equal((1, 0), (loaded, rewarded));
        ads.ClearListeners();
        // With fill back, the reward comes only on the next host step, and loaded stays at 1 after
        // ClearListeners.
        ads.showRewardedVideo(() => rewarded++);
        Assert.Equal(0, rewarded);
        UnityHost.Step();
        Assert.Equal((1, 1), (loaded, rewarded));
    }

    [Fact]
    public void SettingsShowVersionVibrationAndSubscriptionBlock()
    {
        UnityHost.Version = "2.4.1";
        try
        {
            StartAndAccept();
            Click("SettingsTab");
            Run(0.5f);
            Transform settings = Scene.Settings.transform;
            Assert.Equal("Version 2.4.1", settings.Find("Version").GetComponent<Text>().text);
            // On Android the general vibration toggle shows and the iOS one is hidden.
            Assert.True(settings.Find("VibrationToggle").gameObject.activeSelf);
            Assert.False(settings.Find("VibrationIOSToggle").gameObject.activeSelf);
            OffersRoyal("SettingsRoyal");

            InAppPurchasing.SetOwnedForTest("royal", DateTime.Now.AddDays(7));
            // Leaving and reopening the tab refreshes the screen so it reflects the new
            // subscription.
            Click("LibraryTab");
            Run(0.5f);
            Click("SettingsTab");
            Run(0.5f);
            Assert.False(settings.Find("SubsBlock").gameObject.activeSelf);

            // An editor platform hides the vibration toggle after a restart.
            UnityHost.Platform = RuntimePlatform.WindowsEditor;
            Restart();
            Run(1f);
            Click("SettingsTab");
            Assert.False(Scene.Settings.transform.Find("VibrationToggle").gameObject.activeSelf);
        }
        finally
        {
            UnityHost.Version = "1.0";
            UnityHost.Platform = RuntimePlatform.Android;
        }
    }

    [Fact]
    public void StoredSettingsAndFlagsSurviveARestart()
    {
        StartAndAccept();
        PlayerData data = Scene.GameController.PlayerData;
        Assert.True(data.IsFirstTimePlaying);
        Assert.False(data.HasOpenedTools);
        data.IsFirstTimePlaying = false;
        data.HasOpenedTools = true;
        data.SetGameConfiguration(new GameRemoteConfiguration(0.5f, 0.9f, 0.25f, false, false, 12, 7));
        // Flags are stored as the strings "True" or "False".
        Assert.Equal("False", PlayerPrefs.GetString("FirstTimePlaying"));

        // With the server stopped, the values checked after the restart are the ones stored here.
        Server.Stop();
        Restart();
        UnityHost.Step();
        data = Scene.GameController.PlayerData;
        Assert.False(data.IsFirstTimePlaying);
        Assert.True(data.HasOpenedTools);
        PlayerData.GameSettings s = data.Settings;
        Assert.Equal((0.5f, 0.9f, 0.25f, false, false, 12, 7),
            (s.HoldPaintDelay, s.MaxZoom, s.ZoomPanOffset, s.AdsEnabled, s.BannerEnabled, s.InterstitialInterval, s.NotFinishedDelay));
    }
}

using System;
using System.Collections.Generic;
using Elronex.Core.Helpers;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Banner, interstitial and rewarded video. The ad network's events are handled on the main thread
/// in Update; loadingCallback fires when a requested rewarded video has loaded or failed.
/// </summary>
public class AdsManager : Singleton<AdsManager>, ILoadingCallbacker
{
    [SerializeField] private string bannerId;
    [SerializeField] private string interstitialId;
    [SerializeField] private string rewardedId;

    private readonly Queue<Action> mainThreadActions = new Queue<Action>();
    private BannerView banner;
    private InterstitialAd interstitial;
    private RewardedAd rewardedAd;
    private Action rewardAction;
    private float lastInterstitialTime = float.NegativeInfinity;

    /// <summary>
    /// Whether the banner was last asked to show.
    /// </summary>
    public bool OnShowBanner { get; private set; }

    public event Action loadingCallback;

    protected override void Awake()
    {
        base.Awake();
        MobileAds.Initialize(status => { });
        banner = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
        banner.LoadAd(new AdRequest.Builder().Build());
        LoadInterstitial();
    }

    private void Update()
    {
        while (true)
        {
            Action action;
            lock (mainThreadActions)
            {
                if (mainThreadActions.Count == 0)
                {
                    return;
                }
                action = mainThreadActions.Dequeue();
            }
            action();
        }
    }

    private void RunOnMainThread(Action action)
    {
        lock (mainThreadActions)
        {
            mainThreadActions.Enqueue(action);
        }
    }

    /// <summary>
    /// The banner shows only when the settings enable ads and banners, outside RoyalMode.
    /// </summary>
    public void ShowBanner(bool show)
    {
        OnShowBanner = show;
        var settings = GameController.instance.PlayerData.Settings;
        if (show && settings.AdsEnabled && settings.BannerEnabled && !GameController.instance.RoyalMode)
        {
            banner.Show();
        }
        else
        {
            banner.Hide();
        }
    }

    /// <summary>
    /// Shows an interstitial when ads are enabled, outside RoyalMode, and not within
    /// InterstitialInterval seconds of the last one.
    /// </summary>
    public void ShowSampleAds()
    {
        var settings = GameController.instance.PlayerData.Settings;
        if (!settings.AdsEnabled || GameController.instance.RoyalMode || Time.time - lastInterstitialTime < settings.InterstitialInterval)
        {
            return;
        }
        if (!interstitial.IsLoaded())
        {
            LoadInterstitial();
            return;
        }
        lastInterstitialTime = Time.time;
        interstitial.Show();
        Singleton<AnalyticsManager>.Instance.SendEventToAmplitude(AmplitudeEvents.ads_shown, new Dictionary<string, object> { { "type", "interstitial" } });
    }

    private void LoadInterstitial()
    {
        interstitial = new InterstitialAd(interstitialId);
        interstitial.OnAdClosed += (sender, args) => RunOnMainThread(LoadInterstitial);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    /// <summary>
    /// Loads and shows a rewarded video; reward runs once the ad reports the reward.
    /// </summary>
    public void showRewardedVideo(Action reward)
    {
        rewardAction = reward;
        rewardedAd = new RewardedAd(rewardedId);
        rewardedAd.OnAdLoaded += (sender, args) => RunOnMainThread(OnRewardedLoaded);
        rewardedAd.OnAdFailedToLoad += (sender, args) => RunOnMainThread(OnLoadingEnded);
        rewardedAd.OnUserEarnedReward += (sender, args) => RunOnMainThread(OnRewardEarned);
        rewardedAd.LoadAd(new AdRequest.Builder().Build());
    }

    private void OnRewardedLoaded()
    {
        OnLoadingEnded();
        rewardedAd.Show();
        Singleton<AnalyticsManager>.Instance.SendEventToAmplitude(AmplitudeEvents.ads_shown, new Dictionary<string, object> { { "type", "rewarded" } });
    }

    private void OnLoadingEnded()
    {
        if (loadingCallback != null)
        {
            loadingCallback();
        }
    }

    private void OnRewardEarned()
    {
        Action reward = rewardAction;
        rewardAction = null;
        if (reward != null)
        {
            reward();
        }
    }

    public void ClearListeners()
    {
        loadingCallback = null;
    }
}

// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads that load and report shown, rewarded and closed at once; no network.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class InitializationStatus
    {
    }

    public static class MobileAds
    {
        /// <summary>Setting: ad requests fail to load (no fill).</summary>
        public static bool NoFillForTest;

        /// <summary>What was shown, in order: "banner shown", "banner hidden", "interstitial shown", "rewarded shown", "rewarded earned".</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Adds to Log and writes the line to standard output.</summary>
        internal static void Record(string what)
        {
            Log.Add(what);
            Console.WriteLine("[Ads] " + what);
        }

        public static void Initialize(Action<InitializationStatus> initCompleteAction) => initCompleteAction?.Invoke(new InitializationStatus());
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    /// <summary>Loading reports OnAdLoaded (or OnAdFailedToLoad with no fill) before returning.</summary>
    public abstract class AdBase
    {
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            loaded = !MobileAds.NoFillForTest;
            if (loaded)
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
        }

        public bool IsLoaded() => loaded;

        /// <summary>A loaded full-screen ad opens, runs between, closes and is used up.</summary>
        protected void ShowFullScreen(string kind, Action between)
        {
            if (!loaded)
                return;
            loaded = false;
            MobileAds.Record(kind + " shown");
            between?.Invoke();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView : AdBase
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void Show() => MobileAds.Record("banner shown");

        public void Hide() => MobileAds.Record("banner hidden");
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void Show() => ShowFullScreen("interstitial", null);
    }

    public class RewardedAd : AdBase
    {
        public RewardedAd(string adUnitId)
        {
        }

        public event EventHandler<Reward> OnUserEarnedReward;

        public void Show() => ShowFullScreen("rewarded", () =>
        {
            MobileAds.Record("rewarded earned");
            OnUserEarnedReward?.Invoke(this, new Reward());
        });
    }
}

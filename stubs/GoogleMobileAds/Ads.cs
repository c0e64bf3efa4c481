// Stand-in for the ad service's SDK (GoogleMobileAds.Api): a rewarded video that is always there
// (unless TILES_NO_ADS=1) and a banner that can be shown and hidden. No network, no real ads.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private bool loaded;

        public static RewardBasedVideoAd Instance { get { return instance ??= new RewardBasedVideoAd(); } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        // Answers at once: loaded, or "No fill" when TILES_NO_ADS=1.
        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = Environment.GetEnvironmentVariable("TILES_NO_ADS") != "1";
            if (loaded)
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            UnityEngine.Debug.Log("Ad shown: rewarded");
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class BannerView
    {
        public bool IsShowing { get; private set; }

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        // A loaded banner shows, as the real one does.
        public void LoadAd(AdRequest request) { IsShowing = true; }
        public void Show() { IsShowing = true; }
        public void Hide() { IsShowing = false; }
        public void Destroy() { IsShowing = false; }
    }
}

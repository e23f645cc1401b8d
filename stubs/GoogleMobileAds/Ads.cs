// Stand-in for the mobile ad service's SDK: no ad is fetched or drawn. Each ad loads at once, and
// showing or hiding one prints a line to standard output.
using System;

namespace GoogleMobileAds.Api
{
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

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class BannerView
    {
        bool loaded;
        bool shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>
        /// LoadAd marks the ad loaded at once and ignores the request, unlike the real SDK, which
        /// fetches the ad over the network and reports back through events.
        /// </summary>
        public void LoadAd(AdRequest request) => loaded = true;

        public void Show()
        {
            if (loaded && !shown)
                Console.WriteLine("[ad] banner shown");
            shown = loaded;
        }

        public void Hide()
        {
            if (shown)
                Console.WriteLine("[ad] banner hidden");
            shown = false;
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            Console.WriteLine("[ad] interstitial shown");
            loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        bool loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public void LoadAd(AdRequest request, string adUnitId) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            Console.WriteLine("[ad] rewarded video shown");
            loaded = false;
        }
    }
}

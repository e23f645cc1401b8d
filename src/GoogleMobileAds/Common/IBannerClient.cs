namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    // Exposes the banner interface.
    internal interface IBannerClient
    {
        // This event is fired when a banner is loaded.
        event EventHandler<EventArgs> OnAdLoaded;

        // This event is fired when a banner has failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // This event is fired when a banner lands on the screen.
        event EventHandler<EventArgs> OnAdOpening;

        // This event is fired when a banner is closed
        event EventHandler<EventArgs> OnAdClosed;

        // This event is fired when a banner leaves the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a banner view with the specified channel and position. Extra publisher
        // provided search params are inserted into the ad request. 
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Creates a banner view with the specified channel and x, y position. Extra publisher
        // provided search params are inserted into the ad request. 
        void CreateBannerView(string adUnitId, AdSize adSize, int x, int y);

        // Registers that an ad request has been made on the banner.
        void LoadAd(AdRequest request);

        // Shows the banner ad if it is hidden.
        void ShowBannerView();

        // Hides the banner ad if it is showing.
        void HideBannerView();

        // Destroys the banner ad.
        void DestroyBannerView();
    }
}

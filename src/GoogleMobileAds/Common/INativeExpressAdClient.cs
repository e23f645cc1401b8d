namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    // Exposes the native express ad interface.
    internal interface INativeExpressAdClient
    {
        // This event is fired when a native express ad is loaded.
        event EventHandler<EventArgs> OnAdLoaded;

        // This event is fired when a native express ad has failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // This event is fired when a native express ad lands on the screen.
        event EventHandler<EventArgs> OnAdOpening;

        // This event is fired when a native express ad is closed
        event EventHandler<EventArgs> OnAdClosed;

        // This event is fired when a native express ad leaves the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a native express ad view with the specified channel and position. Extra publisher
        // provided search params are inserted into the ad request. 
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);

        // Creates a native express ad view with the specified channel and x, y position. Extra publisher
        // provided search params are inserted into the ad request. 
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

        // Registers that an ad request has been made on the Native express ad.
        void LoadAd(AdRequest request);

        // Shows the Native express ad if it is hidden.
        void ShowNativeExpressAdView();

        // Hides the Native express ad if it is showing.
        void HideNativeExpressAdView();

        // Destroys the Native express ad.
        void DestroyNativeExpressAdView();
    }
}

namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    // Exposes the ad loader client interface. A new instance of an AdLoaderClient is
    // returned when building an AdLoader object.
    internal interface IAdLoaderClient
    {
        // This event is fired when an ad has failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // This event triggers when custom native ad is loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Registers that an ad request has been made the loader.
        void LoadAd(AdRequest request);
    }
}

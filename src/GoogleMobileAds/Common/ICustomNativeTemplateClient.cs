namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;
    using System.Collections.Generic;

    // Internal interface. Exposes the Custom Native Template interface.
    internal interface ICustomNativeTemplateClient
    {
        // Gets the id of the template used by the custom native ad.
        string GetTemplateId();

        // Gets the image for the given key as a byte array.
        byte[] GetImageByteArray(string key);

        // Get all the available assets keys.
        List<string> GetAvailableAssetNames();

        // Get a string asset.
        string GetText(string key);

        // Notifies that the custom native ad has been clicked on. 
        void PerformClick(string assetName);

        // Records that a custom native ad was displayed.
        void RecordImpression();
    }
}

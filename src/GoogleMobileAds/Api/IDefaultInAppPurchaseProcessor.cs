namespace GoogleMobileAds.Api
{
    // The IDefaultInAppPurchaseProcessor interface represents a default in-app purchase processor.
    // It encapsulates all the information needed to facilitate the in-app purchase process.
    public interface IDefaultInAppPurchaseProcessor
    {
        // Call when an in-app purchase is successful. <see cref="IInAppPurchaseResult"/> contains a method
        // which must be made on the instance when the in-app purchase process has ended which allows
        // Google Mobile Ads to handle the resolution of the in-app purchase.
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        // Call when a purchase needs to be checked to see if it is valid. Return true if
        // it is valid in which case Google Mobile Ads will invoke ProcessCompletedInAppPurchase and
        // attempt to resolve the purchase and reward the player.
        bool IsValidPurchase(string sku);

        // Android only method. This value is from the Google Play store's publisher control panel. 
        // It is used to validate the purchases made via the store.
        string AndroidPublicKey { get; }
    }
}

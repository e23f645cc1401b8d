namespace GoogleMobileAds.Api
{
    // The IInAppPurchaseResult interface encapsulates the result of an in-app purchase.
    public interface IInAppPurchaseResult
    {
        // Obtains the product id of the purchase.
        string ProductId { get; }

        // Call this method to complete the purchase process. Must be called when the in-app purchase process
        // ends in order for Google Mobile Ads to properly keep track of the purchase and ensure that proper
        // Google Mobile Ads events are being called.
        void FinishPurchase();
    }
}

namespace GoogleMobileAds.Api
{
    // The ICustomInAppPurchase interface encapsulates all the information that comprises an in-app purchase.
    public interface ICustomInAppPurchase
    {
        // Obtains the product id of the purchase.
        string ProductId { get; }

        // Records the resolution of the purchase.
        // This is used by mediation partners for reporting purposes only and does not effect the purchase.
        void RecordResolution(PurchaseResolutionType resolution);
    }
}

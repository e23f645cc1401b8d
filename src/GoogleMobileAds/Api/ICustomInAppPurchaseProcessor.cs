namespace GoogleMobileAds.Api
{
    // The ICustomInAppPurchaseProcessor interface represents a custom in-app purchase processor.
    // Mediation partners supporting in-app purchases implement this interface.
    public interface ICustomInAppPurchaseProcessor
    {
        // Call when an in-app purchase is successful. <see cref="ICustomInAppPurchase"/> contains information
        // about the purchase which can be used to verify the authenticity of the purchase.
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}

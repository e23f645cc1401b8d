/*
 * Outcomes that can be recorded for an in-app purchase through RecordResolution.
 */
namespace GoogleMobileAds.Api
{
    public enum PurchaseResolutionType
    {
        Failure,
        Success,
        Cancelled,
        InvalidProduct
    }
}

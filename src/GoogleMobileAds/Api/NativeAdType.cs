namespace GoogleMobileAds.Api
{
    // An enumeration of the valid native ad types.
    public enum NativeAdType
    {
        /// <summary>
        /// The only native ad type offered.
        /// </summary>
        CustomTemplate
    }
}

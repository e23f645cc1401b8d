namespace GoogleMobileAds.Api
{
    // An enumeration of the gender values describing the gender of a user.
    public enum Gender
    {
        /// <summary>
        /// Explicit values keep each gender's number fixed regardless of member order.
        /// </summary>
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}

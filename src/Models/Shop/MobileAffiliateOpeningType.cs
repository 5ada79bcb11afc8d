namespace Branevel.Mobile.Models.Shop
{
    /// <summary>
    /// Where the merchant's site opens: in the app's buying browser or in the default browser.
    /// </summary>
    public enum MobileAffiliateOpeningType
    {
        None,
        InAppWebview,
        DefaultBrowser
    }
}

/*
 * Ids of the annex pages, and the model holding a fetched page's content.
 */
namespace Branevel.Mobile.Models.AnnexPage
{
    public enum AnnexPageEnum
    {
        PrivacyPolicy = 1,
        CGU = 2
    }

    public class AnnexPageNativeAppViewModel
    {
        public string Content { get; set; }
    }
}

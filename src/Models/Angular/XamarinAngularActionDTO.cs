/*
 * Shapes of the JSON the front site sends through the web view bridge. The envelope holds an
 * action name and its data as a raw JSON object, which can be read into one of the payload classes
 * below. The enums give the registration context and the third-party sign-in services.
 */
using Newtonsoft.Json.Linq;

namespace Branevel.Mobile.Models.Angular
{
    /// <summary>
    /// Envelope of every message the front site sends through the web view's bridge:
    /// the action's name and its data.
    /// </summary>
    public class XamarinAngularActionDTO
    {
        public string action { get; set; }
        /// <summary>
        /// Kept as a JObject, so the payload type can be chosen once the action name is known.
        /// </summary>
        public JObject data { get; set; }
    }

    public class XamarinAngularLoginDTO
    {
        public string redirectToUrl { get; set; }
        public string sponsorshipCode { get; set; }
        public int shopId { get; set; }
        public int partnerId { get; set; }
        public RegistrationShopType registrationShopType { get; set; }
        /// <summary>
        /// Nullable, so a payload that leaves it out is told apart from false.
        /// </summary>
        public bool? hasConfirmedEmail { get; set; }
    }

    public class XamarinAngularRegisterDTO
    {
        public string redirectToUrl { get; set; }
        public string sponsorshipCode { get; set; }
        public int shopId { get; set; }
        public int partnerId { get; set; }
        public RegistrationShopType registrationShopType { get; set; }
        public bool newsletterOptIn { get; set; }
        public bool cguAccepted { get; set; }
    }

    public class XamarinAngularOpenMerchantWebsiteDTO
    {
        public string redirectToUrl { get; set; }
        public int shopId { get; set; }
        /// <summary>
        /// Null when no particular deal is meant.
        /// </summary>
        public int? dealId { get; set; }
    }

    public class XamarinAngularAssociateThirdPartyDTO
    {
        public ThirdPartyAuthServiceEnum thirdPartyAuthService { get; set; }
        public string userId { get; set; }
    }

    /// <summary>
    /// Members are numbered 0, 1 and 2 by default.
    /// </summary>
    public enum RegistrationShopType
    {
        None,
        Shop,
        Partner
    }

    public enum ThirdPartyAuthServiceEnum
    {
        Facebook,
        Apple,
        Google
    }
}

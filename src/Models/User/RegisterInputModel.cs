/*
 * Registration form data: credentials with a confirmation copy, sign-up method, callback URL,
 * optional sponsorship code, terms acceptance and newsletter opt-in, plus shop and partner
 * context.
 */
using Branevel.Mobile.Models.Angular;

namespace Branevel.Mobile.Models.User
{
    public class RegisterInputModel
    {
        public string FirstName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string Method { get; set; }
        public string CallbackUrl { get; set; }

        public string SponsorshipCode { get; set; }

        /// <summary>
        /// ShopId and PartnerId are non-nullable ints, so an unset value is 0.
        /// </summary>
        public int ShopId { get; set; }

        public bool CGUAccepted { get; set; }

        public int PartnerId { get; set; }
        public RegistrationShopType RegistrationShopType { get; set; }
        public bool NewsletterOptIn { get; set; }
    }
}

/*
 * Drives the login modal. The email sign-in command hands the stored site context to the
 * authentication service, and the register command swaps this modal for the register one. The
 * sponsorship, shop, partner, registration type and return-URL fields come from
 * LoginViewModelBase, and this class only reads them.
 */
using System.Threading.Tasks;
using Branevel.Mobile.Models.Angular;
using Branevel.Mobile.Services.Authentication;
using Branevel.Mobile.Services.Navigation;
using Branevel.Mobile.Services.Settings;
using Branevel.Mobile.ViewModels.Base;

namespace Branevel.Mobile.ViewModels
{
    public class LoginViewModel : LoginViewModelBase
    {
        public LoginViewModel(INavigationService navigationService, IAuthenticationService authenticationService, IStoreUserData storeUserData)
            : base(navigationService, authenticationService, storeUserData)
        {
        }

        /// <summary>
        /// Each read of the property creates a new AsyncCommand. The terms and newsletter values
        /// are passed as they stand in the base fields.
        /// </summary>
        public IAsyncCommand SignInEmailCommand => new AsyncCommand(() =>
            _authenticationService.AuthProcess(AuthType.Login, _sponsorshipCode, _shopId, _partnerId, _registrationShopType, TermsAndConditions.Value, NewsletterOptIn.Value));

        /// <summary>
        /// Replaces this screen by the register one, with the site's data.
        /// </summary>
        public IAsyncCommand RegisterCommand => new AsyncCommand(async () =>
        {
            // Closing is awaited before navigating. The DTO then carries the same site context, so
            // the register screen receives the data this screen was opened with.
            await CloseCommand.ExecuteAsync(null);
            await _navigationService.NavigateModalAsync<RegisterViewModel>(new XamarinAngularRegisterDTO
            {
                redirectToUrl = _returnUrl,
                sponsorshipCode = _sponsorshipCode,
                shopId = _shopId,
                partnerId = _partnerId,
                registrationShopType = _registrationShopType
            });
        });
    }
}

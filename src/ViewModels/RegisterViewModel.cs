/*
 * Drives the register modal. It requires the terms checkbox to be accepted before any
 * registration, then either runs email registration through the authentication service or hands
 * off to the base class's third-party sign-in. On initialisation it looks up the sponsorship code,
 * if there is one, to build a banner with the reward and the sponsor. It can also open the terms
 * and privacy pages, or swap to the login modal with the same site context.
 */
using System.Threading.Tasks;
using Branevel.Mobile.Models.Angular;
using Branevel.Mobile.Models.AnnexPage;
using Branevel.Mobile.Resources;
using Branevel.Mobile.Services.Account;
using Branevel.Mobile.Services.Authentication;
using Branevel.Mobile.Services.Navigation;
using Branevel.Mobile.Services.Settings;
using Branevel.Mobile.Validations;
using Branevel.Mobile.ViewModels.Base;

namespace Branevel.Mobile.ViewModels
{
    public class RegisterViewModel : LoginViewModelBase
    {
        readonly IAccountService _accountService;

        string _sponsorshipMessage;

        public RegisterViewModel(INavigationService navigationService, IAuthenticationService authenticationService, IStoreUserData storeUserData, IAccountService accountService)
            : base(navigationService, authenticationService, storeUserData)
        {
            _accountService = accountService;
            // Adds an IsValueTrueRule to the base's terms field, so Validate fails until the box
            // is ticked. Its message fills the required-field text with the terms title.
            _termsAndConditions.Validations.Add(new IsValueTrueRule<bool> { ValidationMessage = AppResourcesExtend.Format(AppResources.Login__Required, AppResources.Register__CguTitle) });
        }

        /// <summary>
        /// The banner shown when the user was invited with a sponsorship code; null without one.
        /// </summary>
        public string SponsorshipMessage
        {
            get => _sponsorshipMessage;
            set
            {
                _sponsorshipMessage = value;
                OnPropertyChanged(nameof(SponsorshipMessage));
            }
        }

        public IAsyncCommand RegisterEmailCommand => new AsyncCommand(() => RegisterAsync(AuthType.Register));
        public IAsyncCommand RegisterFacebookCommand => new AsyncCommand(() => RegisterAsync(AuthType.Facebook));
        public IAsyncCommand RegisterGoogleCommand => new AsyncCommand(() => RegisterAsync(AuthType.Google));
        public IAsyncCommand RegisterAppleCommand => new AsyncCommand(() => RegisterAsync(AuthType.Apple));

        /// <summary>
        /// Replaces this screen by the login one, with the site's data.
        /// </summary>
        public IAsyncCommand LoginCommand => new AsyncCommand(async () =>
        {
            await CloseCommand.ExecuteAsync(null);
            await _navigationService.NavigateModalAsync<LoginViewModel>(new XamarinAngularLoginDTO
            {
                redirectToUrl = _returnUrl,
                sponsorshipCode = _sponsorshipCode,
                shopId = _shopId,
                partnerId = _partnerId,
                registrationShopType = _registrationShopType
            });
        });

        public override async Task InitializeAsync(object navigationData)
        {
            // The base call runs first, and _sponsorshipCode is read only after it returns.
            await base.InitializeAsync(navigationData);

            if (!string.IsNullOrWhiteSpace(_sponsorshipCode))
            {
                try
                {
                    var sponsorshipInfo = await _accountService.GetSponsorshipInfo(_sponsorshipCode);
                    // The amount fills the first argument and the proposer's name the second. A
                    // lookup failure leaves SponsorshipMessage at its previous value, null on a
                    // fresh screen.
                    SponsorshipMessage = AppResourcesExtend.Format(AppResources.Register__Sponsorship_var_registrationAmount_sponsorName, sponsorshipInfo.RegistrationAmount, sponsorshipInfo.ProposerName);
                }
                catch
                {
                    // an unknown code shows no banner
                }
            }
        }

        /// <summary>
        /// The enum value selects which annex page the modal loads: CGU here, PrivacyPolicy below.
        /// </summary>
        public Task OpenCgu() => _navigationService.NavigateModalAsync<AnnexPageViewModel>(AnnexPageEnum.CGU);

        public Task OpenPrivacyPolicy() => _navigationService.NavigateModalAsync<AnnexPageViewModel>(AnnexPageEnum.PrivacyPolicy);

        /// <summary>
        /// Registers only once the terms are accepted; otherwise their rule's message shows.
        /// </summary>
        private async Task RegisterAsync(AuthType authType)
        {
            // Re-assigns the current value so that the field's setter runs before Validate. The
            // value itself is unchanged.
            TermsAndConditions.Value = TermsAndConditions.Value;
            if (!TermsAndConditions.Validate())
            {
                return;
            }

            // Only email registration passes the consent and newsletter flags to AuthProcess.
            // Facebook, Google and Apple go through SignInThirdPartyAuthService from the base
            // class.
            if (authType == AuthType.Register)
            {
                await _authenticationService.AuthProcess(authType, _sponsorshipCode, _shopId, _partnerId, _registrationShopType, TermsAndConditions.Value, NewsletterOptIn.Value);
            }
            else
            {
                await SignInThirdPartyAuthService(authType);
            }
        }
    }
}

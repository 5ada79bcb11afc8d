/*
 * Serves as the shared base for login and registration screens that hand sign-in to an
 * authentication service. InitializeAsync copies the return URL, sponsorship code, shop, partner
 * and shop type out of an incoming register or login transfer object. The Facebook, Apple and
 * Google commands later pass those values, plus the terms and newsletter checkbox values, to
 * AuthProcess. The service drives the screen back through two events: its busy event toggles
 * IsBusy, which also swaps the background colour, and its close event closes the modal. Both
 * subscriptions are made in the constructor and dropped only in CloseAsync.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Branevel.Mobile.Models.Angular;
using Branevel.Mobile.Services.Navigation;
using Branevel.Mobile.Services.Authentication;
using Branevel.Mobile.Services.Settings;
using Branevel.Mobile.Validations;

namespace Branevel.Mobile.ViewModels.Base
{
    public abstract class LoginViewModelBase : ViewModelBase
    {
        #region protected members
        protected readonly IAuthenticationService _authenticationService;
        protected readonly IStoreUserData _storeUserData;
        protected object _navigationData = null;
        protected string _returnUrl;
        protected string _sponsorshipCode;
        protected int _shopId;
        protected int _partnerId;
        protected RegistrationShopType _registrationShopType;
        protected string _externalAccessToken;
        protected string _firstName;
        protected string _lastName;
        #endregion

        #region private members
        /// <summary>
        /// Starts from the white resource so the idle background matches what the IsBusy setter
        /// restores when busy becomes false; the as cast yields null if the resource is not a
        /// Color.
        /// </summary>
        private Color _backgroundColor = Application.Current.Resources["WhiteColor"] as Color;
        protected ValidatableObject<bool> _termsAndConditions = new ValidatableObject<bool>();
        private ValidatableObject<bool> _newsletterOptIn = new ValidatableObject<bool>();
        protected bool? _hasConfirmedEmail = false;
        #endregion

        #region Busy
        #region BackgroundColor
        /// <summary>
        /// Overrides the base flag so that each change also picks the background: the main colour
        /// while busy, white otherwise. The setter raises its notifications even when the value is
        /// unchanged.
        /// </summary>
        public override bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
                if (_isBusy)
                    BackgroundColor = Application.Current.Resources["MainColor"] as Color;
                else
                    BackgroundColor = Application.Current.Resources["WhiteColor"] as Color;
            }
        }
        public Color BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }
        #endregion
        #endregion

        #region public properties
        public ValidatableObject<bool> TermsAndConditions
        {
            get { return _termsAndConditions; }
            set
            {
                _termsAndConditions = value;
                OnPropertyChanged("TermsAndConditions");
            }
        }
        public ValidatableObject<bool> NewsletterOptIn
        {
            get { return _newsletterOptIn; }
            set
            {
                _newsletterOptIn = value;
                OnPropertyChanged("NewsletterOptIn");
            }
        }
        public bool? HasConfirmedEmail
        {
            get { return _hasConfirmedEmail; }
            set
            {
                _hasConfirmedEmail = value;
                OnPropertyChanged("HasConfirmedEmail");
            }
        }
        /// <summary>
        /// Each read builds a new AsyncCommand, so the in-progress guard of one instance does not
        /// cover a command obtained by another read. The same holds for the three sign-in commands
        /// below.
        /// </summary>
        public IAsyncCommand CloseCommand
        {
            get
            {
                return new AsyncCommand(() => CloseAsync());
            }
        }

        #region Authentication
        public IAsyncCommand SignInFacebookCommand
        {
            get
            {
                return new AsyncCommand(async () =>
                    await SignInThirdPartyAuthService(AuthType.Facebook));
            }
        }
        public IAsyncCommand SignInAppleCommand
        {
            get
            {
                return new AsyncCommand(async () =>
                   await SignInThirdPartyAuthService(AuthType.Apple));
            }
        }
        public IAsyncCommand SignInGoogleCommand
        {
            get
            {
                return new AsyncCommand(async () =>
                  await SignInThirdPartyAuthService(AuthType.Google));
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Subscribes to the service events here; they stay attached until CloseAsync runs, whether
        /// that is reached from CloseCommand or from the service's own close event.
        /// </summary>
        public LoginViewModelBase(INavigationService navigationService, IAuthenticationService authenticationService,
            IStoreUserData storeUserData) : base(navigationService)
        {
            _authenticationService = authenticationService;
            _storeUserData = storeUserData;
            _authenticationService.BusyEvent += AuthenticationService_BusyEvent;
            _authenticationService.CloseEvent += AuthenticationService_CloseEvent;
        }

        #region Initialize
        public override Task InitializeAsync(object navigationData)
        {
            if (navigationData is not null)
            {
                // A register object also seeds the newsletter and terms checkboxes, while a login
                // object carries the email-confirmation flag instead. For null or any other type
                // the fields keep their current values, which start as null, zero or default.
                if (navigationData is XamarinAngularRegisterDTO registerDTO)
                {
                    _returnUrl = registerDTO.redirectToUrl;
                    _sponsorshipCode = registerDTO.sponsorshipCode;
                    _shopId = registerDTO.shopId;
                    _partnerId = registerDTO.partnerId;
                    _registrationShopType = registerDTO.registrationShopType;
                    NewsletterOptIn.Value = registerDTO.newsletterOptIn;
                    TermsAndConditions.Value = registerDTO.cguAccepted;
                }
                if (navigationData is XamarinAngularLoginDTO loginDTO)
                {
                    _returnUrl = loginDTO.redirectToUrl;
                    _sponsorshipCode = loginDTO.sponsorshipCode;
                    _shopId = loginDTO.shopId;
                    _partnerId = loginDTO.partnerId;
                    _registrationShopType = loginDTO.registrationShopType;
                    // The field is written directly rather than through the property, so the
                    // change notification has to be raised by hand on the next line.
                    _hasConfirmedEmail = loginDTO.hasConfirmedEmail;
                    OnPropertyChanged("HasConfirmedEmail");
                }
            }
            _navigationData = navigationData;
            return base.InitializeAsync(navigationData);
        }
        #endregion

        #region Authentication
        /// <summary>
        /// Reads the checkbox values at the moment the command runs, so the user's latest choices
        /// reach the service rather than the ones copied in at initialisation.
        /// </summary>
        protected async Task SignInThirdPartyAuthService(AuthType authType) =>
           await _authenticationService.AuthProcess(authType, _sponsorshipCode, _shopId, _partnerId,
               _registrationShopType, TermsAndConditions.Value, NewsletterOptIn.Value);
        #endregion
        #region Events
        private void AuthenticationService_BusyEvent(object sender, bool e)
        {
            IsBusy = e;
        }
        private async void AuthenticationService_CloseEvent(object sender, EventArgs e)
        {
            await CloseAsync();
        }
        #endregion

        #region Close
        /// <summary>
        /// Unsubscribes before closing so later busy or close events from the service no longer
        /// reach this view model, then closes the modal with the flag set to true.
        /// </summary>
        private Task CloseAsync()
        {
            _authenticationService.BusyEvent -= AuthenticationService_BusyEvent;
            _authenticationService.CloseEvent -= AuthenticationService_CloseEvent;
            return _navigationService.CloseModalAsync(true);
        }
        #endregion
    }
}

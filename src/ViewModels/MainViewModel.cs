/*
 * Hosts the front site in a web view and turns JSON actions posted by the site into native
 * behaviour: the login, register, merchant and app-info modals, logout, third-party account
 * linking and storing the user's profile. Source starts at the configured front endpoint and, like
 * the CanGoBack flag, raises change notifications for bindings. After a profile arrives, the push
 * prompt runs only while no answer is stored. The answer is saved, and a granted status registers
 * the device token with the backend. FireAngularEvent is a message type that carries a string for
 * the site.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json;
using Branevel.Mobile.Models.Angular;
using Branevel.Mobile.Models.User;
using Branevel.Mobile.Resources;
using Branevel.Mobile.Services.Authentication;
using Branevel.Mobile.Services.Navigation;
using Branevel.Mobile.Services.PushNotification;
using Branevel.Mobile.Services.Settings;
using Branevel.Mobile.Services.User;
using Branevel.Mobile.ViewModels.Base;
using Branevel.Mobile.ViewModels.Settings;

namespace Branevel.Mobile.ViewModels
{
    /// <summary>
    /// An event told to the front site (window.fireAngularEvent).
    /// </summary>
    public class FireAngularEvent : ValueChangedMessage<string>
    {
        public FireAngularEvent(string value) : base(value)
        {
        }
    }

    /// <summary>
    /// The main page: the front site in the web view, and the native screens and services its actions open.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        readonly IAuthenticationService _authenticationService;
        readonly IStoreUserData _storeUserData;
        readonly IPushNotificationService _pushNotificationService;
        readonly IUserService _userService;

        string _source = GlobalSetting.Instance.BaseFrontEndpoint;
        bool _canGoBack;

        public MainViewModel(INavigationService navigationService, IAuthenticationService authenticationService, IStoreUserData storeUserData,
            IPushNotificationService pushNotificationService, IUserService userService)
            : base(navigationService)
        {
            _authenticationService = authenticationService;
            _storeUserData = storeUserData;
            _pushNotificationService = pushNotificationService;
            _userService = userService;
        }

        public string Source
        {
            get => _source;
            set
            {
                _source = value;
                OnPropertyChanged(nameof(Source));
            }
        }

        public bool CanGoBack
        {
            get => _canGoBack;
            set
            {
                _canGoBack = value;
                OnPropertyChanged(nameof(CanGoBack));
            }
        }

        /// <summary>
        /// Opens the screen or service that the site's action names; a payload that can't be read does nothing.
        /// </summary>
        public async void ReceiveActionFromAngular(string payload)
        {
            try
            {
                var message = JsonConvert.DeserializeObject<XamarinAngularActionDTO>(payload);
                // The ?. operator lets a payload of the JSON text null fall through the switch. An
                // unknown action also matches no case and does nothing.
                switch (message?.action)
                {
                    case "login":
                        // The data object is converted to the DTO that the target screen expects.
                        // When data is absent, null is passed as the navigation data.
                        await _navigationService.NavigateModalAsync<LoginViewModel>(message.data?.ToObject<XamarinAngularLoginDTO>());
                        break;
                    case "register":
                        await _navigationService.NavigateModalAsync<RegisterViewModel>(message.data?.ToObject<XamarinAngularRegisterDTO>());
                        break;
                    case "openMerchantWebsite":
                        await _navigationService.NavigateModalAsync<BuyingInterstitialViewModel>(message.data?.ToObject<XamarinAngularOpenMerchantWebsiteDTO>());
                        break;
                    case "logout":
                        await _authenticationService.LogoutProcess();
                        break;
                    case "associateThirdParty":
                        // With no data object this throws a NullReferenceException, which the
                        // catch below absorbs, so nothing is linked.
                        var associate = message.data.ToObject<XamarinAngularAssociateThirdPartyDTO>();
                        await _authenticationService.AssociateAccountToThirdParty(associate.thirdPartyAuthService, associate.userId);
                        break;
                    case "userInfo":
                        // The profile is saved before the prompt because AskPushPermissionIfNeeded
                        // reads the user id back from storage.
                        _storeUserData.SetCurrentUserInfo(message.data.ToObject<UserInfo>());
                        await AskPushPermissionIfNeeded();
                        break;
                    case "appInfos":
                        await _navigationService.NavigateModalAsync<AppInfosViewModel>();
                        break;
                }
            }
            catch
            {
                // an unreadable payload or a failed action leaves the site as it is
            }
        }

        /// <summary>
        /// Once signed in, asks the user for push messages if never asked; granted, the device is registered.
        /// </summary>
        private async Task AskPushPermissionIfNeeded()
        {
            // Skips when no user id is stored or when any answer has already been saved. For
            // example, a second userInfo message after consent does not prompt again.
            if (string.IsNullOrWhiteSpace(_storeUserData.CurrentUserInfo?.Id) || _storeUserData.CurrentPermissionStatusForPush != PermissionStatus.Unknown)
            {
                return;
            }

            // DisplayAlert returns true for the validate button and false for the cancel button.
            var accepted = await Application.Current.MainPage.DisplayAlert(
                AppResources.MobileAppNative__AskPush_Title,
                AppResources.MobileAppNative__AskPush_Infos,
                AppResources.MobileAppNative__AskPush_Validate,
                AppResources.MobileAppNative__AskPush_Cancel);

            // Declining the in-app prompt stores Denied without asking the system, so the system
            // request never runs in that case.
            var status = accepted ? await _pushNotificationService.RequestPermission() : PermissionStatus.Denied;
            // The answer is stored before registering, so if RegisterDevice throws, the answer is
            // still saved and the prompt is not repeated.
            _storeUserData.SetCurrentPermissionStatusForPush(status);

            if (status == PermissionStatus.Granted)
            {
                await _userService.RegisterDevice();
            }
        }
    }
}

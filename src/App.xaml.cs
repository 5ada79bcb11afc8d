/*
 * The MAUI application root applies the globally configured culture to the UI thread, shows the
 * app shell, and forwards app links to the navigation service. On start and resume it subscribes
 * to connectivity changes, which are broadcast through MessagingCenter, and syncs push-device
 * registration with the OS permission; sleeping removes the connectivity handler.
 */
using Microsoft.Maui.ApplicationModel;
using Branevel.Mobile.Resources;
using Branevel.Mobile.Services.Navigation;
using Branevel.Mobile.Services.PushNotification;
using Branevel.Mobile.Services.Settings;
using Branevel.Mobile.Services.User;
using System.Globalization;

namespace Branevel.Mobile;

public partial class App : Microsoft.Maui.Controls.Application
{
    private readonly INavigationService _navigationService;
    private readonly IPushNotificationService _pushNotificationService;
    private readonly IUserService _userService;
    private readonly IStoreUserData _storeUserData;
    public App(INavigationService navigationService, IStoreUserData storeUserData, IPushNotificationService pushNotificationService, IUserService userService)
    {
        InitializeComponent();
        _navigationService = navigationService;
        _storeUserData = storeUserData;
        _pushNotificationService = pushNotificationService;
        _userService = userService;
        // The culture is set before the AppShell is created, so the shell is built under it.
        CultureInfo cultureInfo = GlobalSetting.Instance.Culture;

        Thread.CurrentThread.CurrentCulture = cultureInfo;
        Thread.CurrentThread.CurrentUICulture = cultureInfo;

        MainPage = new AppShell();
    }

    protected override async void OnStart()
    {
        base.OnStart();

        // This calls the base Application handler, not this class's override, so the resume-only
        // browser and connectivity messages are not sent at start.
        base.OnResume();

        Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

        await CheckPermissionPushAndRegisterOrUnregisterIfNeeded();
    }

    protected override void OnSleep()
    {
        Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
    }

    protected override async void OnResume()
    {
        MessagingCenter.Send(this, "HybridViewBrowserVisibilityVisible");

        Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        // The payload is true when there is no internet access, so subscribers get the current
        // state at once after resume, since changes during sleep were not observed.
        MessagingCenter.Send(this, "ConnectivityChanged", Connectivity.NetworkAccess != NetworkAccess.Internet);

        await CheckPermissionPushAndRegisterOrUnregisterIfNeeded();
    }

    /// <summary>
    /// Acts only when a user id exists and a non-Unknown status was stored. Example: stored Denied,
    /// OS now Granted, so RegisterDevice runs and then Granted is stored. Other new statuses are
    /// stored without a call. If a call throws, the stored status stays unchanged, so the next
    /// start or resume tries again.
    /// </summary>
    private async Task CheckPermissionPushAndRegisterOrUnregisterIfNeeded()
    {
        try
        {
            if (!string.IsNullOrWhiteSpace(_storeUserData.CurrentUserInfo?.Id) && _storeUserData.CurrentPermissionStatusForPush != PermissionStatus.Unknown)
            {
                PermissionStatus currentStatus = await _pushNotificationService.CheckPermission();

                if (currentStatus != PermissionStatus.Unknown && currentStatus != _storeUserData.CurrentPermissionStatusForPush)
                {
                    if (currentStatus == PermissionStatus.Granted)
                    {
                        await _userService.RegisterDevice();
                    }
                    else if (currentStatus == PermissionStatus.Denied)
                    {
                        await _userService.UnRegisterDevice();
                    }

                    _storeUserData.SetCurrentPermissionStatusForPush(currentStatus);
                }
            }
        }
        catch
        {
            // do nothing
        }
    }

    protected override void OnAppLinkRequestReceived(Uri uri)
    {
        // The navigation task is not awaited, so the base handler runs without waiting for it.
        _navigationService.NavigateToLinkUrlAsync(uri.ToString());
        base.OnAppLinkRequestReceived(uri);
    }

    private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs connectivityChangedEventArgs)
    {
        // Any access level other than full Internet counts as disconnected.
        bool isDisconnected = connectivityChangedEventArgs.NetworkAccess != NetworkAccess.Internet;

        if (!isDisconnected)
        {
            // A toast appears only when internet returns, and a loss of access shows none.
            Acr.UserDialogs.UserDialogs.Instance.Toast(new Acr.UserDialogs.ToastConfig(AppResources.MobileAppNative__ConnectivityIsBack) { Position = Acr.UserDialogs.ToastPosition.Bottom });
        }

        MessagingCenter.Send(this, "ConnectivityChanged", isDisconnected);
    }
}

/*
 * Tells the backend about this device's push token and about opened push messages, on behalf of
 * the stored user. Each method builds a view model from the user id in IStoreUserData and, for the
 * two device calls, from the token fetched from IPushNotificationService. It then POSTs that model
 * through IRequestProvider to a path under the front mobile base URL. Responses are discarded, and
 * failures surface as the provider's HttpRequestException.
 */
using Branevel.Data.WebApi.ViewModels.Users;
using Branevel.Data.WebApi.ViewModels.Users.MobileApp;
using Branevel.Mobile.Services.PushNotification;
using Branevel.Mobile.Services.RequestProvider;
using Branevel.Mobile.Services.Settings;
using Microsoft.Maui.ApplicationModel;
using System.Net.Http;
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.User;

public interface IUserService
{
    Task RegisterDevice();
    Task UnRegisterDevice();
    Task TrackPushOpen(int campaignId, int templateId, string messageId);
}

public class UserService : IUserService
{
    private readonly IRequestProvider _requestProvider;
    private readonly IStoreUserData _storeUserData;
    private readonly IPushNotificationService _pushNotificationService;

    public UserService(IRequestProvider requestProvider, IStoreUserData storeUserData, IPushNotificationService pushNotificationService)
    {
        _requestProvider = requestProvider;
        _storeUserData = storeUserData;
        _pushNotificationService = pushNotificationService;
    }

    /// <summary>
    /// Trims a trailing slash from the base, so joining it with a path that starts with '/' leaves
    /// exactly one separator.
    /// </summary>
    private static string Url(string path) => GlobalSetting.Instance.BaseFrontMobileEndpoint.TrimEnd('/') + path;

    public async Task RegisterDevice()
    {
        // The token is awaited while the body object is being built. With no stored user, UserId
        // is sent as null, and Platform is always the fixed value Android.
        await _requestProvider.SendAsync(Url("/api/users/registerDeviceToken"), HttpMethod.Post, new UserRegisterDeviceTokenViewModel
        {
            UserId = _storeUserData.CurrentUserInfo?.Id,
            DeviceToken = await _pushNotificationService.GetToken(),
            Platform = "Android",
            ApplicationName = AppInfo.Name,
            PhoneType = "Phone"
        });
    }

    public async Task UnRegisterDevice()
    {
        await _requestProvider.SendAsync(Url("/api/users/disableDeviceToken"), HttpMethod.Post, new UserDisableDeviceTokenViewModel
        {
            UserId = _storeUserData.CurrentUserInfo?.Id,
            DeviceToken = await _pushNotificationService.GetToken()
        });
    }

    /// <summary>
    /// Campaign, template and message ids are passed through unchanged, together with the stored
    /// user's id, which may be null.
    /// </summary>
    public async Task TrackPushOpen(int campaignId, int templateId, string messageId)
    {
        await _requestProvider.SendAsync(Url("/api/users/mobileapp/trackPushOpen"), HttpMethod.Post, new UserTrackPushOpenViewModel
        {
            UserId = _storeUserData.CurrentUserInfo?.Id,
            CampaignId = campaignId,
            TemplateId = templateId,
            MessageId = messageId
        });
    }
}

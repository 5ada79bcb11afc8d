/*
 * Reports and requests the device's permission to show notifications, and fetches the device's
 * push token from Firebase Cloud Messaging. CheckPermission reads the Android notification setting
 * through NotificationManagerCompat. RequestPermission first runs the plugin's validity check and
 * then reads that same setting, so its answer is whatever the system setting holds afterwards.
 */
using AndroidX.Core.App;
using Microsoft.Maui.ApplicationModel;
using Plugin.Firebase.CloudMessaging;
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.PushNotification;

public interface IPushNotificationService
{
    Task<PermissionStatus> CheckPermission();
    Task<PermissionStatus> RequestPermission();
    Task<string> GetToken();
}

public class PushNotificationService : IPushNotificationService
{
    public Task<PermissionStatus> CheckPermission()
    {
        return Task.FromResult(NotificationManagerCompat.From(Platform.AppContext).AreNotificationsEnabled() ? PermissionStatus.Granted : PermissionStatus.Denied);
    }

    /// <summary>
    /// Asks the system for the notifications permission; a refusal gives Denied.
    /// </summary>
    public async Task<PermissionStatus> RequestPermission()
    {
        try
        {
            await CrossFirebaseCloudMessaging.Current.CheckIfValidAsync();
        }
        catch
        {
            // Any exception from the check counts as a refusal, and the system setting is not read
            // at all.
            return PermissionStatus.Denied;
        }
        return await CheckPermission();
    }

    public Task<string> GetToken()
    {
        return CrossFirebaseCloudMessaging.Current.GetTokenAsync();
    }
}

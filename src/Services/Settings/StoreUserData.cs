/*
 * Persists the signed-in user's profile, the push permission answer, the sign-in type and the
 * access token in MAUI Preferences, so they survive app restarts. The profile is stored as a JSON
 * string, the two enums as their integer values and the token as plain text. Every getter reads
 * preferences again instead of caching. Clearing authentication data removes only the profile and
 * the token, and leaves the push answer and the sign-in type in place.
 */
using Branevel.Mobile.Models.User;
using Branevel.Mobile.Services.Authentication;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace Branevel.Mobile.Services.Settings;

public interface IStoreUserData
{
    UserInfo CurrentUserInfo { get; }
    PermissionStatus CurrentPermissionStatusForPush { get; }
    AuthType CurrentAuthType { get; }
    string Token { get; }

    void SetCurrentUserInfo(UserInfo userInfo);
    void SetCurrentPermissionStatusForPush(PermissionStatus permissionStatus);
    void SetCurrentAuthType(AuthType authType);
    void SetToken(string token);
    void CleanUserAuthenticationData();
}

/// <summary>
/// Keeps the signed-in user's data in the device's preferences.
/// </summary>
public class StoreUserData : IStoreUserData
{
    private const string UserInfoKey = "user_info";
    private const string PermissionStatusForPushKey = "permission_status_for_push";
    private const string AuthTypeKey = "auth_type";
    private const string TokenKey = "access_token";

    public UserInfo CurrentUserInfo
    {
        get
        {
            var json = Preferences.Default.Get<string>(UserInfoKey, null);
            // A missing key returns the null default, which gives a null user instead of a
            // deserialisation error.
            return string.IsNullOrWhiteSpace(json) ? null : JsonConvert.DeserializeObject<UserInfo>(json);
        }
    }

    /// <summary>
    /// A missing key falls back to Unknown, which MainViewModel takes to mean the user was never
    /// asked.
    /// </summary>
    public PermissionStatus CurrentPermissionStatusForPush => (PermissionStatus)Preferences.Default.Get(PermissionStatusForPushKey, (int)PermissionStatus.Unknown);

    public AuthType CurrentAuthType => (AuthType)Preferences.Default.Get(AuthTypeKey, (int)AuthType.None);

    public string Token => Preferences.Default.Get<string>(TokenKey, null);

    /// <summary>
    /// Passing null stores the JSON text null, which the getter reads back as a null user.
    /// </summary>
    public void SetCurrentUserInfo(UserInfo userInfo) => Preferences.Default.Set(UserInfoKey, JsonConvert.SerializeObject(userInfo));

    public void SetCurrentPermissionStatusForPush(PermissionStatus permissionStatus) => Preferences.Default.Set(PermissionStatusForPushKey, (int)permissionStatus);

    public void SetCurrentAuthType(AuthType authType) => Preferences.Default.Set(AuthTypeKey, (int)authType);

    public void SetToken(string token) => Preferences.Default.Set(TokenKey, token);

    public void CleanUserAuthenticationData()
    {
        Preferences.Default.Remove(UserInfoKey);
        Preferences.Default.Remove(TokenKey);
    }
}

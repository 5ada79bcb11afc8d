// Stand-in for Plugin.FacebookClient (not served here): Facebook login. The login screen is started for a
// result from the activity given to FacebookClientManager.Initialize; it asks the phone's user for e-mail
// and password and gets an access token from the local stand-in of Facebook (StandIn.Device.Phone). The
// activity hands the result back through FacebookClientManager.OnActivityResult.
using Android.App;
using Android.Content;
using StandIn.Device;

namespace Plugin.FacebookClient;

public enum FacebookPermissionType
{
	Read,
	Publish
}

public enum FacebookActionStatus
{
	Canceled,
	Unauthorized,
	Completed,
	Error
}

public sealed class FacebookResponse<T>(FacebookActionStatus status, T data, string message)
{
	public FacebookActionStatus Status { get; } = status;
	public T Data { get; } = data;
	public string Message { get; } = message;
}

public static class CrossFacebookClient
{
	public static FacebookClientImplementation Current { get; } = new();
}

public sealed class FacebookClientImplementation
{
	internal const string LoginAction = "com.facebook.FacebookActivity";
	internal const int LoginRequestCode = 64206;
	const string ErrorExtra = "error";
	const string TokenExtra = "access_token";

	TaskCompletionSource<FacebookResponse<bool>> pendingLogin;

	internal FacebookClientImplementation()
	{
	}

	/// <summary>The access token of the signed-in Facebook account; null when none.</summary>
	public string ActiveToken => Phone.ProviderTokens.GetValueOrDefault("facebook");

	/// <summary>Opens Facebook's login screen; completes when the activity hands its result back.</summary>
	public Task<FacebookResponse<bool>> LoginAsync(string[] permissions, FacebookPermissionType permissionType = FacebookPermissionType.Read)
	{
		var activity = FacebookClientManager.Activity;
		if (activity == null)
			return Task.FromResult(new FacebookResponse<bool>(FacebookActionStatus.Error, false, "FacebookClientManager.Initialize was not called"));

		pendingLogin?.TrySetResult(new FacebookResponse<bool>(FacebookActionStatus.Canceled, false, "Another login started"));
		var login = pendingLogin = new TaskCompletionSource<FacebookResponse<bool>>(TaskCreationOptions.RunContinuationsAsynchronously);
		activity.StartActivityForResult(new Intent(LoginAction), LoginRequestCode);
		return login.Task;
	}

	/// <summary>Signs the Facebook account out of this phone.</summary>
	public void Logout() => Phone.ProviderTokens.Remove("facebook");

	internal void Complete(Result resultCode, Intent data)
	{
		var login = pendingLogin;
		pendingLogin = null;
		if (login == null)
			return;
		var extras = data?.Extras;
		if (resultCode == Result.Ok && extras?.GetString(TokenExtra) != null)
			login.TrySetResult(new FacebookResponse<bool>(FacebookActionStatus.Completed, true, null));
		else if (extras?.GetString(ErrorExtra) is { } error)
			login.TrySetResult(new FacebookResponse<bool>(FacebookActionStatus.Error, false, error));
		else
			login.TrySetResult(new FacebookResponse<bool>(FacebookActionStatus.Canceled, false, null));
	}

	/// <summary>Facebook's login screen: its result and data.</summary>
	internal static async Task<(Result, Intent)> RunLoginAsync(Intent request)
	{
		var signIn = await Phone.SignInWithProviderAsync("facebook", "Facebook login");
		var data = new Intent(LoginAction);
		if (signIn.Succeeded)
			return (Result.Ok, data.Put(TokenExtra, signIn.AccessToken));
		return (Result.Canceled, signIn.Cancelled ? data : data.Put(ErrorExtra, signIn.Error));
	}
}

public static class FacebookClientManager
{
	internal static Activity Activity { get; private set; }

	/// <summary>Keeps the activity the login screen is started from.</summary>
	public static void Initialize(Activity activity) => Activity = activity ?? throw new ArgumentNullException(nameof(activity));

	/// <summary>Hands the login screen's result (request code 64206) to the pending LoginAsync.</summary>
	public static void OnActivityResult(int requestCode, Result resultCode, Intent data)
	{
		if (requestCode == FacebookClientImplementation.LoginRequestCode)
			CrossFacebookClient.Current.Complete(resultCode, data);
	}
}

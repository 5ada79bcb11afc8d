// Stand-in for Plugin.Firebase's Plugin.Firebase.CloudMessaging namespace (not served here): the
// notification permission and this phone's push token (StandIn.Device.Phone), and the hand-over of
// intents from tapped notifications.
using Android.Content;
using StandIn.Device;

namespace Plugin.Firebase.CloudMessaging;

public static class CrossFirebaseCloudMessaging
{
	public static FirebaseCloudMessagingImplementation Current { get; } = new();
}

public sealed class FirebaseCloudMessagingImplementation
{
	internal FirebaseCloudMessagingImplementation()
	{
	}

	/// <summary>The channel the app's notifications go to.</summary>
	public static string ChannelId { get; set; }

	/// <summary>Raised with the data of a tapped notification whose intent reached the app.</summary>
	public event EventHandler<IDictionary<string, string>> NotificationTapped;

	/// <summary>Hands an intent the activity received to the plugin: one carrying data (a tapped notification's) raises NotificationTapped.</summary>
	public static void OnNewIntent(Intent intent)
	{
		var extras = intent?.Extras;
		if (extras == null)
			return;
		var data = extras.Keys.ToDictionary(key => key, key => extras.Get(key)?.ToString());
		CrossFirebaseCloudMessaging.Current.NotificationTapped?.Invoke(CrossFirebaseCloudMessaging.Current, data);
	}

	/// <summary>Makes sure the app may receive notifications: asks the phone's user when not yet allowed; throws when refused.</summary>
	public async Task CheckIfValidAsync()
	{
		if (Phone.NotificationsEnabled)
			return;
		const string allow = "Allow";
		var answer = await Phone.RequireUser().ChooseAsync("Notifications", "Allow the app to send you notifications?", [allow, "Don't allow"]);
		if (answer != allow)
			throw new InvalidOperationException("The user did not allow notifications.");
		Phone.NotificationsEnabled = true;
	}

	/// <summary>This phone's push token.</summary>
	public Task<string> GetTokenAsync() => Task.FromResult(Phone.PushToken);
}

/*
 * Main launcher activity that turns incoming intents into app actions and routes platform
 * callbacks. OnCreate and OnNewIntent run the same two steps: OnIntent hands a view URI to the
 * MAUI app-link handler, then HandleIntent passes the intent to the Firebase plugin and reads an
 * "itbl" push payload. SingleTask launch mode makes a link or notification tap reach a running app
 * through OnNewIntent. OnActivityResult routes results for the web file chooser, Google sign-in
 * and the Facebook client.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using Firebase.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;
using Newtonsoft.Json;
using Plugin.Firebase.CloudMessaging;
using Branevel.Mobile.Services.User;

namespace Branevel.Mobile.Platforms.Android;

/// <summary>
/// Two auto-verified view filters cover the custom scheme and https. The listed config changes are
/// handled without recreating the activity.
/// </summary>
[Activity(Theme = "@style/TelririoTheme",
LaunchMode = LaunchMode.SingleTask,
MainLauncher = true,
Exported = true,
ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize,
ScreenOrientation = ScreenOrientation.UserPortrait)]
[IntentFilter(
	new[] { Intent.ActionView },
	AutoVerify = true,
	DataScheme = "fr.telririo",
	DataHost = "www.telririo.fr",
	Categories = new[] {
		Intent.CategoryDefault,
		Intent.CategoryBrowsable
	}
		)]
[IntentFilter(
	new[] { Intent.ActionView },
	AutoVerify = true,
	DataScheme = "https",
	DataHost = "www.telririo.fr",
	Categories = new[] {
		Intent.CategoryDefault,
		Intent.CategoryBrowsable
	}
	)]
public class MainActivity : MauiAppCompatActivity
{
	// The channel id is shared with FCMService and the Firebase plugin. NOTIFICATION_ID is also
	// FCMService's notification id and PendingIntent request code.
	internal static readonly string CHANNEL_ID = AppInfo.PackageName + ".general";
	internal static readonly int NOTIFICATION_ID = 100;

	// The file-chooser callback must be set before a chooser is started with
	// FILECHOOSER_RESULTCODE. It is cleared after its single answer.
	internal static IValueCallback mFilePathCallback;
	internal static int FILECHOOSER_RESULTCODE = 85556;

	private void OnIntent(Intent intent)
	{
		var action = intent.Action;
		string strLink = intent.DataString;
		// Only view intents with a non-blank data string are forwarded; a launcher start uses
		// another action and is skipped.
		if (Intent.ActionView == action
			&& !string.IsNullOrWhiteSpace(strLink))
		{
			Dispatcher.GetForCurrentThread().Dispatch(() =>
			{
				Microsoft.Maui.Controls.Application.Current.SendOnAppLinkRequestReceived(new Uri(strLink));
			});
		}
	}

	protected override void OnNewIntent(Intent intent)
	{
		base.OnNewIntent(intent);

		OnIntent(intent);
		HandleIntent(intent);
	}

	private static void HandleIntent(Intent intent)
	{

		FirebaseCloudMessagingImplementation.OnNewIntent(intent);

		if (intent.HasExtra("itbl"))
		{
			try
			{
				var itbl = intent.Extras.Get("itbl");
				if (itbl != null)
				{
					var data = JsonConvert.DeserializeObject<IterablePushData>(itbl.ToString());

					if (data != null)
					{
						// The URL is opened only for an openUrl action whose target starts with
						// BaseFrontEndpoint. Other targets are not followed, but the open is still
						// tracked below.
						if (data.defaultAction != null
							&& data.defaultAction.data != null
							&& data.defaultAction.type != null
							&& data.defaultAction.type == "openUrl"
							&& data.defaultAction.data.StartsWith(GlobalSetting.Instance.BaseFrontEndpoint))
						{
							Dispatcher.GetForCurrentThread().Dispatch(() =>
							{
								Microsoft.Maui.Controls.Application.Current.SendOnAppLinkRequestReceived(new Uri(data.defaultAction.data));
							});
						}

						// Tracking runs for any parsed payload; if no IUserService is registered,
						// the null-conditional call skips it.
						MauiApplication.Current.Services.GetService<IUserService>()?.TrackPushOpen(data.campaignId, data.templateId, data.messageId);
					}
				}
			}
			catch { }
		}
	}

	protected override void OnCreate(Bundle savedInstanceState)
	{
		base.OnCreate(savedInstanceState);

		OnIntent(Intent);
		HandleIntent(Intent);

		CreateNotificationChannelIfNeeded();
		Acr.UserDialogs.UserDialogs.Init(this);
		Plugin.FacebookClient.FacebookClientManager.Initialize(this);
	}

	public override void OnTrimMemory([GeneratedEnum] TrimMemory level)
	{
		base.OnTrimMemory(level);
	}

	protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
	{
		// File-chooser results stop here and never reach the base class. results stays null unless
		// the pick succeeded with data, and a null value tells the web view that nothing was
		// chosen.
		if (requestCode == FILECHOOSER_RESULTCODE && mFilePathCallback != null)
		{
			global::Android.Net.Uri[] results = null;
			if (resultCode == Result.Ok)
			{
				if (data != null)
				{
					string dataString = data.DataString;
					if (dataString != null)
					{
						results = new global::Android.Net.Uri[] { global::Android.Net.Uri.Parse(dataString) };
					}
				}
			}
			mFilePathCallback.OnReceiveValue(results);
			mFilePathCallback = null;
			return;
		}

		base.OnActivityResult(requestCode, resultCode, data);

		// Request code 1 carries a Google sign-in result, which is published through
		// MessagingCenter as "GoogleSignInResult".
		if (requestCode == 1)
		{
			var result = global::Android.Gms.Auth.Api.Auth.GoogleSignInApi.GetSignInResultFromIntent(data);
			MessagingCenter.Send(result, "GoogleSignInResult");
		}

		// Results with code 64206 go to the Facebook client, and any exception it throws is
		// swallowed.
		if (requestCode == 64206)
		{
			try
			{
				Plugin.FacebookClient.FacebookClientManager.OnActivityResult(requestCode, resultCode, data);
			}
			catch (Exception)
			{

			}
		}
	}

	private void CreateNotificationChannelIfNeeded()
	{
		// Notification channels exist only from API 26 (Android 8.0), so older versions skip this
		// step.
		if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
		{
			CreateNotificationChannel();
		}
	}

	private void CreateNotificationChannel()
	{
		NotificationManager notificationManager = (NotificationManager)GetSystemService(NotificationService);
		// Max importance lets notifications on this channel show as heads-up alerts.
		NotificationChannel channel = new NotificationChannel(CHANNEL_ID, "General", NotificationImportance.Max);
		notificationManager.CreateNotificationChannel(channel);
		FirebaseCloudMessagingImplementation.ChannelId = CHANNEL_ID;
	}
}

/// <summary>
/// Shape of the JSON in the "itbl" extra; the hyphenated "attachment-url" key maps to
/// attachmenturl, and the three ids feed TrackPushOpen.
/// </summary>
public class IterablePushData
{
	[JsonProperty("attachment-url")]
	public string attachmenturl { get; set; }
	public Defaultaction defaultAction { get; set; }
	public string messageId { get; set; }
	public int templateId { get; set; }
	public int campaignId { get; set; }
}

public class Defaultaction
{
	public string data { get; set; }
	public string type { get; set; }
}

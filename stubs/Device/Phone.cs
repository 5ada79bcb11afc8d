// Stand-in for the Android phone and its OS (no Android workload or emulator here): the person holding
// it, what it shows, its notifications, installed apps, cookies and third-party sign-ins, and the
// activity manager that starts the app's activities from intents. The stand-ins of the Android SDK
// and of the SDKs that run on it do their work through this class; a console program or a test drives it.
using System.Net;
using System.Reflection;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Firebase.Messaging;
using Microsoft.Maui;
using Microsoft.Maui.Dispatching;

namespace StandIn.Device;

/// <summary>The person holding the phone.</summary>
public interface IPhoneUser
{
	/// <summary>Picks one of the buttons; null when the dialog is dismissed.</summary>
	Task<string> ChooseAsync(string title, string message, IReadOnlyList<string> buttons);

	/// <summary>Fills the fields of a form (field -> value); null when the form is cancelled.</summary>
	Task<IDictionary<string, string>> FillAsync(string title, IReadOnlyList<string> fields);
}

/// <summary>A notification in the phone's notification shade.</summary>
public sealed record PostedNotification(string ChannelId, int Id, string Title, string Text, int Color, PendingIntent ContentIntent, bool AutoCancel);

public static class Phone
{
	static readonly object Gate = new();
	static readonly List<Activity> Stack = [];
	static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(30) };
	static string pushToken;

	/// <summary>The person holding the phone.</summary>
	public static IPhoneUser User { get; set; }

	/// <summary>Each toast or line the phone shows.</summary>
	public static event Action<string> Shown;

	/// <summary>The toasts shown so far.</summary>
	public static List<string> Toasts { get; } = [];

	/// <summary>The notification shade.</summary>
	public static List<PostedNotification> Notifications { get; } = [];

	/// <summary>The notification channels the app created, by id.</summary>
	public static Dictionary<string, NotificationChannel> NotificationChannels { get; } = [];

	/// <summary>Installed packages (package name -> enabled).</summary>
	public static Dictionary<string, bool> InstalledPackages { get; } = [];

	/// <summary>Whether the app may post notifications (the user's answer to the permission, or the setting).</summary>
	public static bool NotificationsEnabled { get; set; }

	/// <summary>Android API level (Build.VERSION.SdkInt).</summary>
	public static int SdkInt { get; set; } = 34;

	/// <summary>The cookie jar of the phone's web views.</summary>
	public static CookieContainer Cookies { get; } = new();

	/// <summary>Accounts signed in with third-party providers on this phone ("google", "facebook" -> access token).</summary>
	public static Dictionary<string, string> ProviderTokens { get; } = [];

	/// <summary>Colour and icon style of the status bar, as the app last set them.</summary>
	public static Microsoft.Maui.Graphics.Color StatusBarColor { get; set; }
	public static bool StatusBarDarkIcons { get; set; }

	/// <summary>The running app.</summary>
	public static MauiApplication Application { get; private set; }

	/// <summary>The activity on top of the app's task.</summary>
	public static Activity CurrentActivity => Stack.Count > 0 ? Stack[^1] : null;

	/// <summary>This phone's push token (made once, then kept).</summary>
	public static string PushToken
	{
		get
		{
			lock (Gate)
				return pushToken ??= Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32))
					.TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}
	}

	/// <summary>Starts the app's process: keeps the application and calls its OnCreate.</summary>
	public static void Start(MauiApplication app)
	{
		Application = app ?? throw new ArgumentNullException(nameof(app));
		app.OnCreate();
	}

	/// <summary>
	/// Delivers an intent to an activity: the one it names, or the one whose intent filter takes it.
	/// Returns false (and says so) when no activity takes it.
	/// </summary>
	public static bool StartActivity(Intent intent)
	{
		ArgumentNullException.ThrowIfNull(intent);
		var type = intent.ComponentType ?? FindActivityFor(intent);
		if (type == null)
		{
			Show($"No app can open {intent.Action} {intent.DataString}".TrimEnd());
			return false;
		}

		var attribute = type.GetCustomAttribute<ActivityAttribute>();
		var existing = Stack.LastOrDefault(a => a.GetType() == type);
		bool singleTask = attribute?.LaunchMode == LaunchMode.SingleTask;
		if (existing != null && (singleTask || intent.Flags.HasFlag(ActivityFlags.ClearTop)))
		{
			// The activities above it are finished; a single-task one gets the intent, another is made anew.
			while (Stack[^1] != existing)
				Stack[^1].Finish();
			if (singleTask)
			{
				existing.DeliverNewIntent(intent);
				return true;
			}
			existing.Finish();
		}

		var activity = (Activity)Activator.CreateInstance(type);
		activity.Intent = intent;
		Stack.Add(activity);
		activity.RunCreate(null);
		if (attribute?.NoHistory == true && !activity.IsFinishing)
			activity.Finish();
		return true;
	}

	/// <summary>
	/// Starts an activity whose result goes back to the caller's OnActivityResult: Google sign-in and the
	/// Facebook login ask the phone's user and the provider, the file chooser asks the user for a file;
	/// any other intent is started as usual.
	/// </summary>
	public static void StartActivityForResult(Activity caller, Intent intent, int requestCode)
	{
		ArgumentNullException.ThrowIfNull(caller);
		ArgumentNullException.ThrowIfNull(intent);
		Func<Intent, Task<(Result, Intent)>> run = intent.Action switch
		{
			Android.Gms.Auth.Api.SignIn.GoogleSignInClient.SignInAction => Android.Gms.Auth.Api.SignIn.GoogleSignInClient.RunSignInAsync,
			Plugin.FacebookClient.FacebookClientImplementation.LoginAction => Plugin.FacebookClient.FacebookClientImplementation.RunLoginAsync,
			Intent.ActionGetContent => ChooseFileAsync,
			_ => null
		};
		if (run == null)
		{
			StartActivity(intent);
			return;
		}

		RequireUser();
		var dispatcher = Dispatcher.GetForCurrentThread();
		_ = RunForResultAsync();

		async Task RunForResultAsync()
		{
			var (result, data) = await run(intent);
			OnUiThread(dispatcher, () =>
			{
				try
				{
					caller.DeliverActivityResult(requestCode, result, data);
				}
				catch (Exception e)
				{
					Show($"{caller.GetType().Name} has stopped: {e.Message}");
				}
			});
		}
	}

	/// <summary>The file chooser: the user names a file of this machine; Ok with its file URI, else Canceled.</summary>
	static async Task<(Result, Intent)> ChooseFileAsync(Intent intent)
	{
		var form = await RequireUser().FillAsync("Choose a file", ["file"]);
		if (form == null || !form.TryGetValue("file", out var file) || !File.Exists(file = file.Trim()))
			return (Result.Canceled, null);
		return (Result.Ok, new Intent(null, Android.Net.Uri.Parse(new Uri(Path.GetFullPath(file)).AbsoluteUri)));
	}

	/// <summary>True once the app has quit.</summary>
	public static bool HasQuit { get; private set; }

	/// <summary>The app quits: its activities are finished.</summary>
	public static void Quit()
	{
		while (Stack.Count > 0)
			Stack[^1].Finish();
		HasQuit = true;
		Show("The app has quit.");
	}

	/// <summary>Taps a notification: sends its content intent, and removes it when it cancels itself.</summary>
	public static bool Tap(PostedNotification notification)
	{
		ArgumentNullException.ThrowIfNull(notification);
		lock (Gate)
		{
			if (notification.AutoCancel)
				Notifications.Remove(notification);
		}
		return notification.ContentIntent?.Send() ?? false;
	}

	/// <summary>A push message arrives: the app's messaging service (the one filtering MESSAGING_EVENT) gets it.</summary>
	public static void ReceivePush(IDictionary<string, string> data, string title = null, string body = null)
	{
		if (Application == null)
			throw new InvalidOperationException("The app is not running on the phone.");
		var type = AppTypes().FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t)
			&& t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(FirebaseMessagingService.MessagingEvent)));
		if (type == null)
		{
			Show("Push message dropped: the app has no messaging service.");
			return;
		}
		var service = (FirebaseMessagingService)Activator.CreateInstance(type);
		service.OnMessageReceived(new RemoteMessage(data, title, body));
	}

	// ---- what the stand-ins use ----

	internal static void Show(string line)
	{
		Shown?.Invoke(line);
	}

	internal static void ShowToast(string message)
	{
		lock (Gate)
			Toasts.Add(message);
		Show(message);
	}

	internal static IPhoneUser RequireUser() =>
		User ?? throw new InvalidOperationException("No one holds the phone (Phone.User is not set).");

	/// <summary>Runs the action on the dispatcher when there is one, else directly.</summary>
	internal static void OnUiThread(IDispatcher dispatcher, Action action)
	{
		if (dispatcher == null || !dispatcher.IsDispatchRequired)
			action();
		else
			dispatcher.Dispatch(action);
	}

	internal static void Post(PostedNotification notification)
	{
		lock (Gate)
		{
			Notifications.RemoveAll(n => n.Id == notification.Id);
			Notifications.Add(notification);
		}
		Show($"notification: {notification.Title} — {notification.Text}");
	}

	internal static void Finished(Activity activity)
	{
		Stack.Remove(activity);
	}

	/// <summary>
	/// The provider's sign-in screen: the user fills e-mail and password, the provider (the local stand-in
	/// server) answers with an access token. Null token with Cancelled when the user cancels; with Error
	/// when the provider refuses or cannot be reached.
	/// </summary>
	internal static async Task<ProviderSignIn> SignInWithProviderAsync(string provider, string title)
	{
		var form = await RequireUser().FillAsync(title, ["email", "password"]);
		if (form == null)
			return new ProviderSignIn { Cancelled = true };

		var server = Environment.GetEnvironmentVariable("BRANEVEL_SERVER_URL");
		if (string.IsNullOrWhiteSpace(server))
			return new ProviderSignIn { Error = "BRANEVEL_SERVER_URL is not set" };

		try
		{
			var content = new FormUrlEncodedContent(new Dictionary<string, string>
			{
				["email"] = form.TryGetValue("email", out var email) ? email : "",
				["password"] = form.TryGetValue("password", out var password) ? password : ""
			});
			using var response = await Http.PostAsync($"{server.TrimEnd('/')}/provider/{provider}/token", content);
			if (!response.IsSuccessStatusCode)
				return new ProviderSignIn { Error = $"{provider} refused: {(int)response.StatusCode}" };

			using var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
			string Read(string name) => json.RootElement.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
			var token = Read("access_token");
			if (string.IsNullOrEmpty(token))
				return new ProviderSignIn { Error = $"{provider} gave no access token" };
			lock (Gate)
				ProviderTokens[provider] = token;
			return new ProviderSignIn { AccessToken = token, GivenName = Read("given_name"), FamilyName = Read("family_name"), Email = email };
		}
		catch (Exception e) when (e is HttpRequestException or TaskCanceledException or JsonException or InvalidOperationException or UriFormatException)
		{
			return new ProviderSignIn { Error = $"{provider} unreachable: {e.Message}" };
		}
	}

	static Type FindActivityFor(Intent intent)
	{
		var data = intent.Data;
		return AppTypes()
			.Where(t => typeof(Activity).IsAssignableFrom(t))
			.FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => Matches(f, intent.Action, data)));

		static bool Matches(IntentFilterAttribute filter, string action, Android.Net.Uri data) =>
			filter.Actions.Contains(action)
			// startActivity adds the DEFAULT category to implicit intents.
			&& filter.Categories?.Contains(Intent.CategoryDefault) == true
			&& (filter.DataScheme == null
				? data == null
				: data != null && string.Equals(filter.DataScheme, data.Scheme, StringComparison.OrdinalIgnoreCase)
					&& (filter.DataHost == null || string.Equals(filter.DataHost, data.Host, StringComparison.OrdinalIgnoreCase)));
	}

	internal static IEnumerable<Type> AppTypes()
	{
		foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			if (assembly.IsDynamic)
				continue;
			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types.Where(t => t != null).ToArray();
			}
			foreach (var type in types)
				if (type.IsClass && !type.IsAbstract)
					yield return type;
		}
	}
}

/// <summary>What a provider's sign-in screen ends with.</summary>
internal sealed class ProviderSignIn
{
	public bool Cancelled { get; init; }
	public string Error { get; init; }
	public string AccessToken { get; init; }
	public string GivenName { get; init; }
	public string FamilyName { get; init; }
	public string Email { get; init; }
	public bool Succeeded => AccessToken != null;
}

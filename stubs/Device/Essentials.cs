// Stand-in for the Android side of MAUI Essentials and of MAUI's main thread (no Android workload here):
// the phone's UI thread and its dispatcher, and the Essentials that the app uses (clipboard, preferences
// kept in a file, launcher, browser, connectivity that can be switched, app info, display info) plugged
// into MAUI through its internal setters, and MAUI alerts answered by the phone's user.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace StandIn.Device;

/// <summary>The phone's UI thread: one thread that runs what is dispatched to it, in order.</summary>
public sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
	readonly BlockingCollection<Action> queue = [];
	readonly Thread thread;
	int busy;

	public UiThread()
	{
		thread = new Thread(Run) { IsBackground = true, Name = "phone UI" };
		thread.Start();
	}

	public bool IsDispatchRequired => Thread.CurrentThread != thread;

	/// <summary>True while nothing is queued or running.</summary>
	public bool IsIdle => queue.Count == 0 && Volatile.Read(ref busy) == 0;

	public bool Dispatch(Action action)
	{
		queue.Add(action);
		return true;
	}

	public bool DispatchDelayed(TimeSpan delay, Action action)
	{
		_ = Task.Delay(delay).ContinueWith(_ => Dispatch(action));
		return true;
	}

	public IDispatcherTimer CreateTimer() => new UiTimer(this);

	public IDispatcher GetForCurrentThread() => this;

	public override void Post(SendOrPostCallback d, object state) => Dispatch(() => d(state));

	public override void Send(SendOrPostCallback d, object state)
	{
		if (IsDispatchRequired)
			this.DispatchAsync(() => d(state)).Wait();
		else
			d(state);
	}

	void Run()
	{
		SetSynchronizationContext(this);
		foreach (var action in queue.GetConsumingEnumerable())
		{
			Interlocked.Increment(ref busy);
			try
			{
				action();
			}
			catch (Exception e)
			{
				Phone.Show("The app has stopped: " + e);
			}
			finally
			{
				Interlocked.Decrement(ref busy);
			}
		}
	}

	sealed class UiTimer(UiThread ui) : IDispatcherTimer
	{
		Timer timer;
		public TimeSpan Interval { get; set; }
		public bool IsRepeating { get; set; } = true;
		public bool IsRunning => timer != null;
		public event EventHandler Tick;

		public void Start() => timer ??= new Timer(_ => ui.Dispatch(() =>
		{
			if (!IsRepeating)
				Stop();
			Tick?.Invoke(this, EventArgs.Empty);
		}), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);

		public void Stop()
		{
			timer?.Dispose();
			timer = null;
		}
	}
}

public static class Essentials
{
	/// <summary>The UI thread, once Boot has run.</summary>
	public static UiThread Ui { get; private set; }

	/// <summary>The URLs the launcher handed to other apps (the default browser), oldest first.</summary>
	public static List<string> Launched { get; } = [];

	/// <summary>The page open in the phone's browser (custom tab) over the app; null when none is.</summary>
	public static WebPage BrowserPage { get; private set; }

	public static PhoneConnectivity Connectivity { get; } = new();

	/// <summary>Starts the UI thread and plugs the phone's Essentials into MAUI; preferences are kept in the file.</summary>
	public static void Boot(string preferencesFile)
	{
		Ui ??= new UiThread();
		DispatcherProvider.SetCurrent(Ui);
		Set(typeof(Clipboard), "SetDefault", new PhoneClipboard());
		Set(typeof(Preferences), "SetDefault", new PhonePreferences(preferencesFile));
		Set(typeof(Launcher), "SetDefault", new PhoneLauncher());
		Set(typeof(Browser), "SetDefault", new PhoneBrowser());
		Set(typeof(Microsoft.Maui.Networking.Connectivity), "SetCurrent", Connectivity);
		Set(typeof(AppInfo), "SetCurrent", new PhoneAppInfo());
		Set(typeof(DeviceDisplay), "SetCurrent", new PhoneDisplay());
		DependencyService.RegisterSingleton<IFontNamedSizeService>(new PhoneFontSizes());
		typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.NonPublic | BindingFlags.Static)
			.Invoke(null, [(Func<bool>)(() => !Ui.IsDispatchRequired), (Action<Action>)(a => Ui.Dispatch(a))]);
	}

	static void Set(Type essential, string setter, object implementation) =>
		essential.GetMethod(setter, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, [implementation]);

	/// <summary>Runs the function on the UI thread and waits for its task.</summary>
	public static Task RunAsync(Func<Task> function) => Ui.DispatchAsync(function);

	/// <summary>Lets the window's pages show MAUI alerts: the phone's user answers them.</summary>
	internal static void EnableAlerts(Window window)
	{
		var manager = typeof(Window).GetProperty("AlertManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
		var field = manager.GetType().GetField("_subscription", BindingFlags.NonPublic | BindingFlags.Instance);
		if (field.GetValue(manager) != null)
			return;
		var subscription = typeof(Window).Assembly.GetType("Microsoft.Maui.Controls.Platform.DelegateAlertSubscription");
		Func<Page, AlertArguments, Task<bool>> alert = async (page, args) =>
		{
			var buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToList();
			var chosen = await Phone.RequireUser().ChooseAsync(args.Title, args.Message, buttons);
			return chosen != null && chosen == args.Accept;
		};
		var fallback = typeof(Func<>).MakeGenericType(field.FieldType);
		var none = System.Linq.Expressions.Expression.Lambda(fallback, System.Linq.Expressions.Expression.Constant(null, field.FieldType)).Compile();
		field.SetValue(manager, Activator.CreateInstance(subscription, alert, null, null, none));
	}

	/// <summary>Marks the page as shown on the screen (MAUI runs its queued alerts then).</summary>
	internal static void Shown(Page page) =>
		typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, true);

	/// <summary>Opens the URL in the phone's browser; what ends on the app's scheme is delivered as an intent.</summary>
	public static async Task<bool> BrowseAsync(Task<WebPage> loading)
	{
		var page = await loading;
		while (page.ExternalUrl == null && page.Forms.FirstOrDefault(f => f.AutoSubmit) is { } form)
			page = await WebEngine.SubmitAsync(page, form);
		if (page.ExternalUrl != null)
		{
			BrowserPage = null;
			return await Ui.DispatchAsync(() => Phone.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(page.ExternalUrl))));
		}
		BrowserPage = page;
		Phone.Show("browser: " + page.Title);
		return true;
	}

	/// <summary>The user leaves the browser (back).</summary>
	public static void CloseBrowser() => BrowserPage = null;

	sealed class PhoneClipboard : IClipboard
	{
		string text;
		public bool HasText => !string.IsNullOrEmpty(text);
		public event EventHandler<EventArgs> ClipboardContentChanged;
		public Task<string> GetTextAsync() => Task.FromResult(text);

		public Task SetTextAsync(string value)
		{
			text = value;
			ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
			return Task.CompletedTask;
		}
	}

	sealed class PhonePreferences(string file) : IPreferences
	{
		readonly object gate = new();
		Dictionary<string, JsonElement> values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : [];

		static string Key(string key, string sharedName) => (sharedName ?? "") + "/" + key;

		public bool ContainsKey(string key, string sharedName = null)
		{
			lock (gate)
				return values.ContainsKey(Key(key, sharedName));
		}

		public void Remove(string key, string sharedName = null) => Change(v => v.Remove(Key(key, sharedName)));

		public void Clear(string sharedName = null) => Change(v => values = v.Where(p => !p.Key.StartsWith((sharedName ?? "") + "/")).ToDictionary());

		public void Set<T>(string key, T value, string sharedName = null) => Change(v => v[Key(key, sharedName)] = JsonSerializer.SerializeToElement(value));

		public T Get<T>(string key, T defaultValue, string sharedName = null)
		{
			lock (gate)
				return values.TryGetValue(Key(key, sharedName), out var value) && value.ValueKind != JsonValueKind.Null ? value.Deserialize<T>() : defaultValue;
		}

		void Change(Action<Dictionary<string, JsonElement>> change)
		{
			lock (gate)
			{
				change(values);
				File.WriteAllText(file, JsonSerializer.Serialize(values));
			}
		}
	}

	sealed class PhoneLauncher : ILauncher
	{
		public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

		public async Task<bool> OpenAsync(Uri uri)
		{
			if (uri.Scheme is "http" or "https")
			{
				Launched.Add(uri.ToString());
				Phone.Show("opened in the default browser: " + uri);
				return true;
			}
			return await Ui.DispatchAsync(() => Phone.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(uri.OriginalString))));
		}

		public Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(false);

		public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
	}

	sealed class PhoneBrowser : IBrowser
	{
		public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => BrowseAsync(WebEngine.GetAsync(uri.OriginalString));
	}

	sealed class PhoneAppInfo : IAppInfo
	{
		static string Read(string name) => Phone.Application?.GetType().Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == name)?.Value;
		public string PackageName => Read("ApplicationId");
		public string Name => Read("ApplicationTitle");
		public string VersionString => Read("ApplicationDisplayVersion");
		public Version Version => Version.Parse(VersionString);
		public string BuildString => Read("ApplicationVersion");
		public void ShowSettingsUI() => Phone.Show("settings of " + PackageName);
		public AppTheme RequestedTheme => AppTheme.Light;
		public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
		public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
	}

	/// <summary>Android's text sizes for MAUI's named font sizes.</summary>
	sealed class PhoneFontSizes : IFontNamedSizeService
	{
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
		{
			NamedSize.Micro => 10,
			NamedSize.Small or NamedSize.Default or NamedSize.Header => 14,
			NamedSize.Medium or NamedSize.Body or NamedSize.Subtitle => 16,
			NamedSize.Large => 22,
			NamedSize.Title => 24,
			_ => 12
		};
	}

	sealed class PhoneDisplay : IDeviceDisplay
	{
		public bool KeepScreenOn { get; set; }
		public DisplayInfo MainDisplayInfo { get; } = new(1080, 2400, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
		public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
	}
}

/// <summary>The phone's network: on or off, as the user switches it.</summary>
public sealed class PhoneConnectivity : IConnectivity
{
	public NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;
	public IEnumerable<ConnectionProfile> ConnectionProfiles => NetworkAccess == NetworkAccess.Internet ? [ConnectionProfile.WiFi] : [];
	public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

	public void Switch(bool online)
	{
		NetworkAccess = online ? NetworkAccess.Internet : NetworkAccess.None;
		ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
	}
}

// Stand-in for the Android SDK's Android.App namespace (no Android workload here): the manifest
// attributes, activities, alert dialogs, pending intents and notification channels, working on the
// phone stand-in (StandIn.Device.Phone).
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Microsoft.Maui.Dispatching;
using StandIn.Device;

namespace Android.App;

/// <summary>Declares an activity in the manifest.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class ActivityAttribute : Attribute
{
	public string Theme { get; set; }
	public LaunchMode LaunchMode { get; set; }
	public bool MainLauncher { get; set; }
	public bool Exported { get; set; }
	public bool NoHistory { get; set; }
	public ConfigChanges ConfigurationChanges { get; set; }
	public ScreenOrientation ScreenOrientation { get; set; }
}

/// <summary>Declares the application class in the manifest.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class ApplicationAttribute : Attribute;

/// <summary>Declares a service in the manifest.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class ServiceAttribute : Attribute
{
	public bool Exported { get; set; }
}

/// <summary>The intents an activity or service takes.</summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class IntentFilterAttribute(string[] actions) : Attribute
{
	public string[] Actions { get; } = actions ?? [];
	public string[] Categories { get; set; }
	public string DataScheme { get; set; }
	public string DataHost { get; set; }
	public bool AutoVerify { get; set; }
}

public enum Result
{
	Canceled = 0,
	Ok = -1
}

/// <summary>A screen of the app. The phone creates it from an intent and calls its lifecycle methods.</summary>
public class Activity : Context
{
	bool createCalledThrough;

	/// <summary>The intent that started this activity.</summary>
	public Intent Intent { get; set; }

	public bool IsFinishing { get; private set; }

	protected virtual void OnCreate(Bundle savedInstanceState)
	{
		createCalledThrough = true;
	}

	protected virtual void OnNewIntent(Intent intent)
	{
		// Android's own does nothing with it: getIntent() stays the intent that started the activity.
	}

	protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
	{
		// Android's own ignores results nobody asked for.
	}

	public virtual void OnTrimMemory([GeneratedEnum] TrimMemory level)
	{
		// Android's own keeps nothing to release.
	}

	public void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivityForResult(this, intent, requestCode);

	/// <summary>Closes the activity: it leaves the task, and the one below becomes current.</summary>
	public void Finish()
	{
		if (IsFinishing)
			return;
		IsFinishing = true;
		Phone.Finished(this);
	}

	internal void RunCreate(Bundle savedInstanceState)
	{
		createCalledThrough = false;
		OnCreate(savedInstanceState);
		if (!createCalledThrough)
			throw new InvalidOperationException($"Activity {GetType().Name} did not call through to base.OnCreate()");
	}

	internal void DeliverNewIntent(Intent intent) => OnNewIntent(intent);

	internal void DeliverActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
}

/// <summary>A window shown over the current activity.</summary>
public abstract class Dialog
{
	/// <summary>Raised when the user dismisses the dialog (back, or a tap outside it).</summary>
	public event EventHandler CancelEvent;

	public abstract void Show();

	internal void Cancel() => CancelEvent?.Invoke(this, EventArgs.Empty);
}

/// <summary>A dialog with a title, a message and up to three buttons; the phone's user picks one.</summary>
public sealed class AlertDialog : Dialog
{
	const int ButtonPositive = -1;
	const int ButtonNegative = -2;
	const int ButtonNeutral = -3;

	readonly string title;
	readonly string message;
	readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> buttons;

	AlertDialog(string title, string message, List<(string, int, EventHandler<DialogClickEventArgs>)> buttons)
	{
		this.title = title;
		this.message = message;
		this.buttons = buttons;
	}

	/// <summary>Asks the phone's user; the chosen button's handler runs (on the UI thread when there is one).
	/// Dismissing the dialog runs none and cancels it.</summary>
	public override void Show()
	{
		var user = Phone.RequireUser();
		var dispatcher = Dispatcher.GetForCurrentThread();
		_ = AskAsync();

		async Task AskAsync()
		{
			var chosen = await user.ChooseAsync(title, message, buttons.Select(b => b.Text).ToList());
			if (chosen == null)
			{
				Phone.OnUiThread(dispatcher, Cancel);
				return;
			}
			var button = buttons.FirstOrDefault(b => b.Text == chosen);
			if (button.Handler != null)
				Phone.OnUiThread(dispatcher, () => button.Handler(this, new DialogClickEventArgs(button.Which)));
		}
	}

	public sealed class Builder(Context context)
	{
		readonly Context context = context;
		string title;
		string message;
		(string Text, EventHandler<DialogClickEventArgs> Handler) positive, negative, neutral;

		public Builder SetTitle(string title) { this.title = title; return this; }

		public Builder SetMessage(string message) { this.message = message; return this; }

		public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { positive = (text, handler); return this; }

		public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { negative = (text, handler); return this; }

		public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { neutral = (text, handler); return this; }

		public AlertDialog Create()
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context), "A dialog needs a context to be shown over.");
			var buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();
			if (positive.Text != null) buttons.Add((positive.Text, ButtonPositive, positive.Handler));
			if (negative.Text != null) buttons.Add((negative.Text, ButtonNegative, negative.Handler));
			if (neutral.Text != null) buttons.Add((neutral.Text, ButtonNeutral, neutral.Handler));
			return new AlertDialog(title, message, buttons);
		}
	}
}

[Flags]
public enum PendingIntentFlags
{
	Mutable = 0x02000000,
	Immutable = 0x04000000,
	UpdateCurrent = 0x08000000
}

/// <summary>An intent the phone sends later on the app's behalf (e.g. when a notification is tapped).</summary>
public sealed class PendingIntent
{
	/// <summary>As on Android, one pending intent per request code and intent, extras aside.</summary>
	static readonly Dictionary<(int, Type, string, string), PendingIntent> Kept = new();

	Intent intent;

	PendingIntent(Intent intent) => this.intent = intent;

	public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
	{
		ArgumentNullException.ThrowIfNull(intent);
		if (Phone.SdkInt >= 31 && (flags & (PendingIntentFlags.Immutable | PendingIntentFlags.Mutable)) == 0)
			throw new ArgumentException("Targeting S+ (version 31 and above) requires that one of FLAG_IMMUTABLE or FLAG_MUTABLE be specified when creating a PendingIntent.");
		var key = (requestCode, intent.ComponentType, intent.Action, intent.DataString);
		lock (Kept)
		{
			// An existing one is handed back with its own extras, unless UpdateCurrent gives it the new ones.
			if (!Kept.TryGetValue(key, out var kept))
				return Kept[key] = new PendingIntent(intent);
			if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
				kept.intent = intent;
			return kept;
		}
	}

	internal bool Send() => Phone.StartActivity(intent);
}

/// <summary>A notification ready to be posted.</summary>
public sealed class Notification
{
	internal string ChannelId { get; init; }
	internal int SmallIcon { get; init; }
	internal int Color { get; init; }
	internal string Title { get; init; }
	internal string Text { get; init; }
	internal bool AutoCancel { get; init; }
	internal PendingIntent ContentIntent { get; init; }
}

public enum NotificationImportance
{
	None = 0,
	Min = 1,
	Low = 2,
	Default = 3,
	High = 4,
	Max = 5
}

public sealed class NotificationChannel(string id, string name, NotificationImportance importance)
{
	public string Id { get; } = id;
	public string Name { get; internal set; } = name;
	public NotificationImportance Importance { get; } = importance;
}

/// <summary>The phone's notification service (Context.GetSystemService(Context.NotificationService)).</summary>
public sealed class NotificationManager
{
	internal static NotificationManager Instance { get; } = new();

	NotificationManager()
	{
	}

	/// <summary>Records the channel; creating an existing one again only renames it, as Android does.</summary>
	public void CreateNotificationChannel(NotificationChannel channel)
	{
		ArgumentNullException.ThrowIfNull(channel);
		if (Phone.NotificationChannels.TryGetValue(channel.Id, out var existing))
			existing.Name = channel.Name;
		else
			Phone.NotificationChannels[channel.Id] = channel;
	}
}

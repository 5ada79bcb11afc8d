// Stand-in for the Android SDK's Android.Content namespace (no Android workload here): contexts and
// intents, handed to the phone stand-in (StandIn.Device.Phone) that delivers them.
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using StandIn.Device;

namespace Android.Content;

/// <summary>What the app, its activities and services reach the phone through.</summary>
public abstract class Context : Java.Lang.Object
{
	public const string NotificationService = "notification";

	public Resources Resources => Resources.App;

	public PackageManager PackageManager => PackageManager.Instance;

	public void StartActivity(Intent intent) => Phone.StartActivity(intent);

	/// <summary>The phone's service of that name; null for one the phone does not have.</summary>
	public object GetSystemService(string name) => name == NotificationService ? NotificationManager.Instance : null;
}

[Flags]
public enum ActivityFlags
{
	ClearTop = 0x04000000
}

public enum TrimMemory
{
	RunningModerate = 5,
	RunningLow = 10,
	RunningCritical = 15,
	UiHidden = 20,
	Background = 40,
	Moderate = 60,
	Complete = 80
}

/// <summary>A request to start an activity: for a named activity class, or an action on some data.</summary>
public class Intent : Java.Lang.Object
{
	public const string ActionView = "android.intent.action.VIEW";
	public const string ActionGetContent = "android.intent.action.GET_CONTENT";
	public const string CategoryDefault = "android.intent.category.DEFAULT";
	public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

	readonly Bundle extras = new();

	/// <summary>An explicit intent for that activity class.</summary>
	public Intent(Context packageContext, Type type)
	{
		ComponentType = type ?? throw new ArgumentNullException(nameof(type));
	}

	public Intent(string action, Android.Net.Uri uri)
	{
		Action = action;
		Data = uri;
	}

	internal Intent(string action) => Action = action;

	internal Type ComponentType { get; }

	internal ActivityFlags Flags { get; private set; }

	public string Action { get; set; }

	public Android.Net.Uri Data { get; set; }

	public string DataString => Data?.ToString();

	/// <summary>A copy of the extras; null when there are none.</summary>
	public Bundle Extras => extras.IsEmpty ? null : new Bundle(extras);

	public Intent PutExtra(string name, string value)
	{
		extras.Put(name, value);
		return this;
	}

	public bool HasExtra(string name) => extras.ContainsKey(name);

	public Intent AddFlags(ActivityFlags flags)
	{
		Flags |= flags;
		return this;
	}

	internal Intent Put(string name, object value)
	{
		extras.Put(name, value);
		return this;
	}
}

/// <summary>Which button of a dialog was clicked: -1 positive, -2 negative, -3 neutral.</summary>
public sealed class DialogClickEventArgs(int which) : EventArgs
{
	public int Which { get; } = which;
}

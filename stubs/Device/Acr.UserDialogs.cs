// Stand-in for Acr.UserDialogs (not served here): toasts, shown by the phone stand-in
// (StandIn.Device.Phone.Toasts and Phone.Shown).
using Android.App;
using StandIn.Device;

namespace Acr.UserDialogs;

public enum ToastPosition
{
	Bottom,
	Top
}

public sealed class ToastConfig(string message)
{
	public string Message { get; } = message;

	public ToastPosition Position { get; set; }
}

public sealed class UserDialogs
{
	static UserDialogs instance;

	UserDialogs()
	{
	}

	/// <summary>The dialogs; UserDialogs.Init must have been called from the first activity.</summary>
	public static UserDialogs Instance => instance
		?? throw new ArgumentException("[Acr.UserDialogs] In android, you must call UserDialogs.Init(Activity) from your first activity");

	public static void Init(Activity activity)
	{
		ArgumentNullException.ThrowIfNull(activity);
		instance ??= new UserDialogs();
	}

	/// <summary>Shows the message as a toast.</summary>
	public void Toast(ToastConfig config)
	{
		ArgumentNullException.ThrowIfNull(config);
		Phone.ShowToast(config.Message);
	}
}

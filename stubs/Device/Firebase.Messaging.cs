// Stand-in for Firebase Cloud Messaging's Firebase.Messaging namespace (Xamarin.Firebase.Messaging, not
// served here): the service a push message is handed to (StandIn.Device.Phone.ReceivePush) and the message.
using Android.Content;

namespace Firebase.Messaging;

/// <summary>The app's service for push messages; the phone creates it for each message.</summary>
public abstract class FirebaseMessagingService : Context
{
	/// <summary>The intent action a messaging service filters.</summary>
	internal const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

	public abstract void OnMessageReceived(RemoteMessage message);
}

/// <summary>A push message: its data, and its notification part when it has one.</summary>
public sealed class RemoteMessage
{
	readonly Notification notification;

	internal RemoteMessage(IDictionary<string, string> data, string title, string body)
	{
		Data = new Dictionary<string, string>(data ?? new Dictionary<string, string>());
		if (title != null || body != null)
			notification = new Notification(title, body);
	}

	public IDictionary<string, string> Data { get; }

	/// <summary>The notification part; null for a data-only message.</summary>
	public Notification GetNotification() => notification;

	public sealed class Notification(string title, string body)
	{
		public string Title { get; } = title;

		public string Body { get; } = body;
	}
}

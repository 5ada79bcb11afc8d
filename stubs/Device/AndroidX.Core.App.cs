// Stand-in for AndroidX.Core's AndroidX.Core.App namespace (no Android workload here): building a
// notification and posting it in the phone's notification shade (StandIn.Device.Phone.Notifications).
using Android.App;
using Android.Content;
using StandIn.Device;

namespace AndroidX.Core.App;

public static class NotificationCompat
{
	public sealed class Builder
	{
		readonly string channelId;
		int smallIcon;
		int color;
		string title;
		string text;
		bool autoCancel;
		PendingIntent contentIntent;

		public Builder(Context context, string channelId)
		{
			ArgumentNullException.ThrowIfNull(context);
			this.channelId = channelId;
		}

		public Builder SetSmallIcon(int icon) { smallIcon = icon; return this; }

		public Builder SetColor(int argb) { color = argb; return this; }

		public Builder SetContentTitle(string title) { this.title = title; return this; }

		public Builder SetContentText(string text) { this.text = text; return this; }

		public Builder SetAutoCancel(bool autoCancel) { this.autoCancel = autoCancel; return this; }

		public Builder SetContentIntent(PendingIntent intent) { contentIntent = intent; return this; }

		public Notification Build() => new()
		{
			ChannelId = channelId,
			SmallIcon = smallIcon,
			Color = color,
			Title = title,
			Text = text,
			AutoCancel = autoCancel,
			ContentIntent = contentIntent
		};
	}
}

public sealed class NotificationManagerCompat
{
	NotificationManagerCompat()
	{
	}

	public static NotificationManagerCompat From(Context context) =>
		context != null ? new NotificationManagerCompat() : throw new ArgumentNullException(nameof(context));

	/// <summary>Whether the user lets the app post notifications.</summary>
	public bool AreNotificationsEnabled() => Phone.NotificationsEnabled;

	/// <summary>
	/// Posts the notification (replacing the one with the same id). As on Android, nothing is shown when
	/// notifications are not allowed, or (API 26+) when its channel was never created.
	/// </summary>
	public void Notify(int id, Notification notification)
	{
		ArgumentNullException.ThrowIfNull(notification);
		if (notification.SmallIcon == 0)
			throw new ArgumentException("Invalid notification (no valid small icon)");
		if (!Phone.NotificationsEnabled)
			return;
		if (Phone.SdkInt >= 26 && (notification.ChannelId == null || !Phone.NotificationChannels.ContainsKey(notification.ChannelId)))
			return;
		Phone.Post(new PostedNotification(notification.ChannelId, id, notification.Title, notification.Text, notification.Color, notification.ContentIntent, notification.AutoCancel));
	}
}

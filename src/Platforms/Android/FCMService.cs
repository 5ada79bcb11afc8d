/*
 * Firebase messaging service that turns each incoming message into a local notification.
 * OnMessageReceived takes the title and body from the data fields, or else from the notification
 * block, and posts only when both are non-empty. SendNotification copies the data pairs into the
 * tap intent's extras, so MainActivity's HandleIntent can read them, including the "itbl" payload.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Android.OS;
using Firebase.Messaging;
using Microsoft.Maui.ApplicationModel;

namespace Branevel.Mobile.Platforms.Android;

[Service(Exported = false)]
[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
public class FCMService : FirebaseMessagingService
{
	public override void OnMessageReceived(RemoteMessage message)
	{

		var notification = message.GetNotification();
		var data = message.Data;
		var messageBody = "";
		var title = "";

		// Both keys must be present for the data fields to be used; otherwise the notification
		// block is used, if there is one.
		if (data != null && data.ContainsKey("body") && data.ContainsKey("title"))
		{
			// If there is a body and title field then it is a Data message
			messageBody = data["body"];
			title = data["title"];
		}
		else if (notification != null)
		{
			// If there is a Notification get the title and body
			messageBody = notification.Body;
			title = notification.Title;
		}

		if (!string.IsNullOrEmpty(messageBody) && !string.IsNullOrEmpty(title))
		{
			SendNotification(title, messageBody, data);
		}
	}

	void SendNotification(string title, string messageBody, IDictionary<string, string> data)
	{

		// ClearTop brings the existing MainActivity forward instead of stacking a new copy.
		var intent = new Intent(this, typeof(MainActivity));
		intent.AddFlags(ActivityFlags.ClearTop);

		foreach (string key in data.Keys)
		{
			intent.PutExtra(key, data[key]);
		}

		// The fixed NOTIFICATION_ID serves as both the request code and the notification id. With
		// UpdateCurrent, a newer message overwrites the earlier extras and replaces the shown
		// notification, so only the latest one remains.
		var pendingIntent = PendingIntent.GetActivity(this, MainActivity.NOTIFICATION_ID, intent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);
		var notificationBuilder = new NotificationCompat.Builder(this, MainActivity.CHANNEL_ID)
							  .SetSmallIcon(Resource.Drawable.logosplash)
							  .SetColor(global::Android.Graphics.Color.ParseColor(Platform.AppContext.Resources.GetString(Resource.Color.colorPrimary)))
							  .SetContentTitle(title)
							  .SetContentText(messageBody)
							  .SetAutoCancel(true)
							  .SetContentIntent(pendingIntent);

		var notificationManager = NotificationManagerCompat.From(this);

		notificationManager.Notify(MainActivity.NOTIFICATION_ID, notificationBuilder.Build());

	}
}

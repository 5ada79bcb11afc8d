/*
 * Shows a native three-button dialog and returns a task that completes with the label of the
 * button the user presses.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content;

using Microsoft.Maui.ApplicationModel;

using Branevel.Mobile.Services.Dialog;

namespace Branevel.Mobile.Platforms.Android;

public class AndroidAlert : IAlert
{
	public Task<string> Display(string title, string message, string firstButton, string secondButton, string cancel)
	{
		var tcs = new TaskCompletionSource<string>();
		var builder = new AlertDialog.Builder(Platform.CurrentActivity);
		builder.SetTitle(title);
		builder.SetMessage(message);

		builder.SetPositiveButton(firstButton, (senderAlert, args) =>
		{
			tcs.SetResult(firstButton);
		});

		builder.SetNegativeButton(secondButton, (senderAlert, args) =>
		{
			tcs.SetResult(secondButton);
		});

		builder.SetNeutralButton(cancel, (senderAlert, args) =>
		{
			tcs.SetResult(cancel);
		});

		Dialog dialog = builder.Create();
		// A back press or an outside touch cancels the dialog without a button click, so the task
		// ends with the cancel label. TrySetResult does not throw if the task has already
		// completed.
		dialog.CancelEvent += (senderAlert, args) => tcs.TrySetResult(cancel);
		dialog.Show();

		return tcs.Task;
	}
}

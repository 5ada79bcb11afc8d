/*
 * Empty activity that receives the web authentication redirect on the custom scheme and inherits
 * all its handling from WebAuthenticatorCallbackActivity.
 */
using Android.App;
using Android.Content.PM;

namespace Branevel.Mobile.Platforms.Android;

/// <summary>
/// NoHistory keeps this activity off the back stack once it finishes.
/// </summary>
[Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTask, Exported = true)]
[IntentFilter(new[] { "android.intent.action.VIEW" },
   Categories = new[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" },
   DataScheme = "fr.telririo",
   DataHost = "callback")]
public class WebAuthenticationCallbackActivity : Branevel.Mobile.Services.BranevelWebAuthenticator.WebAuthenticatorCallbackActivity
{
}

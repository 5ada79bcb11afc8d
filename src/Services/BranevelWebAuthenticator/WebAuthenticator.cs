using Android.App;
using Android.Content;
using Android.OS;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Authentication;
using System;
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.BranevelWebAuthenticator;

public class WebAuthenticatorOptions
{
    public Uri Url { get; set; }
    public Uri CallbackUrl { get; set; }
    public bool PrefersEphemeralWebBrowserSession { get; set; }
}

/// <summary>
/// Opens the sign-in page in the browser and waits for the callback intent that
/// WebAuthenticatorCallbackActivity receives.
/// </summary>
public static class WebAuthenticator
{
    private static TaskCompletionSource<WebAuthenticatorResult> _tcsResponse;
    private static Uri _callbackUrl;

    public static async Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions webAuthenticatorOptions)
    {
        _tcsResponse?.TrySetCanceled();
        _tcsResponse = new TaskCompletionSource<WebAuthenticatorResult>();
        _callbackUrl = webAuthenticatorOptions.CallbackUrl;
        var tcs = _tcsResponse;

        // Android's custom tabs have no ephemeral session: PrefersEphemeralWebBrowserSession is for iOS.
        if (!await Browser.Default.OpenAsync(webAuthenticatorOptions.Url, BrowserLaunchMode.SystemPreferred))
        {
            tcs.TrySetCanceled();
        }

        return await tcs.Task;
    }

    /// <summary>
    /// Completes the pending authentication with the callback URI; false when the URI is not the callback.
    /// </summary>
    public static bool OnResume(Intent intent)
    {
        var data = intent?.DataString;
        if (_tcsResponse == null || _callbackUrl == null || string.IsNullOrEmpty(data)
            || !data.StartsWith(_callbackUrl.OriginalString, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        _tcsResponse.TrySetResult(new WebAuthenticatorResult(new Uri(data)));
        return true;
    }
}

public class WebAuthenticatorCallbackActivity : Activity
{
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        WebAuthenticator.OnResume(Intent);

        Finish();
    }
}

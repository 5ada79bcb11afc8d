/*
 * Renders HybridWebView as an Android WebView with JavaScript on, plus a client that reports
 * whether the view can go back, a chrome client for file inputs and a bridge object the page
 * calls. Source changes load through the property mapper. Script evaluation requests arrive
 * through the command mapper and complete through JavascriptResult. While connected, it listens to
 * messages from MainView and AuthenticationService to go back, set the token cookie, reload with
 * query strings or clear cookies; DisconnectHandler removes these subscriptions.
 */
using Android.Webkit;
using Java.Interop;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Handlers;
using Branevel.Mobile.Controls;
using HybridWebView = Branevel.Mobile.Controls.HybridWebView;
using Branevel.Mobile.Helpers;
using Branevel.Mobile.Services.Authentication;
using Branevel.Mobile.Views;

namespace Branevel.Mobile.Platforms.Android;

/// <summary>
/// Shows the HybridWebView in an Android WebView: loads its Source, hands the site's bridge calls on,
/// and does what the app's messages ask of the web view (go back, token cookie, reloads, cookies cleared).
/// </summary>
public class HybridWebViewHandler : ViewHandler<HybridWebView, global::Android.Webkit.WebView>
{
	/// <summary>
	/// Each change of Source, and the first mapping when the view is set, calls MapSource.
	/// </summary>
	public static readonly PropertyMapper<HybridWebView, HybridWebViewHandler> HybridWebViewMapper = new()
	{
		[nameof(HybridWebView.Source)] = MapSource
	};

	/// <summary>
	/// HybridWebView.EvaluateJavaScriptAsync calls Handler.Invoke with this name, which lands in
	/// MapEvaluateJavaScriptAsync.
	/// </summary>
	public static readonly CommandMapper<HybridWebView, HybridWebViewHandler> HybridWebViewCommandMapper = new()
	{
		[nameof(HybridWebView.EvaluateJavaScriptAsync)] = MapEvaluateJavaScriptAsync
	};

	public HybridWebViewHandler() : base(HybridWebViewMapper, HybridWebViewCommandMapper)
	{
	}

	/// <summary>
	/// Read from GlobalSetting.Instance on each use. The token cookie, the query-string reload and
	/// the home reload all target this address.
	/// </summary>
	private static string Home => GlobalSetting.Instance.BaseFrontEndpoint;

	protected override global::Android.Webkit.WebView CreatePlatformView()
	{
		var webView = new global::Android.Webkit.WebView(Platform.AppContext);
		webView.Settings.JavaScriptEnabled = true;
		webView.SetWebViewClient(new HybridWebViewClient(this));
		webView.SetWebChromeClient(new HybridWebChromeClient());
		// Exposed to the page's scripts as the global jsBridge object.
		webView.AddJavascriptInterface(new JSBridge(this), "jsBridge");
		return webView;
	}

	protected override void ConnectHandler(global::Android.Webkit.WebView platformView)
	{
		base.ConnectHandler(platformView);

		// The handler itself is the subscriber, so the matching Unsubscribe calls in
		// DisconnectHandler remove exactly these.
		MessagingCenter.Subscribe<MainView>(this, "HybridViewGoBack", _ =>
		{
			if (PlatformView.CanGoBack())
				PlatformView.GoBack();
		});
		MessagingCenter.Subscribe<AuthenticationService, string>(this, "SetAccessTokenInCookieAndReloadHybridWebView", (_, accessToken) =>
		{
			// The cookie is set for the home address before the reload, so the reloaded page's
			// requests carry the token.
			CookieManager.Instance.SetCookie(Home, "access_token=" + accessToken);
			PlatformView.Reload();
		});
		MessagingCenter.Subscribe<AuthenticationService, Dictionary<string, string>>(this, "ReloadWithQueryStrings", (_, queryStrings) =>
		{
			// Keys and values are escaped and a null value becomes empty: {a: "x y", b: null}
			// loads Home?a=x%20y&b=.
			PlatformView.LoadUrl(Home + "?" + string.Join("&", queryStrings.Select(q => Uri.EscapeDataString(q.Key) + "=" + Uri.EscapeDataString(q.Value ?? ""))));
		});
		MessagingCenter.Subscribe<AuthenticationService>(this, "ClearCookiesAndRedirectToHome", _ =>
		{
			// Cookies are cleared, when that service is registered, before the home page loads.
			MauiContext?.Services.GetService<IClearCookies>()?.Clear();
			PlatformView.LoadUrl(Home);
		});
	}

	protected override void DisconnectHandler(global::Android.Webkit.WebView platformView)
	{
		MessagingCenter.Unsubscribe<MainView>(this, "HybridViewGoBack");
		MessagingCenter.Unsubscribe<AuthenticationService, string>(this, "SetAccessTokenInCookieAndReloadHybridWebView");
		MessagingCenter.Unsubscribe<AuthenticationService, Dictionary<string, string>>(this, "ReloadWithQueryStrings");
		MessagingCenter.Unsubscribe<AuthenticationService>(this, "ClearCookiesAndRedirectToHome");
		base.DisconnectHandler(platformView);
	}

	private static void MapSource(HybridWebViewHandler handler, HybridWebView view)
	{
		// A null or blank Source loads nothing, and the current page stays.
		if (!string.IsNullOrWhiteSpace(view.Source))
			handler.PlatformView.LoadUrl(view.Source);
	}

	private static void MapEvaluateJavaScriptAsync(HybridWebViewHandler handler, HybridWebView view, object args)
	{
		if (args is EvaluateJavaScriptAsyncRequest request)
			handler.PlatformView.EvaluateJavascript(request.Script, new JavascriptResult(request));
	}

	private class HybridWebViewClient : WebViewClient
	{
		private readonly HybridWebViewHandler _handler;

		public HybridWebViewClient(HybridWebViewHandler handler)
		{
			_handler = handler;
		}

		public override void OnPageFinished(global::Android.Webkit.WebView view, string url)
		{
			base.OnPageFinished(view, url);
			// CanGoBack is OneWayToSource, so setting it after each finished page passes the
			// history state to whatever binds it.
			_handler.VirtualView.CanGoBack = view.CanGoBack();
		}
	}

	/// <summary>
	/// Opens the phone's chooser for a file input of the page; MainActivity.OnActivityResult hands the chosen file back.
	/// </summary>
	private class HybridWebChromeClient : WebChromeClient
	{
		public override bool OnShowFileChooser(global::Android.Webkit.WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
		{
			// The callback waits in a static field of MainActivity until the chosen file comes
			// back. Returning true tells the WebView that the app shows the chooser itself.
			MainActivity.mFilePathCallback = filePathCallback;
			Platform.CurrentActivity.StartActivityForResult(fileChooserParams.CreateIntent(), MainActivity.FILECHOOSER_RESULTCODE);
			return true;
		}
	}

	private class JavascriptResult : Java.Lang.Object, IValueCallback
	{
		private readonly EvaluateJavaScriptAsyncRequest _request;

		public JavascriptResult(EvaluateJavaScriptAsyncRequest request)
		{
			_request = request;
		}

		public void OnReceiveValue(Java.Lang.Object value)
		{
			// A null value completes the request with null.
			_request.SetResult(value?.ToString());
		}
	}

	/// <summary>
	/// The object the site's JavaScript calls: jsBridge.invokeAction(payload).
	/// </summary>
	private class JSBridge : Java.Lang.Object
	{
		private readonly HybridWebViewHandler _handler;

		public JSBridge(HybridWebViewHandler handler)
		{
			_handler = handler;
		}

		[JavascriptInterface]
		[Export("invokeAction")]
		public void InvokeAction(string payload)
		{
			// Android calls interface methods off the UI thread, so the event is raised on the
			// main thread. A handler that is no longer connected has no VirtualView and drops the
			// call.
			MainThread.BeginInvokeOnMainThread(() => _handler.VirtualView?.InvokeAction(payload));
		}
	}
}

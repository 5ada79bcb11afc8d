// Stand-in for the Android SDK's WebView (no Android workload here): a web view on the phone's browser
// engine (StandIn.Device.WebEngine), with its history, its client told when a page is finished, the
// JavaScript interfaces the page's bridge buttons call, the scripts the app runs in the page, and the
// chrome client asked for a chooser when a file input of the page is tapped.
using System.Reflection;
using Microsoft.Maui.Dispatching;
using StandIn.Device;

namespace Android.Webkit;

public class WebSettings
{
	public bool JavaScriptEnabled { get; set; }
}

public class WebViewClient : Java.Lang.Object
{
	public virtual void OnPageFinished(WebView view, string url)
	{
	}
}

public class WebChromeClient : Java.Lang.Object
{
	/// <summary>A file input was tapped. Android's own shows no chooser (false); the page's input stays as it was.</summary>
	public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

	public abstract class FileChooserParams : Java.Lang.Object
	{
		/// <summary>The intent that starts the phone's file chooser.</summary>
		public abstract Content.Intent CreateIntent();
	}

	internal sealed class AnyFile : FileChooserParams
	{
		public override Content.Intent CreateIntent() => new(Content.Intent.ActionGetContent);
	}
}

[AttributeUsage(AttributeTargets.Method)]
public sealed class JavascriptInterfaceAttribute : Attribute
{
}

public class WebView : Java.Lang.Object
{
	readonly List<string> history = [];
	readonly Dictionary<string, object> interfaces = [];
	readonly IDispatcher dispatcher = Dispatcher.GetForCurrentThread();
	WebViewClient client;
	WebChromeClient chromeClient;

	public WebView(Content.Context context)
	{
	}

	public WebSettings Settings { get; } = new();

	/// <summary>The page shown; null until the first load ends.</summary>
	public WebPage Page { get; private set; }

	public string Url => history.Count > 0 ? history[^1] : null;

	public void SetWebViewClient(WebViewClient webViewClient) => client = webViewClient;

	public void SetWebChromeClient(WebChromeClient webChromeClient) => chromeClient = webChromeClient;

	public void AddJavascriptInterface(Java.Lang.Object obj, string name) => interfaces[name] = obj;

	public void LoadUrl(string url)
	{
		history.Add(url);
		Load(WebEngine.GetAsync(url));
	}

	public void Reload()
	{
		if (Url != null)
			Load(WebEngine.GetAsync(Url));
	}

	public bool CanGoBack() => history.Count > 1;

	public void GoBack()
	{
		if (!CanGoBack())
			return;
		history.RemoveAt(history.Count - 1);
		Load(WebEngine.GetAsync(Url));
	}

	/// <summary>The page has no script engine: the script is shown, and its value is null.</summary>
	public void EvaluateJavascript(string script, IValueCallback resultCallback)
	{
		Phone.Show("web view ran: " + script);
		resultCallback?.OnReceiveValue(null);
	}

	/// <summary>A person taps one of the page's bridge buttons: its payload goes to the interfaces' exported invokeAction.</summary>
	public void TapAction(string payload)
	{
		foreach (var target in interfaces.Values)
			foreach (var method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
				if (method.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
					&& method.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == "invokeAction")
					method.Invoke(target, [payload]);
	}

	/// <summary>A person follows a link or sends a form of the page.</summary>
	public void Open(string url) => LoadUrl(url);

	/// <summary>A person taps a file input: the chrome client shows a chooser, and the file it hands back (or none) fills the input.</summary>
	public void ChooseFile(WebField field) => chromeClient?.OnShowFileChooser(this, new ChosenFile(field), new WebChromeClient.AnyFile());

	sealed class ChosenFile(WebField field) : Java.Lang.Object, IValueCallback
	{
		public void OnReceiveValue(Java.Lang.Object value) => field.Value = (value?.Value as Java.Lang.Object[])?.FirstOrDefault()?.ToString();
	}

	public void Submit(WebForm form)
	{
		var page = Page;
		Load(WebEngine.SubmitAsync(page, form), addToHistory: true);
	}

	void Load(Task<WebPage> loading, bool addToHistory = false)
	{
		_ = Finish();

		async Task Finish()
		{
			var page = await loading;
			void Done()
			{
				if (page.ExternalUrl != null)
				{
					Phone.Show("No app can open " + page.ExternalUrl);
					return;
				}
				if (addToHistory)
					history.Add(page.Url);
				else if (history.Count > 0)
					history[^1] = page.Url;
				Page = page;
				client?.OnPageFinished(this, page.Url);
			}
			if (dispatcher == null || !dispatcher.IsDispatchRequired)
				Done();
			else
				await dispatcher.DispatchAsync(Done);
		}
	}
}

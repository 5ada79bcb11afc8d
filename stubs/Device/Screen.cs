// Stand-in for the phone's screen and touch (no display here): shows what is on top (the browser, else
// the top modal page, else the window's page) as text, numbering what can be tapped or typed into, and
// carries out a person's commands on it. The app's handler-less MAUI views are read as they stand;
// a view whose handler the app registered itself (its web view) gets that handler, as a platform would.
using System.Reflection;
using System.Text;
using Android.Webkit;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;
using MauiWebView = Microsoft.Maui.Controls.WebView;

namespace StandIn.Device;

public static class Screen
{
	const double LineHeight = 20;
	static readonly List<(string Text, Action<string> Act)> targets = [];
	static readonly System.Runtime.CompilerServices.ConditionalWeakTable<MauiWebView, Android.Webkit.WebView> webViews = [];

	static Window Window => Microsoft.Maui.Controls.Application.Current?.Windows.FirstOrDefault();

	/// <summary>The page on top: the last modal page, else the window's page (a shell's current page).</summary>
	public static Page Top
	{
		get
		{
			var page = Window?.Page;
			if (page == null)
				return null;
			// A shell's page is made when it is first shown, as a platform's shell renderer does.
			return page.Navigation.ModalStack.LastOrDefault()
				?? (page is Shell shell ? shell.CurrentPage ?? ((IShellContentController)shell.CurrentItem?.CurrentItem?.CurrentItem)?.GetOrCreateContent() : page);
		}
	}

	/// <summary>Draws the screen (on the UI thread) and numbers its targets.</summary>
	public static string Render()
	{
		targets.Clear();
		var text = new StringBuilder();
		if (Essentials.BrowserPage is { } browser)
		{
			text.AppendLine("[browser]");
			RenderWeb(text, browser, "  ", url => _ = Essentials.BrowseAsync(WebEngine.GetAsync(url)), form => _ = Essentials.BrowseAsync(WebEngine.SubmitAsync(browser, form)), null, null);
			return text.ToString();
		}
		var window = Window;
		if (window == null || Top == null)
			return "(the app is not running)";
		Essentials.EnableAlerts(window);
		Essentials.Shown(window.Page);
		var page = Top;
		Essentials.Shown(page);
		text.AppendLine($"[{page.GetType().Name}] {page.Title}".TrimEnd());
		Render(text, page is ContentPage content ? content.Content : null, "  ");
		return text.ToString();
	}

	/// <summary>Taps target n; on a label of several lines, its line-th line.</summary>
	public static void Tap(int n, int line = 1) => targets[n - 1].Act("tap:" + line);

	/// <summary>Types the text into target n (an entry or a web form field).</summary>
	public static void Type(int n, string value) => targets[n - 1].Act("type:" + value);

	/// <summary>The number of the first target whose text holds the words (0 when none).</summary>
	public static int Find(string words) => targets.FindIndex(t => t.Text.Contains(words, StringComparison.OrdinalIgnoreCase)) + 1;

	/// <summary>Android's back button: closes the browser, else the page on top handles it.</summary>
	public static void Back()
	{
		if (Essentials.BrowserPage != null)
			Essentials.CloseBrowser();
		else if (Top is { } page && !page.SendBackButtonPressed() && Window.Page.Navigation.ModalStack.Count > 0)
			_ = Window.Page.Navigation.PopModalAsync();
	}

	/// <summary>The person leaves the app (home button) and comes back to it.</summary>
	public static void LeaveAndComeBack()
	{
		IWindow window = Window;
		window.Stopped();
		window.Resumed();
	}

	static int Target(string text, Action<string> act)
	{
		targets.Add((text, act));
		return targets.Count;
	}

	static void Render(StringBuilder text, IView view, string indent)
	{
		if (view is not VisualElement element || !element.IsVisible)
			return;
		var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
		var children = view switch
		{
			Layout layout => layout.Cast<IView>(),
			ScrollView scroll => [scroll.Content],
			Border border => [border.Content],
			ContentView contentView => [contentView.Content],
			_ => []
		};
		string line = view switch
		{
			Label label => label.FormattedText?.ToString() ?? label.Text,
			Button button => $"[{Target(button.Text, _ => button.SendClicked())}] ({button.Text}){(button.IsEnabled ? "" : " disabled")}",
			ImageButton imageButton => $"[{Target("image", _ => imageButton.SendClicked())}] (image)",
			CheckBox checkBox => $"[{Target(checkBox.IsChecked ? "[x]" : "[ ]", _ => checkBox.IsChecked = !checkBox.IsChecked)}] {(checkBox.IsChecked ? "[x]" : "[ ]")}",
			Entry entry => $"[{Target(entry.Placeholder ?? "entry", a => entry.Text = Typed(a, entry.Text))}] {entry.Placeholder}: {entry.Text}",
			ActivityIndicator indicator => indicator.IsRunning ? "(busy...)" : null,
			_ => null
		};
		if (view is Label && string.IsNullOrWhiteSpace(line))
			return;
		if (tap != null)
		{
			var label = line ?? string.Join(" ", Texts(view));
			var lines = Math.Max(1, label.Split('\n').Length);
			line = $"[{Target(label, a => SendTap(tap, (View)element, lines, int.Parse(a[4..])))}] {(line == null ? "(tap) " + label.Replace('\n', '/') : line.Replace("\n", $"\n{indent}  "))}{(element.IsEnabled ? "" : " disabled")}";
			if (view is Layout or ContentView or Border)
				children = [];
		}
		if (line != null)
			text.Append(indent).AppendLine(line);
		if (Platform(view) is Android.Webkit.WebView web)
		{
			if (web.Page != null)
				RenderWeb(text, web.Page, indent, web.Open, web.Submit, web.TapAction, web.ChooseFile);
			return;
		}
		foreach (var child in children)
			Render(text, child, indent);
	}

	static IEnumerable<string> Texts(IView view) => view switch
	{
		Label label => [label.FormattedText?.ToString() ?? label.Text],
		Button button => [button.Text],
		Layout layout => layout.SelectMany(Texts),
		ContentView content when content.Content != null => Texts(content.Content),
		Border border when border.Content != null => Texts(border.Content),
		_ => []
	};

	/// <summary>A tap where a person's finger lands: on the line-th line of the view.</summary>
	static void SendTap(TapGestureRecognizer tap, View view, int lines, int line)
	{
#pragma warning disable CS0618 // the phone lays the view out as its platform would
		view.Layout(new Rect(0, 0, 360, lines * LineHeight));
#pragma warning restore CS0618
		Func<IElement, Point?> position = _ => new Point(10, (line - 0.5) * LineHeight);
		typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tap, [view, position]);
	}

	/// <summary>The platform view: the app's own handler for its web view, a phone web view for MAUI's.</summary>
	static object Platform(IView view)
	{
		if (view is MauiWebView mauiWebView)
		{
			if (!webViews.TryGetValue(mauiWebView, out var web))
			{
				web = new Android.Webkit.WebView(null);
				webViews.Add(mauiWebView, web);
				if (mauiWebView.Source is UrlWebViewSource source)
					web.LoadUrl(source.Url);
			}
			return web;
		}
		if (view is not VisualElement element || view.GetType().Assembly.FullName.StartsWith("Microsoft.Maui"))
			return null;
		if (element.Handler == null)
		{
			var context = new MauiContext(Phone.Application.Services);
			var handlerType = context.Handlers.GetHandlerType(view.GetType());
			if (handlerType == null || handlerType.Assembly.FullName.StartsWith("Microsoft.Maui"))
				return null;
			var handler = (IViewHandler)Activator.CreateInstance(handlerType);
			handler.SetMauiContext(context);
			element.Handler = handler;
		}
		return element.Handler.PlatformView;
	}

	static string Typed(string act, string value) => act.StartsWith("type:") ? act[5..] : value;

	static void RenderWeb(StringBuilder text, WebPage page, string indent, Action<string> open, Action<WebForm> submit, Action<string> action, Action<WebField> choose)
	{
		text.Append(indent).AppendLine($"web: {page.Title} <{page.Url}>");
		foreach (var line in page.Lines)
			text.Append(indent).Append("  ").AppendLine(line);
		if (action != null)
			foreach (var (label, payload) in page.Actions)
				text.Append(indent).AppendLine($"  [{Target(label, _ => action(payload))}] <{label}>");
		foreach (var (label, href) in page.Links)
			text.Append(indent).AppendLine($"  [{Target(label, _ => open(href))}] <{label}> -> {href}");
		foreach (var form in page.Forms.Where(f => !f.AutoSubmit))
		{
			foreach (var field in form.Fields.Where(f => f.Type != "hidden"))
			{
				var shown = field.Type == "password" ? new string('*', field.Value?.Length ?? 0) : field.Value;
				text.Append(indent).AppendLine($"  [{Target(field.Label ?? field.Name, a => { if (field.Type == "file") choose?.Invoke(field); else field.Value = field.Type == "checkbox" ? (field.Value == null ? "true" : null) : Typed(a, field.Value); })}] {field.Label}: {shown}");
			}
			text.Append(indent).AppendLine($"  [{Target(form.SubmitLabel ?? "submit", _ => submit(form))}] <{form.SubmitLabel ?? "submit"}>");
		}
	}
}

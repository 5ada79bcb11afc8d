// Stand-in for the phone's browser engine (no Android WebView or Chrome here): fetches pages over HTTP
// with the phone's cookie jar, follows redirects, and reads a page as what a person sees on it: its
// text, links, the buttons that call the app through the web view's bridge (data-payload) and forms.
// A redirect or a form sent to a scheme other than http(s) (the app's callback) is not fetched: it ends
// the load with that URL, which the phone delivers as an intent. The Android WebView stand-in, the
// custom-tab browser and the MAUI WebView shown by the phone all load through it. A form with a file
// input is sent as multipart/form-data, with the bytes of the file chosen for it.
using System.Net;
using System.Text.RegularExpressions;
using System.Web;

namespace StandIn.Device;

/// <summary>A field of a form: its name, type, value and the label shown before it.</summary>
public sealed class WebField
{
	public string Name { get; init; }
	public string Type { get; init; }
	public string Label { get; init; }
	public string Value { get; set; }
}

public sealed class WebForm
{
	public string Action { get; init; }
	public string Method { get; init; }
	public bool AutoSubmit { get; init; }
	public string SubmitLabel { get; set; }
	public List<WebField> Fields { get; } = [];
}

/// <summary>A loaded page, or the URL of another scheme that a redirect or a form led to.</summary>
public sealed class WebPage
{
	public string Url { get; init; }
	public int Status { get; init; }
	public string Title { get; init; }
	public List<string> Lines { get; } = [];
	public List<(string Text, string Href)> Links { get; } = [];
	public List<(string Label, string Payload)> Actions { get; } = [];
	public List<WebForm> Forms { get; } = [];
	/// <summary>Set when the load ended on a URL that is not http(s): the phone opens it as an intent.</summary>
	public string ExternalUrl { get; init; }
}

public static class WebEngine
{
	static readonly HttpClient Http = new(new HttpClientHandler { CookieContainer = Phone.Cookies, AllowAutoRedirect = false, UseCookies = true })
	{
		Timeout = TimeSpan.FromSeconds(30)
	};

	static int pending;

	/// <summary>The loads under way.</summary>
	public static int Pending => Volatile.Read(ref pending);

	public static Task<WebPage> GetAsync(string url) => SendAsync(HttpMethod.Get, url, null);

	/// <summary>Sends a form as a person would: its fields with their values, to its action.</summary>
	public static Task<WebPage> SubmitAsync(WebPage page, WebForm form)
	{
		var action = string.IsNullOrEmpty(form.Action) ? page.Url : new Uri(new Uri(page.Url), HttpUtility.HtmlDecode(form.Action)).ToString();
		var fields = form.Fields.Where(f => f.Name != null).Select(f => new KeyValuePair<string, string>(f.Name, f.Value ?? ""));
		if (!IsHttp(action))
		{
			// A form sent to the app's scheme: the app gets its fields as the callback's query.
			var query = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
			return Task.FromResult(new WebPage { Url = action, ExternalUrl = action + (action.Contains('?') ? "&" : "?") + query });
		}
		if (form.Fields.Any(f => f.Type == "file"))
			return SendAsync(HttpMethod.Post, action, Multipart(form));
		if (string.Equals(form.Method, "post", StringComparison.OrdinalIgnoreCase))
			return SendAsync(HttpMethod.Post, action, new FormUrlEncodedContent(fields));
		var separator = action.Contains('?') ? "&" : "?";
		return SendAsync(HttpMethod.Get, action + separator + string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))), null);
	}

	static MultipartFormDataContent Multipart(WebForm form)
	{
		var content = new MultipartFormDataContent();
		foreach (var field in form.Fields.Where(f => f.Name != null))
			if (field.Type != "file")
				content.Add(new StringContent(field.Value ?? ""), field.Name);
			else if (field.Value != null)
			{
				var path = new Uri(field.Value).LocalPath;
				content.Add(new ByteArrayContent(File.ReadAllBytes(path)), field.Name, Path.GetFileName(path));
			}
		return content;
	}

	static bool IsHttp(string url) => url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);

	static async Task<WebPage> SendAsync(HttpMethod method, string url, HttpContent content)
	{
		Interlocked.Increment(ref pending);
		try
		{
			return await FetchAsync(method, url, content);
		}
		finally
		{
			Interlocked.Decrement(ref pending);
		}
	}

	static async Task<WebPage> FetchAsync(HttpMethod method, string url, HttpContent content)
	{
		for (var hops = 0; hops < 10; hops++)
		{
			if (!IsHttp(url))
				return new WebPage { Url = url, ExternalUrl = url };

			using var request = new HttpRequestMessage(method, url) { Content = content };
			HttpResponseMessage response;
			try
			{
				response = await Http.SendAsync(request);
			}
			catch (Exception e) when (e is HttpRequestException or TaskCanceledException)
			{
				var failed = new WebPage { Url = url, Status = 0, Title = "Web page not available" };
				failed.Lines.Add($"{url} could not be loaded: {e.Message}");
				return failed;
			}
			using (response)
			{
				var status = (int)response.StatusCode;
				if (status is >= 300 and < 400 && response.Headers.NonValidated.TryGetValues("Location", out var locations))
				{
					// Taken as sent: .NET's Uri would add a slash to "scheme://host?query".
					var location = locations.First();
					url = IsHttp(location) || location.Contains("://") ? location : new Uri(new Uri(url), location).ToString();
					method = HttpMethod.Get;
					content = null;
					continue;
				}
				return Read(url, status, await response.Content.ReadAsStringAsync());
			}
		}
		var loop = new WebPage { Url = url, Title = "Too many redirects" };
		return loop;
	}

	static string Text(string html) =>
		Regex.Replace(HttpUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", " ")), @"\s+", " ").Trim();

	static string Attribute(string tag, string name)
	{
		var match = Regex.Match(tag, $@"\b{name}\s*=\s*(""(?<v>[^""]*)""|'(?<v>[^']*)'|(?<v>[^\s>]+))", RegexOptions.IgnoreCase);
		return match.Success ? HttpUtility.HtmlDecode(match.Groups["v"].Value) : null;
	}

	/// <summary>Reads the page: text lines, links, bridge buttons and forms, in the order they stand.</summary>
	public static WebPage Read(string url, int status, string html)
	{
		html = Regex.Replace(html, @"<(script|style|head)\b[\s\S]*?</\1>", m => m.Groups[1].Value.Equals("head", StringComparison.OrdinalIgnoreCase) ? Regex.Match(m.Value, @"<title>[\s\S]*?</title>", RegexOptions.IgnoreCase).Value : "", RegexOptions.IgnoreCase);
		var title = Regex.Match(html, @"<title>([\s\S]*?)</title>", RegexOptions.IgnoreCase);
		var page = new WebPage { Url = url, Status = status, Title = title.Success ? Text(title.Groups[1].Value) : url };
		html = Regex.Replace(html, @"<title>[\s\S]*?</title>", "", RegexOptions.IgnoreCase);

		var forms = Regex.Matches(html, @"<form\b([^>]*)>([\s\S]*?)</form>", RegexOptions.IgnoreCase);
		foreach (Match f in forms)
		{
			WebForm form = new()
			{
				Action = Attribute(f.Groups[1].Value, "action"),
				Method = Attribute(f.Groups[1].Value, "method") ?? "get",
				AutoSubmit = Attribute(f.Groups[1].Value, "data-autosubmit") == "true"
			};
			string label = null;
			// A label around its input: the label's text, then the input.
			var body = Regex.Replace(f.Groups[2].Value, @"<label\b[^>]*>([^<]*)(<(?:input|textarea|select)\b[^>]*>)\s*</label>", "<label>$1</label>$2", RegexOptions.IgnoreCase);
			foreach (Match part in Regex.Matches(body, @"<label\b[^>]*>([\s\S]*?)</label>|<(input|textarea|select)\b([^>]*)>|<button\b([^>]*)>([\s\S]*?)</button>", RegexOptions.IgnoreCase))
			{
				if (part.Groups[1].Success)
					label = Text(part.Groups[1].Value);
				else if (part.Groups[2].Success)
				{
					var tag = part.Groups[3].Value;
					var type = (Attribute(tag, "type") ?? "text").ToLowerInvariant();
					if (type == "submit")
						form.SubmitLabel ??= Attribute(tag, "value") ?? "Submit";
					else
						form.Fields.Add(new WebField
						{
							Name = Attribute(tag, "name"),
							Type = type,
							Label = label ?? Attribute(tag, "placeholder") ?? Attribute(tag, "name"),
							Value = type == "checkbox" ? (Regex.IsMatch(tag, @"\bchecked\b", RegexOptions.IgnoreCase) ? Attribute(tag, "value") ?? "on" : null) : Attribute(tag, "value")
						});
					label = null;
				}
				else
					form.SubmitLabel ??= Text(part.Groups[5].Value);
			}
			page.Forms.Add(form);
		}
		html = Regex.Replace(html, @"<form\b[\s\S]*?</form>", "\n[form]\n", RegexOptions.IgnoreCase);

		foreach (Match b in Regex.Matches(html, @"<button\b([^>]*)>([\s\S]*?)</button>", RegexOptions.IgnoreCase))
		{
			var payload = Attribute(b.Groups[1].Value, "data-payload");
			if (payload != null)
				page.Actions.Add((Text(b.Groups[2].Value), payload));
		}
		foreach (Match a in Regex.Matches(html, @"<a\b([^>]*)>([\s\S]*?)</a>", RegexOptions.IgnoreCase))
		{
			var href = Attribute(a.Groups[1].Value, "href");
			if (href != null)
				page.Links.Add((Text(a.Groups[2].Value), new Uri(new Uri(url), href).ToString()));
		}
		html = Regex.Replace(html, @"<(button|a)\b[\s\S]*?</\1>", "", RegexOptions.IgnoreCase);

		foreach (var block in Regex.Split(html, @"<(?:br|/?p|/?h\d|/?div|/?li|/?ul|/?section|/?header|/?footer|/?main|/?tr|/?table|hr)\b[^>]*>", RegexOptions.IgnoreCase))
		{
			var line = Text(block);
			if (line.Length > 0)
				page.Lines.Add(line);
		}
		return page;
	}
}

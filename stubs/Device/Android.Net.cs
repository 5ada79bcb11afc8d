// Stand-in for the Android SDK's Android.Net namespace (no Android workload here): Uri, as intents carry it.
namespace Android.Net;

public sealed class Uri : Java.Lang.Object
{
	readonly string text;

	Uri(string text) => this.text = text;

	/// <summary>Like Android, never fails: the parts are read from the text as far as it has them.</summary>
	public static Uri Parse(string uriString) => new(uriString ?? throw new ArgumentNullException(nameof(uriString)));

	/// <summary>The part before the first ':' (null when there is none).</summary>
	public string Scheme
	{
		get
		{
			int colon = text.IndexOf(':');
			int end = text.IndexOfAny(['/', '?', '#']);
			return colon > 0 && (end < 0 || colon < end) ? text[..colon] : null;
		}
	}

	/// <summary>The host of the "//host" part (null when there is none).</summary>
	public string Host
	{
		get
		{
			int start = text.IndexOf("//", StringComparison.Ordinal);
			if (start < 0 || (Scheme != null && start != Scheme.Length + 1))
				return null;
			var authority = text[(start + 2)..];
			int end = authority.IndexOfAny(['/', '?', '#']);
			if (end >= 0)
				authority = authority[..end];
			authority = authority[(authority.LastIndexOf('@') + 1)..];
			int port = authority.LastIndexOf(':');
			if (port >= 0 && !authority.EndsWith(']'))
				authority = authority[..port];
			return authority.Length == 0 ? null : authority;
		}
	}

	public override string ToString() => text;
}

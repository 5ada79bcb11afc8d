// Stand-in for the Android SDK's Android.Webkit namespace (no Android workload here): the value
// callback web views answer through, and the cookie manager over the phone's cookie jar
// (StandIn.Device.Phone.Cookies).
using StandIn.Device;

namespace Android.Webkit;

public interface IValueCallback
{
	void OnReceiveValue(Java.Lang.Object value);
}

public sealed class CookieManager
{
	CookieManager()
	{
	}

	public static CookieManager Instance { get; } = new();

	/// <summary>Sets a cookie ("name=value") for the URL in the phone's cookie jar.</summary>
	public void SetCookie(string url, string value)
	{
		Phone.Cookies.SetCookies(new Uri(url), value);
	}

	/// <summary>Empties the phone's cookie jar (every cookie expires).</summary>
	public void RemoveAllCookie()
	{
		foreach (System.Net.Cookie cookie in Phone.Cookies.GetAllCookies())
			cookie.Expired = true;
	}
}

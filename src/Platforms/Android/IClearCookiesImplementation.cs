/*
 * Removes every cookie held by the Android WebView cookie store.
 */
using Android.Webkit;

using Branevel.Mobile.Helpers;

namespace Branevel.Mobile.Platforms.Android
{
    public class IClearCookiesImplementation : IClearCookies
    {
        public void Clear()
        {
            CookieManager.Instance.RemoveAllCookie();
        }
    }
}

/*
 * Reports whether a package is installed and enabled. It returns false for a null context and for
 * any lookup failure.
 */
using Android.Content;
using Android.OS;
using Android.Content.PM;

using Microsoft.Maui.ApplicationModel;

using Dispatcher = Microsoft.Maui.Dispatching.Dispatcher;

namespace Branevel.Mobile.Platforms.Android.Helpers;

public static class ExternalAppHelper
{
	public const string FacebookId = "com.facebook.katana";
	public const string ChromeId = "com.android.chrome";

	public static bool IsExternalAppInstalled(Context context, string id)
	{
		if (context != null)
		{
			try
			{
				var pm = context.PackageManager;

				// API 33 and later need the ApplicationInfoFlags overload, while older versions
				// take plain int flags. A missing package throws and lands in the catch.
				var appInfo = Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu
					? pm.GetApplicationInfo(id, PackageManager.ApplicationInfoFlags.Of(0))
					: pm.GetApplicationInfo(id, 0);

				return appInfo.Enabled;
			}
			catch
			{
				return false;
			}
		}

		return false;
	}
}

// Stand-in for the Android members of MAUI Essentials' Platform class (Platform.AppContext and
// Platform.CurrentActivity; on net10.0 Platform has none): C# 14 static extensions that answer from the
// phone stand-in (StandIn.Device.Phone).
using Android.App;
using Android.Content;
using StandIn.Device;

namespace Microsoft.Maui.ApplicationModel;

public static class PlatformExtensions
{
	extension(Platform)
	{
		/// <summary>The running app's context.</summary>
		public static Context AppContext => Phone.Application;

		/// <summary>The activity on top of the app's task.</summary>
		public static Activity CurrentActivity => Phone.CurrentActivity;
	}
}

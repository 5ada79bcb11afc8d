// Stand-in for Google Play services' Android.Gms.Auth.Api namespace (Xamarin.GooglePlayServices.Auth,
// not served here): the entry point that reads a Google sign-in result.
using Android.Gms.Auth.Api.SignIn;

namespace Android.Gms.Auth.Api;

public static class Auth
{
	public static IGoogleSignInApi GoogleSignInApi { get; } = new GoogleSignInApi();
}

// Stand-in for Google Play services' Android.Gms.Auth.Api.SignIn namespace (Xamarin.GooglePlayServices.Auth,
// not served here): Google sign-in. The sign-in screen asks the phone's user for e-mail and password and
// gets an access token from the local stand-in of Google (StandIn.Device.Phone); the token is the server
// auth code the app asked for.
using Android.App;
using Android.Content;
using StandIn.Device;

namespace Android.Gms.Auth.Api.SignIn;

public sealed class GoogleSignInOptions
{
	GoogleSignInOptions(string serverClientId, bool requestEmail)
	{
		ServerClientId = serverClientId;
		RequestsEmail = requestEmail;
	}

	public static GoogleSignInOptions DefaultSignIn { get; } = new(null, false);

	internal string ServerClientId { get; }

	internal bool RequestsEmail { get; }

	public sealed class Builder(GoogleSignInOptions options)
	{
		string serverClientId = options?.ServerClientId;
		bool requestEmail = options?.RequestsEmail ?? false;

		/// <summary>Asks for a code the app's server (with that OAuth client id) can use.</summary>
		public Builder RequestServerAuthCode(string serverClientId)
		{
			if (string.IsNullOrEmpty(serverClientId))
				throw new ArgumentException("Given String is empty or null", nameof(serverClientId));
			this.serverClientId = serverClientId;
			return this;
		}

		public Builder RequestEmail()
		{
			requestEmail = true;
			return this;
		}

		public GoogleSignInOptions Build() => new(serverClientId, requestEmail);
	}
}

public static class GoogleSignIn
{
	public static GoogleSignInClient GetClient(Activity activity, GoogleSignInOptions options) =>
		activity == null ? throw new ArgumentNullException(nameof(activity)) : new(options ?? throw new ArgumentNullException(nameof(options)));
}

public sealed class GoogleSignInClient
{
	internal const string SignInAction = "com.google.android.gms.auth.GOOGLE_SIGN_IN";
	const string ServerClientIdExtra = "server_client_id";
	const string RequestEmailExtra = "request_email";
	internal const string StatusExtra = "status";
	internal const int Success = 0;
	internal const int NetworkError = 7;
	internal const int Cancelled = 12501;

	readonly GoogleSignInOptions options;

	internal GoogleSignInClient(GoogleSignInOptions options) => this.options = options;

	/// <summary>The intent that opens Google's sign-in screen (start it for a result).</summary>
	public Intent SignInIntent => new Intent(SignInAction)
		.Put(ServerClientIdExtra, options.ServerClientId)
		.Put(RequestEmailExtra, options.RequestsEmail);

	/// <summary>Forgets the account signed in on this phone.</summary>
	public Task SignOutAsync()
	{
		Phone.ProviderTokens.Remove("google");
		return Task.CompletedTask;
	}

	/// <summary>Google's sign-in screen: its result and the data GetSignInResultFromIntent reads.</summary>
	internal static async Task<(Result, Intent)> RunSignInAsync(Intent request)
	{
		var extras = request.Extras;
		var signIn = await Phone.SignInWithProviderAsync("google", "Google sign-in");
		var data = new Intent(SignInAction);
		if (!signIn.Succeeded)
			return (Result.Canceled, data.Put(StatusExtra, signIn.Cancelled ? Cancelled : NetworkError));

		data.Put(StatusExtra, Success)
			.Put("given_name", signIn.GivenName)
			.Put("family_name", signIn.FamilyName);
		if (extras?.Get(ServerClientIdExtra) != null)
			data.Put("server_auth_code", signIn.AccessToken);
		if (extras?.Get(RequestEmailExtra) is true)
			data.Put("email", signIn.Email);
		return (Result.Ok, data);
	}
}

public interface IGoogleSignInApi
{
	GoogleSignInResult GetSignInResultFromIntent(Intent data);
}

internal sealed class GoogleSignInApi : IGoogleSignInApi
{
	public GoogleSignInResult GetSignInResultFromIntent(Intent data)
	{
		var extras = data?.Extras;
		if (extras?.Get(GoogleSignInClient.StatusExtra) is not GoogleSignInClient.Success)
			return new GoogleSignInResult(null);
		return new GoogleSignInResult(new GoogleSignInAccount(
			extras.GetString("server_auth_code"), extras.GetString("given_name"), extras.GetString("family_name"), extras.GetString("email")));
	}
}

public sealed class GoogleSignInResult(GoogleSignInAccount account)
{
	public bool IsSuccess => SignInAccount != null;

	public GoogleSignInAccount SignInAccount { get; } = account;
}

public sealed class GoogleSignInAccount(string serverAuthCode, string givenName, string familyName, string email)
{
	public string ServerAuthCode { get; } = serverAuthCode;
	public string GivenName { get; } = givenName;
	public string FamilyName { get; } = familyName;
	public string Email { get; } = email;
}

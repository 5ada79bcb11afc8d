using Branevel.Mobile.Services.Settings;
using Branevel.Mobile.ViewModels.Base;
using Microsoft.Extensions.DependencyInjection;
using StandIn.Device;
using Xunit;

namespace Branevel.Mobile.Tests;

[Collection("phone")]
public class SignInTests(PhoneFixture phone)
{
	/// <summary>
	/// Resolved again on every access, so each check reads the store the app uses right now.
	/// </summary>
	IStoreUserData Store => Phone.Application.Services.GetRequiredService<IStoreUserData>();

	[Fact]
	public async Task E_mail_sign_in_stores_the_token_sets_it_in_the_web_view_and_closes()
	{
		await phone.SignOut();

		await phone.SignIn();

		var screen = await phone.Screen();
		Assert.Contains("[MainView]", screen);
		Assert.Contains("Signed in as Alice Martin", screen);
		// The stored token must map back to Alice's user on the server; ?. turns an unknown token
		// into a failed assertion.
		Assert.Equal("u-1001", phone.State.UserOfAccessToken(Store.Token)?.Id);
	}

	[Fact]
	public async Task A_wrong_password_keeps_the_sign_in_page_and_stores_nothing()
	{
		await phone.SignOut();

		await phone.SignIn(password: "wrong-1");

		var screen = await phone.Screen();
		Assert.Contains("[browser]", screen);
		Assert.Contains("E-mail", screen);
		Assert.Null(Store.Token);
		// After the refusal, the view model under the sign-in browser is still marked busy.
		Assert.True(((ViewModelBase)StandIn.Device.Screen.Top.BindingContext).IsBusy);
	}

	[Fact]
	public async Task A_facebook_login_that_fails_falls_back_to_the_web_challenge()
	{
		await phone.SignOut();
		await phone.Tap("Log in");
		// The queued form answers the provider's login with a wrong password. That login fails,
		// and the web challenge is shown instead.
		phone.User.Forms.Enqueue(new Dictionary<string, string> { ["email"] = "damien.roux@example.com", ["password"] = "wrong" });

		await phone.Tap("Continuer avec Facebook");

		var screen = await phone.Screen();
		Assert.Contains("[browser]", screen);
		Assert.Contains("Sign in with Facebook", screen);
	}

	[Theory]
	[InlineData("Continuer avec Facebook", "damien.roux@example.com", "fb-damien", "Damien")]
	[InlineData("Continuer avec google", "emma.leroy@example.com", "gg-emma", "Emma")]
	public async Task A_provider_sign_in_goes_through_its_sdk_and_the_identity_server(string button, string email, string password, string name)
	{
		await phone.SignOut();
		await phone.Tap("Log in");
		phone.User.Forms.Enqueue(new Dictionary<string, string> { ["email"] = email, ["password"] = password });

		await phone.Tap(button);

		Assert.Contains("Signed in as " + name, await phone.Screen());
	}

	[Fact]
	public async Task Apple_signs_in_on_the_web_challenge_and_close_leaves_the_login()
	{
		await phone.SignOut();
		await phone.Tap("Log in");
		// Apple uses the web challenge, so the credentials are typed into its fields rather than
		// queued as a form.
		await phone.Tap("Continuer avec Apple");
		await phone.Type("Apple e-mail", "felix.moreau@example.com");
		await phone.Type("Apple password", "ap-felix");
		await phone.Tap("Continue with Apple");
		Assert.Contains("Signed in as Félix", await phone.Screen());

		await phone.SignOut();
		await phone.Tap("Log in");
		// "Me connecter" on the login screen closes it and leaves MainView on top.
		await phone.Tap("Me connecter");
		Assert.Contains("[MainView]", await phone.Screen());
	}

	[Fact]
	public async Task Register_requires_the_cgu_then_signs_up_by_e_mail()
	{
		await phone.SignOut();
		await phone.Tap("Log in");
		await phone.Tap("M'inscrire");
		// Continuing by e-mail before ticking the CGU box shows the required-terms message.
		await phone.Tap("Adresse e-mail");
		Assert.Contains("Conditions générales d'utilisations et de vente est requis", await phone.Screen());

		// "[ ]" is the unticked CGU checkbox.
		await phone.Tap("[ ]");
		await phone.Tap("Adresse e-mail");
		await phone.Type("First name", "Gina");
		await phone.Type("E-mail", "gina@example.com");
		await phone.Type("Password", "Gina-2024");
		await phone.Tap("Create");

		Assert.Contains("Signed in as Gina", await phone.Screen());
		// The server must record that the new user accepted the CGU.
		Assert.True(phone.State.FindUserByEmail("gina@example.com").CguAccepted);
	}

	[Fact]
	public async Task The_confirmation_link_of_an_e_mail_sign_up_shows_the_confirmed_line_on_login()
	{
		await phone.SignOut();
		using var http = new HttpClient();
		// Registers Hugo straight through the server, so this test only covers the app's handling
		// of the confirmation link.
		await http.PostAsync(phone.Origin + "/Account/Login?register=1&cguAccepted=true", new FormUrlEncodedContent(new Dictionary<string, string>
		{
			["firstName"] = "Hugo", ["email"] = "hugo@example.com", ["password"] = "Hugo-2024"
		}));
		var user = phone.State.FindUserByEmail("hugo@example.com");
		// Builds the confirmation deep link on the public host from the user's id and a given
		// code.
		Task Open(string code) => phone.Ui(() => Phone.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView,
			Android.Net.Uri.Parse($"https://www.telririo.fr/confirm-email?userId={user.Id}&c={code}&fce=1"))));

		// A wrong code is refused and offers no link to log in.
		await Open("wrong");
		var refused = await phone.Screen();
		Assert.Contains("This confirmation link is not valid.", refused);
		Assert.DoesNotContain("<Log in>", refused);

		await Open(user.EmailConfirmationCode);
		await phone.Tap("Log in");
		var screen = await phone.Screen();
		Assert.Contains("[LoginView]", screen);
		Assert.Contains("Votre e-mail a bien été confirmé. Connectez-vous !", screen);
	}

	[Fact]
	public async Task Register_shows_the_sponsorship_the_legal_pages_and_goes_to_login()
	{
		await phone.SignOut();
		await phone.Tap("sponsorship code ALICE5");
		Assert.Contains("En étant invité par Alice M., vous recevrez 5% de bon d'achat de remboursement", await phone.Screen());

		// The line argument picks which line of the matching element is tapped; the first opens
		// annex page 2.
		await phone.Tap("Conditions générales d'utilisations", line: 1);
		var screen = await phone.Screen();
		Assert.Contains("[AnnexPageView]", screen);
		// Only the first 40 characters of the page content are compared.
		Assert.Contains(phone.State.Data.AnnexPages.Single(p => p.Id == 2).Content[..40], screen);
		await phone.Tap("Conditions générales");
		await phone.Tap("Conditions générales d'utilisations", line: 2);
		Assert.Contains("politique de confidentialité", await phone.Screen());
		await phone.Tap("politique de confidentialité");

		await phone.Tap("Se connecter");
		Assert.Contains("[LoginView]", await phone.Screen());
	}

	[Fact]
	public async Task Logout_cleans_the_stored_data_and_the_cookies_and_goes_home()
	{
		await phone.SignIn();
		await phone.Tap("Log out");

		Assert.Contains("Not signed in.", await phone.Screen());
		Assert.Null(Store.Token);
		// No unexpired access_token cookie may remain after logout.
		Assert.DoesNotContain(Phone.Cookies.GetAllCookies(), c => !c.Expired && c.Name == "access_token");
	}

	[Fact]
	public async Task Associating_google_reloads_the_site_with_the_result()
	{
		await phone.SignIn("bruno.petit@example.com", "Bruno-2024");
		// The queued form holds Bruno's credentials for the Google login that the association
		// starts.
		phone.User.Forms.Enqueue(new Dictionary<string, string> { ["email"] = "bruno.petit@example.com", ["password"] = "gg-bruno" });

		await phone.Tap("Associate my Google account");

		// The link is stored asynchronously; afterwards the site shows associated=true and the
		// server has the Google account id.
		await PhoneFixture.Until(() => phone.State.FindUserById("u-1002").LinkedAccount("Google") != null);
		var screen = await phone.Screen();
		Assert.Contains("associated=true", screen);
		Assert.Equal("gg-3002", phone.State.FindUserById("u-1002").LinkedAccount("Google"));
	}
}

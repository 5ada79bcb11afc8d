using Android.Content;
using Branevel.Mobile.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using StandIn.Device;
using Xunit;

namespace Branevel.Mobile.Tests;

[Collection("phone")]
public class MainPageTests(PhoneFixture phone)
{
	[Fact]
	public async Task Start_shows_the_front_site_and_creates_the_notification_channel()
	{
		await phone.Home();
		var screen = await phone.Screen();

		Assert.Contains("[MainView]", screen);
		Assert.Contains($"web: Telririo — front site stand-in <{phone.Origin}>", screen);
		// The notification channel must exist as soon as the app has started.
		Assert.Contains("fr.telririo.general", Phone.NotificationChannels.Keys);
	}

	[Fact]
	public async Task A_site_action_opens_its_screen_and_an_unreadable_payload_does_nothing()
	{
		await phone.Home();
		var main = Phone.Application.Services.GetRequiredService<MainViewModel>();

		// A payload that is not JSON and an unknown action must both be ignored, leaving MainView
		// on top.
		await phone.Ui(() => main.ReceiveActionFromAngular("{ not json"));
		await phone.Ui(() => main.ReceiveActionFromAngular("{\"action\":\"unknown\"}"));
		Assert.Contains("[MainView]", await phone.Screen());

		await phone.Tap("App infos");
		var screen = await phone.Screen();
		Assert.Contains("[AppInfosView]", screen);
		// The app's package id, display name and version must all show on the infos screen.
		Assert.Contains("fr.telririo", screen);
		Assert.Contains("Telririo", screen);
		Assert.Contains("1.0", screen);
	}

	[Fact]
	public async Task App_infos_home_takes_the_web_view_home_and_closes()
	{
		await phone.Home();
		await phone.Tap("App infos");

		// The infos screen's Home loads the site root, shown as "<origin/>", and closes the modal.
		await phone.Tap("Home");

		var screen = await phone.Screen();
		Assert.Contains("[MainView]", screen);
		Assert.Contains($"<{phone.Origin}/>", screen);
	}

	[Theory]
	[InlineData("https://www.telririo.fr/merchant/102?from=mail")]
	[InlineData("fr.telririo://www.telririo.fr/merchant/102?from=mail")]
	public async Task A_deep_link_of_the_site_or_the_app_scheme_opens_in_the_web_view(string link)
	{
		await phone.Home();

		// The intent is started on the UI thread, where the activity handles it.
		await phone.Ui(() => Phone.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(link))));

		Assert.Contains($"<{phone.Origin}/merchant/102?from=mail>", await phone.Screen());
	}

	[Fact]
	public async Task Offline_covers_the_page_and_online_again_toasts_and_reloads()
	{
		await phone.Home();

		await phone.Ui(() => Essentials.Connectivity.Switch(false));
		Assert.Contains("Vérifiez que vous disposez d'une connexion Internet", await phone.Screen());

		// Takes a snapshot of the request count, so the check below sees only what reconnection
		// loads: exactly one request, for "/".
		var loads = phone.State.Received.Count;
		await phone.Ui(() => Essentials.Connectivity.Switch(true));
		var screen = await phone.Screen();

		Assert.DoesNotContain("Vérifiez", screen);
		Assert.Contains("Connectivité retrouvée! Vous pouvez relancer l'application", Phone.Toasts);
		Assert.Equal("/", phone.State.Received.Skip(loads).Single().Path);
	}

	[Fact]
	public async Task Back_goes_back_in_the_web_view_then_asks_before_leaving()
	{
		await phone.Home();
		// A deep link gives the web view a history entry, so the first Back goes back within the
		// page.
		await phone.Ui(() => Phone.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://www.telririo.fr/merchant/104"))));
		await phone.Screen();

		await phone.Ui(StandIn.Device.Screen.Back);
		Assert.DoesNotContain("/merchant/104>", await phone.Screen());

		var main = Phone.Application.Services.GetRequiredService<MainViewModel>();
		// Goes back until the web view has no history left, rendering after each step so that each
		// load completes.
		while (main.CanGoBack)
		{
			await phone.Ui(StandIn.Device.Screen.Back);
			await phone.Screen();
		}
		// With "Non" queued, the quit prompt is refused and the app stays open; ScriptedUser
		// records it as "title: message [buttons]".
		phone.User.Choices.Enqueue("Non");
		await phone.Ui(StandIn.Device.Screen.Back);
		await phone.Screen();

		Assert.Contains("Quitter l'application: Voulez-vous réellement quitter l'application ? [Oui|Non]", phone.User.Asked);
	}

	[Fact]
	public async Task A_file_input_opens_the_chooser_and_the_chosen_file_reaches_the_site()
	{
		await phone.Home();
		await phone.Tap("Claim missing cashback");

		await phone.Tap("Receipt"); // nothing queued: the person cancels the chooser
		var cancelled = await phone.Screen();
		// FillAsync records only the title, so the chooser shows up as "Choose a file".
		Assert.Equal("Choose a file", phone.User.Asked[^1]);
		Assert.Contains("Missing cashback claim", cancelled);
		Assert.DoesNotContain("file://", cancelled);

		// A file name unique per run; its content "ticket 42.50" is 6 + 1 + 5 = 12 bytes, as the
		// site reports.
		var receipt = Path.Combine(Path.GetTempPath(), $"receipt-{Guid.NewGuid():N}.txt");
		File.WriteAllText(receipt, "ticket 42.50");
		phone.User.Forms.Enqueue(new Dictionary<string, string> { ["file"] = receipt });
		await phone.Tap("Receipt");
		await phone.Type("Shop", "Maison Lumière");
		await phone.Tap("Send");

		Assert.Contains($"Claim received for Maison Lumière: receipt {Path.GetFileName(receipt)} (12 bytes).", await phone.Screen());
	}
}

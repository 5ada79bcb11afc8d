using Branevel.Mobile.ViewModels;
using Branevel.Mobile.Views;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using StandIn.Device;
using Xunit;

namespace Branevel.Mobile.Tests;

[Collection("phone")]
public class BuyingTests(PhoneFixture phone)
{
	/// <summary>Opens the shop's merchant site from the front site, waits for the interstitial's scenario and continues.</summary>
	async Task OpenMerchant(string shop)
	{
		await phone.Home();
		await phone.Tap(shop);
		// Stops waiting when either the interstitial has left the top by itself (a shop with no
		// scenario) or its view model has enabled the launch button. The view stays the same
		// between the type test and the cast, and Until fails after ten seconds.
		await PhoneFixture.Until(() => StandIn.Device.Screen.Top is not BuyingInterstitialView view || ((BuyingInterstitialViewModel)view.BindingContext).IsLaunchBrowserOutButtonEnabled);
		if (StandIn.Device.Screen.Top is BuyingInterstitialView)
			await phone.Tap("Continuer");
	}

	[Fact]
	public async Task Interstitial_copies_the_code_plays_the_scenario_and_opens_the_buying_browser()
	{
		await phone.Home();
		await phone.Tap("Maison Lumière");
		var screen = await phone.Screen();
		Assert.Contains("[BuyingInterstitialView]", screen);
		Assert.Contains("Pour que votre cashback soit validé, vous devez accepter nos cookies sur Maison Lumière", screen);
		// This is read right after the tap, before the scenario's timers have enabled anything.
		Assert.Contains("disabled", screen);
		// The code is already on the clipboard while the interstitial is still showing.
		Assert.Equal("LUMIERE10", await Clipboard.Default.GetTextAsync());

		// OpenMerchant goes Home and taps the shop again, so the checks below run on the buying
		// browser opened after Continuer.
		await OpenMerchant("Maison Lumière");

		screen = await phone.Screen();
		Assert.Contains("5% de remboursement a été activé", screen);
		Assert.Contains("(3 codes récupérés !)", screen);
		Assert.Contains($"<{phone.Origin}/merchant/101>", screen);
	}

	[Fact]
	public async Task A_shop_for_the_default_browser_opens_there_and_an_offer_leaves_by_itself()
	{
		await OpenMerchant("Voyages Azur");
		// Essentials.Launched records each address handed to the default browser, and Last is the
		// one this shop just opened.
		Assert.Equal($"{phone.Origin}/merchant/105", Essentials.Launched.Last());

		await phone.Home();
		await phone.Tap("Librairie du Port");
		Assert.Contains("Vous allez être redirigé sur le site Librairie du Port", await phone.Screen());
		// This shop has no scenario, so nothing is tapped; the test only waits for the
		// interstitial to close itself.
		await PhoneFixture.Until(() => StandIn.Device.Screen.Top is not BuyingInterstitialView);
		Assert.Contains("Aucun cashback spécifié sur ce magasin", await phone.Screen());
	}

	[Fact]
	public async Task Closing_the_interstitial_opens_nothing()
	{
		await phone.Home();
		await phone.Tap("Vélo Express");
		await phone.Tap("Vélo Express ×");

		// Waits past the interstitial's timers, so that a browser opened late would have replaced
		// the front site by now.
		await Task.Delay(3500);
		Assert.Contains("[MainView]", await phone.Screen());

		await phone.Tap("Librairie du Port");
		await phone.Tap("Librairie du Port ×");

		await Task.Delay(3500);
		Assert.Contains("[MainView]", await phone.Screen());
	}

	[Fact]
	public async Task Deals_copy_a_code_show_a_unique_code_and_the_conditions()
	{
		await OpenMerchant("Maison Lumière");
		await phone.Tap("codes récupérés");
		var screen = await phone.Screen();
		Assert.Contains("3 codes récupérés !", screen);
		Assert.Contains("Jusqu'à 5% de cashback cumulé", screen);

		await phone.Tap("Copier le code");
		Assert.Equal("LUMIERE10", await Clipboard.Default.GetTextAsync());
		Assert.Equal("Code copié !", Phone.Toasts.Last());

		await phone.Tap("Voir le code");
		// The unique code is generated, so only its shape is checked: "LUM-" followed by four
		// capitals or digits.
		Assert.Matches(@"LUM-[A-Z0-9]{4}", await phone.Screen());

		await phone.Tap("Voir les conditions");
		screen = await phone.Screen();
		Assert.Contains("• Réduction valable jusqu'au 31/12/2026", screen);
		Assert.Contains("• Hors articles soldés", screen);

		// Tapping the header again folds the deals away and leaves the merchant page showing.
		await phone.Tap("codes récupérés !");
		Assert.Contains($"<{phone.Origin}/merchant/101>", await phone.Screen());
	}

	[Fact]
	public async Task A_unique_code_pool_that_is_empty_shows_that_no_code_is_left()
	{
		await OpenMerchant("Atelier Thé");
		await phone.Tap("codes récupérés");

		var screen = await phone.Screen();
		// Counts the lines offering "Voir le code", which is the number of reveals this shop
		// offers.
		var before = screen.Split('\n').Count(l => l.Contains("Voir le code"));
		// Dispatching an empty action waits until the UI thread has run what was already queued.
		await phone.Ui(() => { });
		// Makes one reveal per counted button, so the pool runs out and the last reveal shows the
		// no-code-left message.
		for (var i = 0; i < before; i++)
			await phone.Tap("Voir le code");

		Assert.Contains("Ce code ne sera plus disponible à partir de maintenant !", await phone.Screen());
	}

	[Fact]
	public async Task Shop_infos_list_the_cashback_descriptions_and_conditions()
	{
		await OpenMerchant("Maison Lumière");
		// The cashback line opens ShopInfosView, and its "×" closes it back onto the merchant
		// page.
		await phone.Tap("de remboursement a été activé");

		var screen = await phone.Screen();
		Assert.Contains("[ShopInfosView]", screen);
		Assert.Contains("• 5 % sur tout le site", screen);
		Assert.Contains("• 2 % Cartes cadeaux", screen);
		Assert.Contains("• Non valable sur les commandes passées par téléphone.", screen);

		await phone.Tap("×");
		Assert.Contains($"<{phone.Origin}/merchant/101>", await phone.Screen());
	}
}

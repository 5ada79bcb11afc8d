using Branevel.Mobile.Platforms.Android.Helpers;
using Branevel.Mobile.Services.Dialog;
using Microsoft.Extensions.DependencyInjection;
using StandIn.Device;
using Xunit;

namespace Branevel.Mobile.Tests;

[Collection("phone")]
public class PushTests(PhoneFixture phone)
{
	[Fact]
	public async Task A_push_message_is_posted_and_tapping_it_opens_its_page_and_tracks_the_open()
	{
		await phone.Home();
		Phone.NotificationsEnabled = true;
		// The tracking payload: a default action that opens a URL, plus campaign, template and
		// message ids.
		var itbl = $"{{\"defaultAction\":{{\"type\":\"openUrl\",\"data\":\"{phone.Origin}/merchant/102\"}},\"campaignId\":7,\"templateId\":8,\"messageId\":\"m-42\"}}";

		// A push without a title is sent first and must not be posted.
		await phone.Ui(() => Phone.ReceivePush(new Dictionary<string, string> { ["body"] = "no title" }));
		await phone.Ui(() => Phone.ReceivePush(new Dictionary<string, string> { ["title"] = "Nouveau", ["body"] = "8% chez Vélo Express", ["itbl"] = itbl }));

		// Assert.Single requires exactly one posted notification with this text.
		var notification = Assert.Single(Phone.Notifications, n => n.Text == "8% chez Vélo Express");
		Assert.DoesNotContain(Phone.Notifications, n => n.Text == "no title");
		Assert.Equal("fr.telririo.general", notification.ChannelId);

		await phone.Ui(() => Phone.Tap(notification));

		Assert.Contains($"<{phone.Origin}/merchant/102>", await phone.Screen());
		// The open is tracked in the background, so the test polls until the server has message
		// m-42.
		await PhoneFixture.Until(() => phone.State.PushOpens.Any(o => o.MessageId == "m-42"));
		Assert.Contains(phone.State.PushOpens, o => o.CampaignId == 7 && o.TemplateId == 8);

		// A second push reuses the payload with another merchant, so each notification must keep
		// its own URL.
		await phone.Ui(() => Phone.ReceivePush(new Dictionary<string, string> { ["title"] = "Encore", ["body"] = "5% chez Maison Lumière", ["itbl"] = itbl.Replace("/merchant/102", "/merchant/101") }));
		await phone.Ui(() => Phone.Tap(Phone.Notifications.Single(n => n.Text == "5% chez Maison Lumière")));

		Assert.Contains($"<{phone.Origin}/merchant/101>", await phone.Screen());
	}

	[Fact]
	public async Task Once_signed_in_the_user_is_asked_for_push_and_a_changed_permission_unregisters()
	{
		await phone.SignIn("bruno.petit@example.com", "Bruno-2024");
		// Notifications start disabled, so the app has to ask. "Oui" answers the app's own
		// question, and "Allow" answers the prompt that follows it.
		Phone.NotificationsEnabled = false;
		phone.User.Choices.Enqueue("Oui");
		phone.User.Choices.Enqueue("Allow");

		await phone.Tap("Send my user info to the app");
		// Registration is asynchronous; the test waits until the server holds an enabled token for
		// this user.
		await PhoneFixture.Until(() => phone.State.FindUserById("u-1002").DeviceTokens.Any(t => t.Enabled));
		Assert.Contains(phone.User.Asked, a => a.StartsWith("Ajouter vos notifications ?"));
		Assert.Equal(Phone.PushToken, phone.State.FindUserById("u-1002").DeviceTokens.Single().DeviceToken);

		// Disabling notifications and then leaving and returning lets the app see the change, and
		// the server's token ends up disabled.
		Phone.NotificationsEnabled = false;
		await phone.Ui(StandIn.Device.Screen.LeaveAndComeBack);

		await PhoneFixture.Until(() => !phone.State.FindUserById("u-1002").DeviceTokens.Single().Enabled);
	}

	[Fact]
	public async Task The_three_button_alert_returns_the_button_chosen()
	{
		var alert = Phone.Application.Services.GetRequiredService<IAlert>();
		phone.User.Choices.Enqueue("Plus tard");

		var chosen = await Essentials.Ui.DispatchAsync(() => alert.Display("Notez l’application", "Les avis sont utiles", "Oui allons-y", "Non votez !", "Plus tard"));

		Assert.Equal("Plus tard", chosen);

		// With no answer queued, ScriptedUser returns null, as if the alert were dismissed. The
		// alert must then give "Plus tard", and WaitAsync fails the test after five seconds
		// instead of hanging.
		var dismissed = await Essentials.Ui.DispatchAsync(() => alert.Display("Notez l’application", "Les avis sont utiles", "Oui allons-y", "Non votez !", "Plus tard")).WaitAsync(TimeSpan.FromSeconds(5));

		Assert.Equal("Plus tard", dismissed);
	}

	[Fact]
	public void An_external_app_counts_as_installed_only_when_enabled()
	{
		Phone.InstalledPackages[ExternalAppHelper.FacebookId] = true;
		Phone.InstalledPackages[ExternalAppHelper.ChromeId] = false;

		Assert.True(ExternalAppHelper.IsExternalAppInstalled(Phone.Application, ExternalAppHelper.FacebookId));
		Assert.False(ExternalAppHelper.IsExternalAppInstalled(Phone.Application, ExternalAppHelper.ChromeId));
		Assert.False(ExternalAppHelper.IsExternalAppInstalled(Phone.Application, "com.unknown"));
		Assert.False(ExternalAppHelper.IsExternalAppInstalled(null, ExternalAppHelper.FacebookId));
	}
}

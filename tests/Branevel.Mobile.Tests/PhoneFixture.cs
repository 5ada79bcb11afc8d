using Android.Content;
using Branevel.Mobile.Platforms.Android;
using Branevel.Mobile.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Builder;
using StandIn.Device;
using StandIn.Server;
using Xunit;

namespace Branevel.Mobile.Tests;

/// <summary>
/// The app started as the start program does, on the phone stand-in, against the stand-in server on a free
/// loopback port. MAUI's application is one per process, so every test of the collection shares it.
/// </summary>
public sealed class PhoneFixture : IAsyncLifetime
{
	public WebApplication Server { get; private set; }
	public StandInState State => StandInServerHost.StateOf(Server);
	public string Origin { get; private set; }
	public ScriptedUser User { get; } = new();

	public async Task InitializeAsync()
	{
		Server = await StandInServerHost.StartAsync();
		Origin = Server.Urls.First();
		Environment.SetEnvironmentVariable(GlobalSetting.ServerUrlVariable, Origin);
		Essentials.Boot(Path.Combine(Path.GetTempPath(), $"phone-{Guid.NewGuid():N}.json"));
		Phone.User = User;
		await Essentials.RunAsync(() =>
		{
			Phone.Start(new MainApplication());
			Phone.StartActivity(new Intent(Phone.Application, typeof(MainActivity)) { Action = "android.intent.action.MAIN" });
			StandIn.Device.Screen.Render();
			return Task.CompletedTask;
		});
		await Settle();
	}

	public async Task DisposeAsync() => await Server.DisposeAsync();

	public static async Task Settle()
	{
		for (var quiet = 0; quiet < 3;)
		{
			await Task.Delay(100);
			quiet = Essentials.Ui.IsIdle && WebEngine.Pending == 0 ? quiet + 1 : 0;
		}
	}

	/// <summary>The screen as text, once the phone has settled.</summary>
	public async Task<string> Screen()
	{
		await Settle();
		await Essentials.Ui.DispatchAsync(StandIn.Device.Screen.Render); // a web view shown anew starts loading
		await Settle();
		return await Essentials.Ui.DispatchAsync(StandIn.Device.Screen.Render);
	}

	/// <summary>Taps what shows the words (on its line-th line), then lets the phone settle.</summary>
	public async Task Tap(string words, int line = 1)
	{
		var screen = await Screen();
		await Essentials.Ui.DispatchAsync(() =>
		{
			var n = StandIn.Device.Screen.Find(words);
			Assert.True(n > 0, $"nothing shows '{words}' on:\n{screen}");
			StandIn.Device.Screen.Tap(n, line);
		});
		await Settle();
	}

	public async Task Type(string field, string value)
	{
		await Screen();
		await Essentials.Ui.DispatchAsync(() => StandIn.Device.Screen.Type(StandIn.Device.Screen.Find(field), value));
	}

	public Task Ui(Action action) => Essentials.Ui.DispatchAsync(action);

	/// <summary>Waits until the condition holds (a scenario runs on timers).</summary>
	public static async Task Until(Func<bool> condition, int seconds = 10)
	{
		for (var waited = 0; !condition(); waited += 100)
		{
			Assert.True(waited < seconds * 1000, "timed out");
			await Task.Delay(100);
		}
		await Settle();
	}

	/// <summary>Back to the front site's home with no screen open over it.</summary>
	public async Task Home()
	{
		await Settle();
		await Ui(Essentials.CloseBrowser);
		await Essentials.RunAsync(async () =>
		{
			var navigation = Microsoft.Maui.Controls.Application.Current.Windows[0].Page.Navigation;
			while (navigation.ModalStack.Count > 0)
				await navigation.PopModalAsync(false);
			var main = Phone.Application.Services.GetRequiredService<MainViewModel>();
			main.Source = null;
			main.Source = Origin;
		});
		await Settle();
	}

	/// <summary>Signs in by e-mail through the login screen and the identity page.</summary>
	public async Task SignIn(string email = "alice.martin@example.com", string password = "Alice-2024")
	{
		await SignOut();
		await Tap("Log in");
		await Tap("Adresse e-mail");
		await Type("E-mail", email);
		await Type("Password", password);
		await Tap("Sign in");
	}

	public async Task SignOut()
	{
		await Home();
		if ((await Screen()).Contains("Log out"))
			await Tap("Log out");
	}
}

[CollectionDefinition("phone")]
public sealed class PhoneCollection : ICollectionFixture<PhoneFixture>;

/// <summary>The person holding the phone in a test: gives the answers queued, and keeps what was asked.</summary>
public sealed class ScriptedUser : IPhoneUser
{
	public Queue<string> Choices { get; } = new();
	public Queue<IDictionary<string, string>> Forms { get; } = new();
	public List<string> Asked { get; } = [];

	public Task<string> ChooseAsync(string title, string message, IReadOnlyList<string> buttons)
	{
		Asked.Add($"{title}: {message} [{string.Join("|", buttons)}]");
		return Task.FromResult(Choices.Count > 0 ? Choices.Dequeue() : null);
	}

	public Task<IDictionary<string, string>> FillAsync(string title, IReadOnlyList<string> fields)
	{
		Asked.Add(title);
		return Task.FromResult(Forms.Count > 0 ? Forms.Dequeue() : null);
	}
}

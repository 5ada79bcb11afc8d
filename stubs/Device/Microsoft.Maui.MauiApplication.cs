// Stand-in for MAUI's Android-only MauiApplication and MauiAppCompatActivity (Microsoft.Maui on the
// net10.0-android target; no Android workload here): the app's Android application, which builds the
// MauiApp when the phone starts it, and the activity that opens the MAUI application's window.
using Android.App;
using Android.Content;
using Android.OS;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui;

public abstract class MauiApplication : Context, IPlatformApplication
{
	public static MauiApplication Current { get; private set; }

	public IServiceProvider Services { get; protected set; }

	public IApplication Application { get; protected set; }

	protected abstract MauiApp CreateMauiApp();

	/// <summary>Called by the phone when it starts the app: builds the MauiApp and the MAUI application from its services.</summary>
	public virtual void OnCreate()
	{
		Current = this;
		IPlatformApplication.Current = this;
		Services = CreateMauiApp().Services;
		Application = Services.GetRequiredService<IApplication>();
		var handler = new ApplicationHandler();
		handler.SetMauiContext(new MauiContext(Services));
		Application.Handler = handler;
	}

	/// <summary>The MAUI application's handler on Android: quitting finishes the app's activities.</summary>
	sealed class ApplicationHandler() : Microsoft.Maui.Handlers.ElementHandler<IApplication, object>(new PropertyMapper<IApplication>(), new CommandMapper<IApplication, ApplicationHandler>
	{
		["Terminate"] = (_, _, _) => StandIn.Device.Phone.Quit()
	})
	{
		protected override object CreatePlatformElement() => new();
	}
}

public class MauiAppCompatActivity : Activity
{
	/// <summary>Opens the MAUI application's window in this activity (the window's creation starts the application).</summary>
	protected override void OnCreate(Bundle savedInstanceState)
	{
		base.OnCreate(savedInstanceState);
		var app = MauiApplication.Current ?? throw new InvalidOperationException("The MauiApplication has not been created.");
		var window = app.Application.CreateWindow(new ActivationState(new MauiContext(app.Services)));
		window.Created();
	}
}

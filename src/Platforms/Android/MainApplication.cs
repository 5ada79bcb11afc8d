/*
 * Android application class; its MAUI app is the one MauiProgram.CreateMauiApp builds.
 */
using Android.App;

namespace Branevel.Mobile.Platforms.Android;

[Application]
public class MainApplication : MauiApplication
{
    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}

/*
 * Builds a shell with its navigation bar hidden and one content item whose page, MainView, is
 * resolved from the app's services.
 */
using Branevel.Mobile.Views;
using Microsoft.Extensions.DependencyInjection;

namespace Branevel.Mobile;

/// <summary>
/// The app's shell: one page, MainView.
/// </summary>
public class AppShell : Shell
{
    public AppShell()
    {
        Shell.SetNavBarIsVisible(this, false);
        Items.Add(new ShellContent
        {
            ContentTemplate = new DataTemplate(() => IPlatformApplication.Current.Services.GetRequiredService<MainView>())
        });
    }
}

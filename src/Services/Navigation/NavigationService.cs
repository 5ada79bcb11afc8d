using Branevel.Mobile.ViewModels;
using Branevel.Mobile.ViewModels.Base;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.Navigation;

public interface INavigationService
{
    Task NavigateModalAsync<TViewModel>(object navigationData = null) where TViewModel : ViewModelBase;
    Task CloseModalAsync(bool animate);
    Task NavigateToLinkUrlAsync(string url);
}

public class NavigationService : INavigationService
{
    private readonly IServiceProvider _services;

    public NavigationService(IServiceProvider services)
    {
        _services = services;
    }

    private static INavigation Navigation => Application.Current.MainPage.Navigation;

    /// <summary>
    /// Opens, as a modal, the view of the view model (ViewModels.XViewModel shows in Views.XView)
    /// and initializes its view model with the data.
    /// </summary>
    public async Task NavigateModalAsync<TViewModel>(object navigationData = null) where TViewModel : ViewModelBase
    {
        var viewModelType = typeof(TViewModel);
        var viewName = viewModelType.FullName.Replace(".ViewModels.", ".Views.");
        var viewType = viewModelType.Assembly.GetType(viewName.Substring(0, viewName.Length - "Model".Length), true);

        var page = (Page)_services.GetRequiredService(viewType);
        await Navigation.PushModalAsync(page);
        await ((ViewModelBase)page.BindingContext).InitializeAsync(navigationData);
    }

    /// <summary>
    /// Closes the top modal and tells the site that the native screen is closed.
    /// </summary>
    public async Task CloseModalAsync(bool animate)
    {
        if (Navigation.ModalStack.Count > 0)
        {
            await Navigation.PopModalAsync(animate);
        }
        WeakReferenceMessenger.Default.Send(new FireAngularEvent("nativeModalClosed"));
    }

    /// <summary>
    /// Shows in the web view the front site's page of a link (the site's or the app scheme's).
    /// </summary>
    public async Task NavigateToLinkUrlAsync(string url)
    {
        var uri = new Uri(url);
        while (Navigation.ModalStack.Count > 0)
        {
            await Navigation.PopModalAsync(false);
        }
        _services.GetRequiredService<MainViewModel>().Source = GlobalSetting.Instance.BaseFrontEndpoint.TrimEnd('/') + uri.PathAndQuery + uri.Fragment;
    }
}

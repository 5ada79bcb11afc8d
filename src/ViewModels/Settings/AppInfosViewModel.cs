using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Branevel.Mobile.Services.Navigation;
using Branevel.Mobile.ViewModels.Base;

namespace Branevel.Mobile.ViewModels.Settings
{
    /// <summary>
    /// The app's name, package, version and build, and a link that takes the web view to the site's home.
    /// </summary>
    public class AppInfosViewModel : ViewModelBase
    {
        public AppInfosViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public string AppName => AppInfo.Name;
        public string PackageName => AppInfo.PackageName;
        public string Version => AppInfo.VersionString;
        public string Build => AppInfo.BuildString;
        public string OpenLinkUrl => GlobalSetting.Instance.BaseFrontEndpoint;

        public IAsyncCommand OpenLinkCommand => new AsyncCommand(() => _navigationService.NavigateToLinkUrlAsync(OpenLinkUrl));

        public IAsyncCommand CloseCommand => new AsyncCommand(() => _navigationService.CloseModalAsync(true));
    }
}

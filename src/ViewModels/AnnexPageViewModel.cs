/*
 * Loads the text of an annex page chosen by the navigation argument and exposes it with a matching
 * title for binding, while CloseCommand closes the modal. The load starts from InitializeAsync
 * without being awaited, so the base initialization runs at once and Content and Title are filled
 * in later.
 */
using System.Threading.Tasks;
using Branevel.Mobile.Helpers;
using Branevel.Mobile.Models.AnnexPage;
using Branevel.Mobile.Services.AnnexPage;
using Branevel.Mobile.Services.Navigation;
using Branevel.Mobile.Resources;
using Branevel.Mobile.ViewModels.Base;

namespace Branevel.Mobile.ViewModels
{
    public class AnnexPageViewModel : ViewModelBase
    {
        readonly IAnnexPageService _annexPageService;

        string _content;
        string _title;

        public AnnexPageViewModel(INavigationService navigationService, IAnnexPageService annexPageService)
            : base(navigationService)
        {
            _annexPageService = annexPageService;
        }

        public override Task InitializeAsync(object navigationData)
        {
            IsBusy = true;

            // Only a boxed AnnexPageEnum yields a value; any other argument or null skips the load
            // and leaves the page empty.
            AnnexPageEnum? annexPageId = navigationData as AnnexPageEnum?;

            if (annexPageId.HasValue)
            {
                // WorkAsync receives the failure callback, whose body here is empty.
                GetAnnexPageAsync(annexPageId.Value).WorkAsync(OnGetAnnexPageAsyncFailed);                
            }

            return base.InitializeAsync(navigationData);
        }

        public async Task GetAnnexPageAsync(AnnexPageEnum annexPageId)
        {
            Content = (await _annexPageService.GetAnnexPage(annexPageId)).Content;
            // The privacy policy and CGU pages get their resource titles; any other page id gets
            // an empty title.
            Title = annexPageId == AnnexPageEnum.PrivacyPolicy ? AppResources.Register__PrivacyPolicyTitle : annexPageId == AnnexPageEnum.CGU ? AppResources.Register__CguTitle : string.Empty;
        }

        public void OnGetAnnexPageAsyncFailed(Task task)
        {
        }

        #region Commands

        /// <summary>
        /// A new command instance is built on each read.
        /// </summary>
        public IAsyncCommand CloseCommand => new AsyncCommand(CloseAsync);

        private Task CloseAsync()
        {
            return _navigationService.CloseModalAsync(true);
        }

        #endregion        

        public string Content
        {
            get => _content;
            set
            {
                _content = value;
                OnPropertyChanged(nameof(Content));
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }
    }
}

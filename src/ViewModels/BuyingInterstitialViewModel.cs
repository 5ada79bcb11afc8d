/*
 * Drives the screen shown before leaving for a shop. InitializeAsync takes the merchant DTO,
 * stores its URL, fetches the shop's details and, when the shop has an open deal with a coupon,
 * copies that coupon to the clipboard. One of four timed scenarios (cashback, code, code plus
 * cashback, or plain offer) then sets flags for the view and runs animation commands assigned from
 * outside. Leaving goes through LaunchBrowserOutAsync, which closes the modal and opens LoadUrl in
 * the in-app browser service or the system launcher, depending on the shop's opening type. The
 * _isClosed flag, set by CloseCommand, stops the offer scenario's automatic redirect.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Branevel.Mobile.Models.Angular;
using Branevel.Mobile.Models.Shop;
using Branevel.Mobile.Services.BuyingBrowser;
using Branevel.Mobile.Services.Navigation;
using Branevel.Mobile.Services.Shop;
using Branevel.Mobile.ViewModels.Base;
using Branevel.Mobile.Resources;

namespace Branevel.Mobile.ViewModels
{
    public class BuyingInterstitialViewModel : ViewModelBase
    {
        readonly IShopService _shopService;
        readonly BuyingBrowserService _buyingBrowserService;

        string _loadUrl;
        string _cookiesWarningMessage;
        bool _isCookiesWarning;
        string _redirectToShopMessage;
        bool _isLaunchBrowserOutButtonEnabled;
        bool _isActivatingCashback;
        bool _isCopyingCode;
        bool _isCodeAndCashback;
        bool _isCashback;
        bool _isCode;
        bool _isOffer;
        /// <summary>
        /// Set only by CloseAsync and read only by the offer scenario before its automatic launch.
        /// </summary>
        bool _isClosed;
        ShopNativeAppViewModel _shopNativeAppViewModel;

        public string LoadUrl
        {
            get => _loadUrl;
            set
            {
                _loadUrl = value;
                OnPropertyChanged(nameof(LoadUrl));
            }
        }

        public string CookiesWarningMessage
        {
            get => _cookiesWarningMessage;
            set
            {
                _cookiesWarningMessage = value;
                OnPropertyChanged(nameof(CookiesWarningMessage));
            }
        }

        public bool IsCookiesWarning
        {
            get => _isCookiesWarning;
            set
            {
                _isCookiesWarning = value;
                OnPropertyChanged(nameof(IsCookiesWarning));
            }
        }

        public string RedirectToShopMessage
        {
            get => _redirectToShopMessage;
            set
            {
                _redirectToShopMessage = value;
                OnPropertyChanged(nameof(RedirectToShopMessage));
            }
        }

        public bool IsLaunchBrowserOutButtonEnabled
        {
            get => _isLaunchBrowserOutButtonEnabled;
            set
            {
                _isLaunchBrowserOutButtonEnabled = value;
                OnPropertyChanged(nameof(IsLaunchBrowserOutButtonEnabled));
                OnPropertyChanged(nameof(LaunchBrowserOutCommand));
            }
        }

        public bool IsActivatingCashback
        {
            get => _isActivatingCashback;
            set
            {
                _isActivatingCashback = value;
                OnPropertyChanged(nameof(IsActivatingCashback));
            }
        }

        public bool IsCopyingCode
        {
            get => _isCopyingCode;
            set
            {
                _isCopyingCode = value;
                OnPropertyChanged(nameof(IsCopyingCode));
            }
        }

        public bool IsCodeAndCashback
        {
            get => _isCodeAndCashback;
            set
            {
                _isCodeAndCashback = value;
                OnPropertyChanged(nameof(IsCodeAndCashback));
            }
        }

        public bool IsCashback
        {
            get => _isCashback;
            set
            {
                _isCashback = value;
                OnPropertyChanged(nameof(IsCashback));
            }
        }

        public bool IsCode
        {
            get => _isCode;
            set
            {
                _isCode = value;
                OnPropertyChanged(nameof(IsCode));
            }
        }

        public bool IsOffer
        {
            get => _isOffer;
            set
            {
                _isOffer = value;
                OnPropertyChanged(nameof(IsOffer));
            }
        }


        public IAsyncCommand CloseCommand => new AsyncCommand(CloseAsync);

        /// <summary>
        /// Runs only once a scenario has enabled the button. A new command instance is created on
        /// each read, and enabling the button raises its change so bindings read it again.
        /// </summary>
        public IAsyncCommand LaunchBrowserOutCommand => new AsyncCommand(LaunchBrowserOutAsync, canExecute: () => IsLaunchBrowserOutButtonEnabled);

        /// <summary>
        /// These are assigned from outside this class and executed by the scenarios without a null
        /// check, so each must be set before a cashback or code scenario reaches its Execute call.
        /// </summary>
        public ICommand IsCashbackAnimateCommand { get; set; }
        public ICommand IsCodeAnimateCommand { get; set; }
        public ICommand IsCodeAndCashbackAnimateCommand { get; set; }

        public BuyingInterstitialViewModel(INavigationService navigationService, IShopService shopService, BuyingBrowserService buyingBrowserService)
            : base(navigationService)
        {
            _shopService = shopService;
            _buyingBrowserService = buyingBrowserService;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // Any other argument skips the shop load, leaving LoadUrl unset and starting no
            // scenario.
            if (navigationData is XamarinAngularOpenMerchantWebsiteDTO angularObject)
            {
                LoadUrl = angularObject.redirectToUrl;
                // This awaits only the fetch, the clipboard copy and the start of a scenario; the
                // scenarios are async void, so their delays keep running after InitializeAsync
                // returns.
                await GetSetShopInfosAndCopyDealAsync(angularObject);
            }

            await base.InitializeAsync(navigationData);
        }

        public async Task GetSetShopInfosAndCopyDealAsync(XamarinAngularOpenMerchantWebsiteDTO xamarinAngularOpenMerchantWebsiteDTO)
        {
            int shopId = xamarinAngularOpenMerchantWebsiteDTO.shopId;
            // A missing deal id becomes 0, which skips the coupon lookup below.
            int dealId = xamarinAngularOpenMerchantWebsiteDTO.dealId ?? 0;

            ShopNativeAppViewModel shopNativeAppViewModel = await _shopService.GetShopInfos(shopId, dealId);

            var isCode = false;

            if (dealId > 0 && shopNativeAppViewModel.Deals != null)
            {
                // The lookup filters only on Open and a non-blank coupon, and dealId only gates
                // it; with deals [closed with "A", open with "B"], "B" is copied.
                var deal = shopNativeAppViewModel.Deals.FirstOrDefault(c => c.Open && !string.IsNullOrWhiteSpace(c.Coupon));
                if (deal != null)
                {
                    isCode = true;
                    await Clipboard.SetTextAsync(deal.Coupon);
                }
            }

            // Setting the property also builds the cookies warning from the shop name, so this has
            // to come before any scenario, and the fetched model must not be null.
            ShopNativeAppViewModel = shopNativeAppViewModel;

            // Cashback together with a copied code picks the combined scenario, cashback alone
            // wins over code alone, and neither flag leads to the offer redirect.
            if (ShopNativeAppViewModel.IsCashback && isCode)
            {
                ScenarioAnimationCodeAndCashback();
            }
            else if (ShopNativeAppViewModel.IsCashback)
            {
                ScenarioAnimationCashback();
            }
            else if (isCode)
            {
                ScenarioAnimationCode();
            }
            else
            {
                ScenarioAnimationOffer();
            }
        }

        public ShopNativeAppViewModel ShopNativeAppViewModel
        {
            get => _shopNativeAppViewModel;
            set
            {
                _shopNativeAppViewModel = value;
                OnPropertyChanged(nameof(ShopNativeAppViewModel));
                // Reads Name from the new value, so assigning null throws here.
                CookiesWarningMessage = AppResourcesExtend.Format(AppResources.MobileAppNative__BuyingInterstitial_Cookies_Warning, _shopNativeAppViewModel.Name);
            }
        }

        /// <summary>
        /// Shows the cookies warning and an activating state for 2.7 s, then switches to the
        /// cashback state with its animation and enables the launch button 0.5 s later, 3.2 s after
        /// the start.
        /// </summary>
        private async void ScenarioAnimationCashback()
        {
            IsCookiesWarning = true;
            IsActivatingCashback = true;
            await Task.Delay(2700);
            IsActivatingCashback = false;
            IsCashbackAnimateCommand.Execute(null);
            IsCashback = true;
            await Task.Delay(500);
            IsLaunchBrowserOutButtonEnabled = true;
        }

        /// <summary>
        /// Follows the cashback timing without the cookies warning: a copying state for 2.7 s, then
        /// the code state and its animation, and the button after another 0.5 s.
        /// </summary>
        private async void ScenarioAnimationCode()
        {
            IsCopyingCode = true;
            await Task.Delay(2700);
            IsCopyingCode = false;
            IsCode = true;
            IsCodeAnimateCommand.Execute(null);
            await Task.Delay(500);
            IsLaunchBrowserOutButtonEnabled = true;
        }

        /// <summary>
        /// Runs the code sequence first, then after the 0.5 s pause adds the combined state and its
        /// animation and enables the button at once, again about 3.2 s after the start.
        /// </summary>
        private async void ScenarioAnimationCodeAndCashback()
        {
            IsCookiesWarning = true;
            IsCopyingCode = true;
            await Task.Delay(2700);
            IsCopyingCode = false;
            IsCode = true;
            IsCodeAnimateCommand.Execute(null);
            await Task.Delay(500);
            IsCodeAndCashback = true;
            IsCodeAndCashbackAnimateCommand.Execute(null);
            IsLaunchBrowserOutButtonEnabled = true;
        }

        /// <summary>
        /// The offer path never enables the button. After 3.2 s it leaves for the shop by itself,
        /// unless the user has closed the screen meanwhile.
        /// </summary>
        private async void ScenarioAnimationOffer()
        {
            RedirectToShopMessage = AppResourcesExtend.Format(AppResources.MobileAppNative__BuyingInterstitial_RedirectionToShop, _shopNativeAppViewModel.Name);
            IsOffer = true;
            await Task.Delay(3200);
            if (!_isClosed)
                await LaunchBrowserOutAsync();
        }

        private async Task LaunchBrowserOutAsync()
        {
            // The modal closes without animation before the shop URL is opened.
            await _navigationService.CloseModalAsync(animate: false);
            // A null shop model counts as None, which, like DefaultBrowser and any unlisted value,
            // opens the URL with the system launcher.
            MobileAffiliateOpeningType mobileAffiliateOpeningType = ShopNativeAppViewModel?.MobileAffiliateOpeningType ?? MobileAffiliateOpeningType.None;
            switch (mobileAffiliateOpeningType)
            {
                case MobileAffiliateOpeningType.InAppWebview:
                    await _buyingBrowserService.OpenAsync(ShopNativeAppViewModel, LoadUrl);
                    break;
                case MobileAffiliateOpeningType.DefaultBrowser:
                default:
                    await Launcher.OpenAsync(LoadUrl);
                    break;
            }
        }

        private Task CloseAsync()
        {
            // The flag is set before the close starts, so a pending offer redirect that wakes up
            // during the close does not launch.
            _isClosed = true;
            return _navigationService.CloseModalAsync(animate: true);
        }
    }
}

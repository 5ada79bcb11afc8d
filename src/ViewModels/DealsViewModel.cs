/*
 * Builds the content of the deals modal from a shop model: a title with the number of deals, a
 * cumulative-cashback label and flag, and one DealItemViewModel for each deal that carries a
 * coupon. The dialog and shop services are resolved from the given MauiContext's service provider.
 * Commands then copy a coupon and show a toast, scroll an expanded conditions panel into view, and
 * fetch a unique coupon for a row, marking the row as exhausted when the fetch gives nothing or
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Branevel.Mobile.Models.Deal;
using Branevel.Mobile.Models.Shop;
using Branevel.Mobile.Services.Dialog;
using Branevel.Mobile.Services.Shop;
using Branevel.Mobile.ViewModels.Base;
using Branevel.Mobile.Resources;

namespace Branevel.Mobile.ViewModels
{
    public class DealsViewModel : BuyingModalBaseViewModel
    {
        ObservableCollection<DealItemViewModel> _dealItems = new ObservableCollection<DealItemViewModel>();

        string _modalTitle;
        string _isCumulativeCashbackLabel;
        bool _isNoCumulativeCashback;

        readonly IDialogService _dialogService;
        readonly IShopService _shopService;

        public ObservableCollection<DealItemViewModel> DealItems
        {
            get => _dealItems;
            set
            {
                _dealItems = value;
                OnPropertyChanged(nameof(DealItems));
            }
        }

        public string ModalTitle
        {
            get => _modalTitle;
            set
            {
                _modalTitle = value;
                OnPropertyChanged(nameof(ModalTitle));
            }
        }

        public string IsCumulativeCashbackLabel
        {
            get => _isCumulativeCashbackLabel;
            set
            {
                _isCumulativeCashbackLabel = value;
                OnPropertyChanged(nameof(IsCumulativeCashbackLabel));
            }
        }

        public bool IsNoCumulativeCashback
        {
            get => _isNoCumulativeCashback;
            set
            {
                _isNoCumulativeCashback = value;
                OnPropertyChanged(nameof(IsNoCumulativeCashback));
            }
        }

        public IAsyncCommand CopyCouponCodeCommand => new AsyncCommand<string>(CopyCouponCodeAsync);

        public IAsyncCommand ToggleConditionsCommand => new AsyncCommand<ToggleConditionsModel>(ToggleConditions);

        public IAsyncCommand GetUniqueCouponCodeCommand => new AsyncCommand<int>(GetUniqueCouponCodeAsync);

        /// <summary>
        /// With a null shop model nothing is set, so DealItems stays empty and the title stays
        /// null.
        /// </summary>
        public DealsViewModel(MauiContext context, ShopNativeAppViewModel shopNativeAppViewModel, Action closeModal) : base(shopNativeAppViewModel, closeModal)
        {
            _dialogService = context.Services.GetService<IDialogService>();
            _shopService = context.Services.GetService<IShopService>();

            if (shopNativeAppViewModel != null)
            {
                SetModalTitle(shopNativeAppViewModel);
                SetIsCumulativeCashback(shopNativeAppViewModel);
                SetDealItems(shopNativeAppViewModel);
            }
        }

        private void SetModalTitle(ShopNativeAppViewModel shopNativeAppViewModel)
        {
            // The count includes deals without a coupon, which SetDealItems leaves out; for 3
            // deals of which 1 has a coupon, the plural title shows 3. Exactly one deal uses the
            // singular resource, while zero and more use the plural one.
            var nbDeals = shopNativeAppViewModel.Deals != null ? shopNativeAppViewModel.Deals.Count() : 0;
            ModalTitle = nbDeals == 1 ? string.Format(AppResources.MobileAppNative__Buying_NbCode, nbDeals) : string.Format(AppResources.MobileAppNative__Buying_NbCodes, nbDeals);
        }

        private void SetIsCumulativeCashback(ShopNativeAppViewModel shopNativeAppViewModel)
        {
            // The label is filled only when the shop has cumulative cashback and is empty
            // otherwise; IsNoCumulativeCashback is true only for cashback shops whose cashback is
            // not cumulative.
            IsCumulativeCashbackLabel = shopNativeAppViewModel.IsCashback && shopNativeAppViewModel.IsCumulativeCashback ? string.Format(AppResources.Deal__Cumulative_Cashback_Sentence_var_cashbackValue, shopNativeAppViewModel.CashbackValue) : string.Empty;
            IsNoCumulativeCashback = shopNativeAppViewModel.IsCashback && !shopNativeAppViewModel.IsCumulativeCashback;
        }

        private void SetDealItems(ShopNativeAppViewModel shopNativeAppViewModel)
        {
            // Deals whose coupon is blank get no row.
            IEnumerable<DealViewModel> deals = shopNativeAppViewModel.Deals.Where(c => !string.IsNullOrWhiteSpace(c.Coupon));

            // Assigning a fresh collection raises the DealItems change before it is filled; each
            // Add then notifies through the collection itself.
            DealItems = new ObservableCollection<DealItemViewModel>();

            foreach (DealViewModel deal in deals)
            {
                // A deal with a blank DealValue shows as free delivery when it is flagged so and
                // as a gift otherwise, while a deal with a value gets neither. A row is cumulative
                // only if the shop's cashback is cumulative and the deal is not marked
                // non-cumulative.
                DealItems.Add(new DealItemViewModel
                {
                    Id = deal.Id,
                    Coupon = deal.Coupon,
                    Title = deal.Title,
                    Value = deal.DealValue,
                    IsFreeDelivery = string.IsNullOrWhiteSpace(deal.DealValue) && deal.IsFreeDelivery,
                    IsGift = string.IsNullOrWhiteSpace(deal.DealValue) && !deal.IsFreeDelivery,
                    Conditions = GetDealFormattedConditions(deal.Conditions, deal.ExpirationDateString),
                    IsCumulativeCashback = shopNativeAppViewModel.IsCashback && shopNativeAppViewModel.IsCumulativeCashback && !deal.IsNotCumulative,
                    IsUniqueCouponsHide = deal.IsUniqueCoupons && !deal.Open,
                    NoMoreUniqueCouponsAvailable = false
                });
            }
        }

        /// <summary>
        /// The expiration line always comes first, followed by one bullet per line of conditions
        /// split on Environment.NewLine. For example, no expiration date and conditions "A",
        /// NewLine, "B" give ["• " + Deal__Today, "• A", "• B"]. StringSplitOptions.None keeps
        /// empty lines, so these become bare bullets.
        /// </summary>
        private List<string> GetDealFormattedConditions(string conditions, string expirationDateString)
        {
            string expirationDate = GetExpirationDateResource(expirationDateString);
            List<string> conditionsList = new List<string> { GetBulletPointString(expirationDate) };

            if (!string.IsNullOrWhiteSpace(conditions))
            {
                foreach (var item in conditions.Split(Environment.NewLine, StringSplitOptions.None))
                {
                    conditionsList.Add(GetBulletPointString(item));
                }
            }

            return conditionsList;
        }

        private async Task CopyCouponCodeAsync(string couponToCopy)
        {
            await Clipboard.SetTextAsync(couponToCopy);
            _dialogService.ShowToast(AppResources.Deal__Copied);
        }

        /// <summary>
        /// Acts only when the panel is expanded: after a 100 ms delay, it scrolls without animation
        /// so that the target element is visible.
        /// </summary>
        private async Task ToggleConditions(ToggleConditionsModel toggleConditionsModel)
        {
            if (toggleConditionsModel != null)
            {
                ScrollView scrollView = toggleConditionsModel.ScrollView;
                Expander expander = toggleConditionsModel.Expander;

                if (scrollView != null && expander != null && expander.IsExpanded)
                {
                    // The target is the last StackLayout among the visual descendants of the
                    // expander's parent.
                    Element bottomBarElement = expander.Parent.GetVisualTreeDescendants().Where(x => x is StackLayout).LastOrDefault() as Element;
                    await Task.Delay(100);
                    await scrollView.ScrollToAsync(bottomBarElement, ScrollToPosition.MakeVisible, false);
                }
            }
        }

        /// <summary>
        /// An id with no matching row does nothing. A returned model replaces the row's coupon and
        /// reveals it, while a null result or any exception marks the row as out of unique coupons
        /// and leaves the coupon hidden.
        /// </summary>
        private async Task GetUniqueCouponCodeAsync(int id)
        {
            DealItemViewModel dealItem = DealItems.FirstOrDefault(c => c.Id == id);
            if (dealItem != null)
            {
                try
                {
                    GetCouponServiceModel getCouponServiceModel = await _shopService.GetCoupon(id);
                    if (getCouponServiceModel != null)
                    {
                        dealItem.Coupon = getCouponServiceModel.Coupon;
                        dealItem.IsUniqueCouponsHide = false;
                    }
                    else
                    {
                        dealItem.NoMoreUniqueCouponsAvailable = true;
                    }
                }
                catch
                {
                    dealItem.NoMoreUniqueCouponsAvailable = true;
                }
            }
        }

        /// <summary>
        /// A blank date string yields the Deal__Today resource; otherwise the date text is inserted
        /// unchanged into the expiration resource.
        /// </summary>
        private string GetExpirationDateResource(string expirationDateString)
        {
            if (!string.IsNullOrWhiteSpace(expirationDateString))
            {
                return string.Format(AppResources.Deal__Expiration_var_expirationDateString, expirationDateString);
            }
            return AppResources.Deal__Today;
        }
    }
}

/*
 * Builds an in-app browser for a merchant and pushes it as a modal page. A top bar holds a close
 * button, the shop name, a cashback label and a codes button, above a WebView on the merchant's
 * URI. Tapping the label opens the shop infos modal, and the button opens the deals modal. Each
 * modal gets a close action that pops it only while it is still on top of the modal stack.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Branevel.Mobile.Models.Shop;
using Branevel.Mobile.Resources;
using Branevel.Mobile.ViewModels;
using Branevel.Mobile.Views;

namespace Branevel.Mobile.Services.BuyingBrowser;

/// <summary>
/// The in-app buying browser: the merchant's page under a bar built from the shop
/// (cashback state, number of codes) that opens the deals and shop infos modals.
/// </summary>
public class BuyingBrowser
{
    public static BuyingBrowser Default { get; } = new BuyingBrowser();

    private static INavigation Navigation => Application.Current.MainPage.Navigation;

    public Task OpenAsync(Uri uri, ShopNativeAppViewModel shopModel)
    {
        // Counts deals with a non-blank coupon, or 0 without deals. With three deals, two of them
        // with coupons, the button shows 2 with the plural text; at 0 it is disabled.
        var nbCodes = shopModel.Deals?.Count(d => !string.IsNullOrWhiteSpace(d.Coupon)) ?? 0;
        var cashback = new Label
        {
            Text = shopModel.IsCashback
                ? AppResourcesExtend.Format(AppResources.MobileAppNative__Buying_CashbackActivated, shopModel.CashbackValue)
                : AppResources.MobileAppNative__Buying_NoCashback
        };
        cashback.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => await OpenModalAsync(close => new ShopInfosView(new ShopInfosViewModel(shopModel, close)))) });

        var codes = new Button
        {
            Text = string.Format(nbCodes == 1 ? AppResources.MobileAppNative__Buying_NbCode : AppResources.MobileAppNative__Buying_NbCodes, nbCodes),
            IsEnabled = nbCodes > 0,
            Command = new Command(async () => await OpenModalAsync(close => new DealsView(new DealsViewModel(new MauiContext(IPlatformApplication.Current.Services), shopModel, close))))
        };

        var closeButton = new Button { Text = "×", Command = new Command(async () => await Navigation.PopModalAsync()) };

        var page = new ContentPage
        {
            Title = shopModel.Name,
            Content = new Grid
            {
                RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
                Children =
                {
                    new HorizontalStackLayout { Children = { closeButton, new Label { Text = shopModel.Name }, cashback, codes } },
                    new WebView { Source = uri }
                }
            }
        };
        // Grid children default to row 0. The web view is moved to row 1, so the bar keeps its
        // auto-height row and the page fills the rest.
        Grid.SetRow((BindableObject)((Grid)page.Content).Children[1], 1);

        return Navigation.PushModalAsync(page);
    }

    private static async Task OpenModalAsync(Func<Action, Page> createPage)
    {
        Page page = null;
        // The page is assigned before close can run, so close compares against it. The check keeps
        // close from popping a different modal pushed above it.
        page = createPage(async () =>
        {
            if (Navigation.ModalStack.LastOrDefault() == page)
            {
                await Navigation.PopModalAsync();
            }
        });
        await Navigation.PushModalAsync(page);
    }
}

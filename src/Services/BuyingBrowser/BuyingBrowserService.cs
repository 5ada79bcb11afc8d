/*
 * Opens a URL in an in-app browser. With a shop model it uses the shop-aware BuyingBrowser;
 * otherwise it uses the system browser, tinted with the app's MainColor resource and showing the
 * page title.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Branevel.Mobile.Models;
using Branevel.Mobile.Models.Shop;

namespace Branevel.Mobile.Services.BuyingBrowser;

public class BuyingBrowserService
{
    public BuyingBrowserService(){}

    public async Task OpenAsync(ShopNativeAppViewModel? shopModel, string redirectToUrl)
    {
        // Parsed first, so a relative or malformed string throws before any browser opens.
        var uri = new Uri(redirectToUrl);
        if (shopModel != null)
        {
            await BuyingBrowser.Default.OpenAsync(uri, shopModel);
            return;
        }

        // If the resource is not a Color, the cast yields null and the two preferred colors are
        // left unset.
        var mainColor = Application.Current.Resources[ColorEnum.MainColor.ToString()] as Color;
        var options = new BrowserLaunchOptions
        {
            PreferredControlColor = mainColor,
            PreferredToolbarColor = mainColor,
            LaunchMode = BrowserLaunchMode.SystemPreferred,
            TitleMode = BrowserTitleMode.Show
        };
        await Browser.Default.OpenAsync(uri, options);
    }
}

/*
 * Builds the MAUI app: App as the application, the Android handler for HybridWebView, and the
 * services and pages the container hands out. MainApplication calls CreateMauiApp when the process
 * starts. Services, MainView and MainViewModel are singletons, so one instance of each lives as
 * long as the app. The other pages and view models are transient, so each resolution gives a new
 * one.
 */
using Branevel.Mobile.Controls;
using HybridWebView = Branevel.Mobile.Controls.HybridWebView;
using Branevel.Mobile.Helpers;
using Branevel.Mobile.Platforms.Android;
using Branevel.Mobile.Services.Account;
using Branevel.Mobile.Services.AnnexPage;
using Branevel.Mobile.Services.Authentication;
using Branevel.Mobile.Services.BuyingBrowser;
using Branevel.Mobile.Services.Dialog;
using Branevel.Mobile.Services.Navigation;
using Branevel.Mobile.Services.PushNotification;
using Branevel.Mobile.Services.RequestProvider;
using Branevel.Mobile.Services.Settings;
using Branevel.Mobile.Services.Shop;
using Branevel.Mobile.Services.User;
using Branevel.Mobile.ViewModels;
using Branevel.Mobile.ViewModels.Settings;
using Branevel.Mobile.Views;
using Branevel.Mobile.Views.Settings;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;

namespace Branevel.Mobile;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .ConfigureMauiHandlers(handlers => handlers.AddHandler<HybridWebView, HybridWebViewHandler>());

        builder.Services.AddSingleton<INavigationService, NavigationService>();
        builder.Services.AddSingleton<IStoreUserData, StoreUserData>();
        builder.Services.AddSingleton<IRequestProvider, RequestProvider>();
        builder.Services.AddSingleton<IAccountService, AccountService>();
        builder.Services.AddSingleton<IAnnexPageService, AnnexPageService>();
        builder.Services.AddSingleton<IShopService, ShopService>();
        builder.Services.AddSingleton<IUserService, UserService>();
        builder.Services.AddSingleton<IPushNotificationService, PushNotificationService>();
        builder.Services.AddSingleton<IAuthenticationService, AuthenticationService>();
        builder.Services.AddSingleton<IDialogService, DialogService>();
        builder.Services.AddSingleton<IAlert, AndroidAlert>();
        builder.Services.AddSingleton<IClearCookies, IClearCookiesImplementation>();
        // Registered by its class, with no interface, so it is resolved by that type.
        builder.Services.AddSingleton<BuyingBrowserService>();

        builder.Services.AddSingleton<MainViewModel>();
        builder.Services.AddSingleton<MainView>();
        // NavigationService finds a view's type from its view model's name
        // (ViewModels.LoginViewModel gives Views.LoginView) and resolves it here, so each such
        // view must be registered.
        builder.Services.AddTransient<LoginViewModel>();
        builder.Services.AddTransient<LoginView>();
        builder.Services.AddTransient<RegisterViewModel>();
        builder.Services.AddTransient<RegisterView>();
        builder.Services.AddTransient<AnnexPageViewModel>();
        builder.Services.AddTransient<AnnexPageView>();
        builder.Services.AddTransient<BuyingInterstitialViewModel>();
        builder.Services.AddTransient<BuyingInterstitialView>();
        builder.Services.AddTransient<AppInfosViewModel>();
        builder.Services.AddTransient<AppInfosView>();

        return builder.Build();
    }
}

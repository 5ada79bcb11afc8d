/*
 * Popup page that shows a Lottie animation sized to a fifth of the screen height. The constructor
 * binds the view model and gives it three commands, all of which switch the animation on. The page
 * also supplies a white status bar with dark content.
 */
using Microsoft.Maui.Devices;
using CommunityToolkit.Maui.Behaviors;
using SkiaSharp.Extended.UI.Controls;
using Branevel.Mobile.Helpers;
using Branevel.Mobile.Models;
using Branevel.Mobile.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Branevel.Mobile.Views;

public partial class BuyingInterstitialView : PopModalPage
{
	public BuyingInterstitialView(BuyingInterstitialViewModel buyingInterstitialViewModel)
	{
        InitializeComponent();
        BindingContext = buyingInterstitialViewModel;
        // Whichever of the three commands the view model runs, the result is the same: the
        // animation is enabled.
        buyingInterstitialViewModel.IsCashbackAnimateCommand = new Command(PlayAnimation);
        buyingInterstitialViewModel.IsCodeAnimateCommand = new Command(PlayAnimation);
        buyingInterstitialViewModel.IsCodeAndCashbackAnimateCommand = new Command(PlayAnimation);

        // Display height is in pixels, so dividing by density gives device-independent units; for
        // example, 2400 at density 3 gives 800, so the animation gets 160.
        double heightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
        lottieView.HeightRequest = heightRequest * 20.0 / 100.0;
    }

    private void PlayAnimation()
    {
        lottieView.IsAnimationEnabled = true;
    }

	protected override void SetStatusBar()
    {
        var statusBarBehavior = new StatusBarBehavior
        {
            StatusBarColor = ColorHelper.GetColor(ColorEnum.WhiteColor),
            StatusBarStyle = CommunityToolkit.Maui.Core.StatusBarStyle.DarkContent
        };

        // ConnectivityBasePage adds this behavior on each appearing and removes it on
        // disappearing.
        Behaviors.Add(statusBarBehavior);
    }
}

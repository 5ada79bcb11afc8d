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

        double heightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
        lottieView.HeightRequest = heightRequest * 20.0 / 100.0;
    }

	protected override void SetStatusBar()
    {
        var statusBarBehavior = new StatusBarBehavior
        {
            StatusBarColor = ColorHelper.GetColor(ColorEnum.WhiteColor),
            StatusBarStyle = CommunityToolkit.Maui.Core.StatusBarStyle.DarkContent
        };

        Behaviors.Add(statusBarBehavior);
    }
}

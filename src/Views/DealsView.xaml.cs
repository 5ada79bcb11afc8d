using Microsoft.Maui;
using Branevel.Mobile.Adapters.Skia.Base;
using Branevel.Mobile.Helpers;
using Branevel.Mobile.Models;
using Branevel.Mobile.Models.Responses.Merchant;
using Branevel.Mobile.Models.Responses.Skia;
using Branevel.Mobile.ViewModels;
using SkiaSharp.Views.Maui.Controls;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Graphics;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui;

namespace Branevel.Mobile.Views;

public partial class DealsView : BuyingModalPage
{
    public DealsView(DealsViewModel dealsViewModel)
    {
        InitializeComponent();
        BindingContext = dealsViewModel;
    }
}

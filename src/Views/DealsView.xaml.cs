/*
 * Deals page bound to DealsViewModel. When an expander changes, the page hands it, together with
 * the page's scroll view, to the view model's toggle-conditions command.
 */
using Microsoft.Maui;
using Branevel.Mobile.Helpers;
using Branevel.Mobile.Models;
using Branevel.Mobile.Models.Deal;
using CommunityToolkit.Maui.Views;
using Branevel.Mobile.ViewModels;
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

    /// <summary>
    /// The cast relies on the constructor's binding, and the sender is assumed to be an Expander.
    /// </summary>
    private void Expander_ExpandedChanged(object sender, EventArgs e)
    {
        ((DealsViewModel)BindingContext).ToggleConditionsCommand.Execute(new ToggleConditionsModel { ScrollView = dealsScrollView, Expander = (Expander)sender });
    }
}

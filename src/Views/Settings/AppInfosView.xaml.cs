/*
 * Page code-behind that builds its XAML layout and binds it to the constructor-supplied view
 * model.
 */
using Branevel.Mobile.ViewModels.Settings;

namespace Branevel.Mobile.Views.Settings;

public partial class AppInfosView : PopModalPage
{
    /// <summary>
    /// Returns null whenever BindingContext holds something other than an AppInfosViewModel.
    /// </summary>
    public AppInfosViewModel Model => BindingContext as AppInfosViewModel;

    public AppInfosView(AppInfosViewModel appInfosViewModel)
    {
        InitializeComponent();
        BindingContext = appInfosViewModel;
    }
}

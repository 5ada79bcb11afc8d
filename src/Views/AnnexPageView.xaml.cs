/*
 * Loads the page's XAML layout, then makes the supplied view model the source for its bindings.
 */
using Branevel.Mobile.ViewModels;
using Branevel.Mobile.Controls;
using Branevel.Mobile.Services;

namespace Branevel.Mobile.Views;

public partial class AnnexPageView : PopModalPage
{
	public AnnexPageView(AnnexPageViewModel annexPageViewModel)
	{
		InitializeComponent();
		BindingContext = annexPageViewModel;
	}
}

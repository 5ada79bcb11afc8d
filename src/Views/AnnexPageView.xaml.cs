using Branevel.Mobile.ViewModels;
using Branevel.Mobile.Controls;
using Branevel.Mobile.Services;
using Branevel.Mobile.Libraries;

namespace Branevel.Mobile.Views;

public partial class AnnexPageView : PopModalPage
{
	public AnnexPageView(AnnexPageViewModel annexPageViewModel)
	{
		InitializeComponent();
		BindingContext = annexPageViewModel;
	}
}

using Branevel.Mobile.ViewModels;

namespace Branevel.Mobile.Views;

public partial class ShopInfosView : BuyingModalPage
{
	public ShopInfosView(ShopInfosViewModel shopInfosViewModel)
    {
		InitializeComponent();

        BindingContext = shopInfosViewModel; /* Override whatever is BindingContext in XAML with code behind */
    }
}

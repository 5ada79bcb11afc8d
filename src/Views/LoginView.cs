/*
 * Builds the page's generated layout, then binds the supplied view model for data binding.
 */
using Branevel.Mobile.ViewModels;

namespace Branevel.Mobile.Views;

public partial class LoginView : PopModalPage
{
	public LoginView(LoginViewModel loginViewModel)
	{
		InitializeComponent();

		BindingContext = loginViewModel;
	}
}

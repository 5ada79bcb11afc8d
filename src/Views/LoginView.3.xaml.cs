using Branevel.Mobile.Controls;
using Branevel.Mobile.Resources;
using Branevel.Mobile.ViewModels;

namespace Branevel.Mobile.Views;

public partial class LoginView : PopModalPage
{
}

using Plugin.FacebookClient;
using Plugin.Firebase.Auth;
using Branevel.Mobile.Services.Dependency;
using Branevel.Mobile.ViewModels;
using System.Web;

namespace Branevel.Mobile.Views;

public partial class RegisterView : PopModalPage
{
    public RegisterView(RegisterViewModel registerViewModel) {
        InitializeComponent();
    }
}

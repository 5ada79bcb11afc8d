/*
 * Hosts a hybrid web page: FireAngularEvent messages become JavaScript calls into the page, page
 * actions go to the view model, back either navigates the web content or offers to quit, and
 * regaining connectivity reloads the source.
 */
using CommunityToolkit.Mvvm.Messaging;
using Branevel.Mobile.Controls;
using Branevel.Mobile.Resources;
using Branevel.Mobile.ViewModels;
using Branevel.Mobile.ViewModels.Base;

namespace Branevel.Mobile.Views;

public partial class MainView : ConnectivityBasePage
{
    public MainViewModel Model => BindingContext as MainViewModel;

    public MainView(MainViewModel mainViewModel)
	{
		InitializeComponent();
        BindingContext = mainViewModel;

        // The messenger may call this on the sender's thread, so the script call is dispatched to
        // the UI thread.
        WeakReferenceMessenger.Default.Register<FireAngularEvent>(this, (r, m) =>
        {
            Dispatcher.DispatchAsync(async () =>
            {
                await webView.EvaluateJavaScriptAsync(new EvaluateJavaScriptAsyncRequest($"window.fireAngularEvent('{m.Value}', null);"));
            });
        });
    }

    private void HybridWebView_JavaScriptAction(object sender, JavaScriptActionEventArgs e)
    {
        Model.ReceiveActionFromAngular(e?.Payload);
    }

    protected override bool OnBackButtonPressed()
    {
        // A missing model counts as unable to go back, so the exit prompt is shown.
        if (Model?.CanGoBack ?? false)
        {
            MessagingCenter.Send(this, "HybridViewGoBack");
            return true;
        }

        // We're already on the initial page and there's nowhere else to go back to
        Dispatcher.Dispatch(async () =>
        {
            if (await DisplayAlert(
                AppResources.Exit__Title,
                AppResources.Exit__Message.Format(Microsoft.Maui.ApplicationModel.AppInfo.Name),
                AppResources.Exit__Yes,
                AppResources.Exit__No))
            {
                Application.Current.Quit();
            }
        });

        // The press is always consumed; the app closes only after the user confirms.
        return true;
    }

    public override void OnConnectivityChanged(bool isConnected)
    {
        base.OnConnectivityChanged(isConnected);

        if (isConnected)
        {
            // reload site
            var source = Model.Source;
            // Clearing first makes bindings see a change even though the final source is the same.
            Model.Source = null;
            Model.Source = source;
        }
    }

    protected override void SetBottomSafeAreaOnIOS()
    {
        var bottomSafeArea = UnsetBottomSafeAreaOnIOS();

        // The placeholder keeps its current height unless the inset is positive.
        if (bottomSafeArea > 0)
        {
            FakeBottomSafeArea.HeightRequest = bottomSafeArea;
        }
    }
}

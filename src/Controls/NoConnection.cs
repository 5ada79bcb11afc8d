using Branevel.Mobile.Resources;

namespace Branevel.Mobile.Controls;

/// <summary>
/// Covers the page while the view model says the device is not connected.
/// </summary>
public class NoConnection : ContentView
{
    public NoConnection()
    {
        BackgroundColor = Colors.White;
        this.SetBinding(IsVisibleProperty, "IsNotConnected");
        Content = new Label
        {
            Margin = new Thickness(20),
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Center,
            Text = AppResources.MobileAppNative__CheckConnectivity
        };
    }
}

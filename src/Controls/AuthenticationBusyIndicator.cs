/*
 * Binds its visibility and its spinner to IsBusy on the inherited binding context. It shows over
 * the page only while IsBusy is true, with a centred spinner above a localized message.
 */
using Branevel.Mobile.Resources;

namespace Branevel.Mobile.Controls;

/// <summary>
/// Covers the sign-in page while the view model is busy authenticating.
/// </summary>
public class AuthenticationBusyIndicator : ContentView
{
    public AuthenticationBusyIndicator()
    {
        this.SetBinding(IsVisibleProperty, "IsBusy");
        var indicator = new ActivityIndicator();
        indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
        Content = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            Children =
            {
                indicator,
                new Label { HorizontalTextAlignment = TextAlignment.Center, Text = AppResources.MobileAppNative__Authentication_Busy_Indicator_Message }
            }
        };
    }
}

/*
 * Content page base whose appearing hook runs an overridable bottom safe-area step; the default
 * step only calls a helper returning zero.
 */
using Branevel.Mobile.Helpers;
using Branevel.Mobile.Models;
using Microsoft.Maui;

namespace Branevel.Mobile.Views;

public class BasePage : ContentPage
{
    protected override void OnAppearing()
    {
        base.OnAppearing();

        SetBottomSafeAreaOnIOS();
    }

	protected virtual void SetBottomSafeAreaOnIOS()
	{
        UnsetBottomSafeAreaOnIOS();
    }

    protected double UnsetBottomSafeAreaOnIOS()
    {
        return 0.0;
    }
}

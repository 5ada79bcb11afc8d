/*
 * Keeps the bound view model's IsNotConnected flag in step with network access. The flag is
 * updated from the App's "ConnectivityChanged" messages and re-read on each appearing and
 * disappearing. Each appearing also adds a status bar behavior.
 */
using System;
using Microsoft.Maui;
using CommunityToolkit.Maui.Behaviors;
using Branevel.Mobile.Helpers;
using Branevel.Mobile.Models;
using Branevel.Mobile.ViewModels.Base;

namespace Branevel.Mobile.Views;

public class ConnectivityBasePage : BasePage
{
	/// <summary>
	/// This is null when BindingContext is not a ViewModelBase, and the handlers below use it
	/// unchecked.
	/// </summary>
	protected ViewModelBase BaseModel
	{ 
		get => BindingContext as ViewModelBase;
	}

    public ConnectivityBasePage()
	{ 
		MessagingCenter.Subscribe<App, bool>(this, "ConnectivityChanged", (sender, isNotConnected) => 
		{
			// Subclasses are notified only when the flag changes, and the flag is inverted so
			// OnConnectivityChanged receives "is connected".
			if (BaseModel.IsNotConnected != isNotConnected)
			{
				BaseModel.IsNotConnected = isNotConnected;

                OnConnectivityChanged(!isNotConnected);
            }
        });
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Any access level other than Internet, such as ConstrainedInternet, counts as not
        // connected.
        BaseModel.IsNotConnected = Connectivity.NetworkAccess != NetworkAccess.Internet;

        SetStatusBar();
	}

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        BaseModel.IsNotConnected = Connectivity.NetworkAccess != NetworkAccess.Internet;

        // SetStatusBar adds a new one at each appearing: the old ones go when the page disappears.
        foreach (var statusBarBehavior in Behaviors.OfType<StatusBarBehavior>().ToList())
            Behaviors.Remove(statusBarBehavior);
    }

    protected virtual void SetStatusBar()
    {
        var statusBarBehavior = new StatusBarBehavior
        {
            StatusBarColor = ColorHelper.GetColor(ColorEnum.MainColor),
            StatusBarStyle = CommunityToolkit.Maui.Core.StatusBarStyle.LightContent
        };
        Behaviors.Add(statusBarBehavior);
    }

	/// <summary>
	/// By default nothing happens; subclasses override this to react after the flag changes.
	/// </summary>
	public virtual void OnConnectivityChanged(bool isConnected) { }
}

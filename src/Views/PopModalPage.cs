/*
 * Connectivity-aware page with nothing of its own; the interstitial view derives from it.
 */
using Microsoft.Maui;

namespace Branevel.Mobile.Views;

public class PopModalPage : ConnectivityBasePage
{
	public PopModalPage()
	{
	}
}

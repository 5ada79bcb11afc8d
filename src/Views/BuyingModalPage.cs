/*
 * Page base that runs BasePage's appearing steps from its constructor, before subclass
 * constructors run.
 */
using Branevel.Mobile.ViewModels;
using Microsoft.Maui;

namespace Branevel.Mobile.Views;

public class BuyingModalPage : BasePage
{
	public BuyingModalPage()
	{
		OnAppearing();
	}
}

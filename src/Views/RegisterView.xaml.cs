/*
 * Binds the injected RegisterViewModel and routes taps on one label by where they land: the upper
 * half calls OpenCgu and the lower half calls OpenPrivacyPolicy.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Shapes;
using Branevel.Mobile.ViewModels;
using Branevel.Mobile.ViewModels.Base;
using System;

namespace Branevel.Mobile.Views
{
	public partial class RegisterView : PopModalPage
	{
		public RegisterView(RegisterViewModel registerViewModel)
		{
			InitializeComponent();
			BindingContext = registerViewModel;
		}

		async void TapGestureRecognizer_OnCguLabelTapped(object sender, TappedEventArgs e)
		{
			var height = (sender as Label).Height;
			var position = e.GetPosition((View) sender);
			// A tap with no position does nothing.
			if (position.HasValue)
			{
				var yPosition = position.Value.Y;
				var viewModel = BindingContext as RegisterViewModel;
				// For a label 40 units tall, a tap at Y=15 is below 20 and opens OpenCgu, while a
				// tap at Y=25 opens OpenPrivacyPolicy.
				if (yPosition < height / 2)
				{
					await viewModel.OpenCgu();
				}
				else
				{
					await viewModel.OpenPrivacyPolicy();
				}
			}
		}
	}
}

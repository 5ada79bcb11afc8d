// Stand-in for CommunityToolkit.Maui's CommunityToolkit.Maui.Views namespace (not served here): Expander,
// a header that shows or hides the content below it when tapped; and the toolkit's XAML namespace
// (http://schemas.microsoft.com/dotnet/2022/maui/toolkit) mapped to the stand-in's Views and Behaviors.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]

namespace CommunityToolkit.Maui.Views;

public sealed class ExpandedChangedEventArgs(bool isExpanded) : EventArgs
{
	public bool IsExpanded { get; } = isExpanded;
}

[ContentProperty(nameof(Content))]
public class Expander : ContentView
{
	public static readonly BindableProperty HeaderProperty =
		BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), propertyChanged: (b, _, n) => ((Expander)b).headerHost.Content = (View)n);

	public static new readonly BindableProperty ContentProperty =
		BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), propertyChanged: (b, _, n) => ((Expander)b).contentHost.Content = (View)n);

	public static readonly BindableProperty IsExpandedProperty =
		BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay, propertyChanged: (b, _, n) => ((Expander)b).OnIsExpandedChanged((bool)n));

	readonly ContentView headerHost = new();
	readonly ContentView contentHost = new() { IsVisible = false };

	public Expander()
	{
		var tap = new TapGestureRecognizer();
		tap.Tapped += (_, _) => IsExpanded = !IsExpanded;
		headerHost.GestureRecognizers.Add(tap);
		base.Content = new VerticalStackLayout { headerHost, contentHost };
	}

	/// <summary>Raised when IsExpanded changes.</summary>
	public event EventHandler<ExpandedChangedEventArgs> ExpandedChanged;

	public View Header
	{
		get => (View)GetValue(HeaderProperty);
		set => SetValue(HeaderProperty, value);
	}

	/// <summary>What is shown below the header while expanded.</summary>
	public new View Content
	{
		get => (View)GetValue(ContentProperty);
		set => SetValue(ContentProperty, value);
	}

	public bool IsExpanded
	{
		get => (bool)GetValue(IsExpandedProperty);
		set => SetValue(IsExpandedProperty, value);
	}

	void OnIsExpandedChanged(bool isExpanded)
	{
		contentHost.IsVisible = isExpanded;
		ExpandedChanged?.Invoke(this, new ExpandedChangedEventArgs(isExpanded));
	}
}

// Stand-in for CommunityToolkit.Maui's CommunityToolkit.Maui.Behaviors namespace (not served here):
// StatusBarBehavior, which colours the phone's status bar (StandIn.Device.Phone.StatusBarColor) once
// attached to a page, and again whenever its properties change.
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using StandIn.Device;

namespace CommunityToolkit.Maui.Behaviors;

public class StatusBarBehavior : Behavior<Page>
{
	public static readonly BindableProperty StatusBarColorProperty =
		BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(StatusBarBehavior), Colors.Transparent, propertyChanged: Reapply);

	public static readonly BindableProperty StatusBarStyleProperty =
		BindableProperty.Create(nameof(StatusBarStyle), typeof(StatusBarStyle), typeof(StatusBarBehavior), StatusBarStyle.Default, propertyChanged: Reapply);

	bool attached;

	public Color StatusBarColor
	{
		get => (Color)GetValue(StatusBarColorProperty);
		set => SetValue(StatusBarColorProperty, value);
	}

	public StatusBarStyle StatusBarStyle
	{
		get => (StatusBarStyle)GetValue(StatusBarStyleProperty);
		set => SetValue(StatusBarStyleProperty, value);
	}

	protected override void OnAttachedTo(Page bindable)
	{
		base.OnAttachedTo(bindable);
		attached = true;
		Apply();
	}

	protected override void OnDetachingFrom(Page bindable)
	{
		attached = false;
		base.OnDetachingFrom(bindable);
	}

	static void Reapply(BindableObject bindable, object oldValue, object newValue)
	{
		var behavior = (StatusBarBehavior)bindable;
		if (behavior.attached)
			behavior.Apply();
	}

	void Apply()
	{
		Phone.StatusBarColor = StatusBarColor;
		// Light content means light icons; DarkContent dark ones; Default keeps Android's light icons.
		Phone.StatusBarDarkIcons = StatusBarStyle == StatusBarStyle.DarkContent;
	}
}

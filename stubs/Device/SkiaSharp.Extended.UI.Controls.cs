// Stand-in for SkiaSharp.Extended.UI.Maui's SkiaSharp.Extended.UI.Controls namespace (not served here):
// the Lottie animation view with the properties the app sets. It draws nothing (no Skia renderer here).
using Microsoft.Maui.Controls;

namespace SkiaSharp.Extended.UI.Controls;

public class SKLottieView : View
{
	public static readonly BindableProperty RepeatCountProperty =
		BindableProperty.Create(nameof(RepeatCount), typeof(int), typeof(SKLottieView), 0);

	public static readonly BindableProperty IsAnimationEnabledProperty =
		BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(SKLottieView), true);

	/// <summary>How many times the animation repeats after the first play; -1 forever.</summary>
	public int RepeatCount
	{
		get => (int)GetValue(RepeatCountProperty);
		set => SetValue(RepeatCountProperty, value);
	}

	public bool IsAnimationEnabled
	{
		get => (bool)GetValue(IsAnimationEnabledProperty);
		set => SetValue(IsAnimationEnabledProperty, value);
	}
}

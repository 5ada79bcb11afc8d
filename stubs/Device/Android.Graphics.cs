// Stand-in for the Android SDK's Android.Graphics namespace (no Android workload here): Color.ParseColor.
using System.Globalization;

namespace Android.Graphics;

public readonly struct Color(int argb)
{
	public int ToArgb() => argb;

	public static implicit operator int(Color color) => color.ToArgb();

	/// <summary>Parses "#RRGGBB" or "#AARRGGBB"; anything else is an unknown colour.</summary>
	public static Color ParseColor(string colorString)
	{
		if (colorString != null && colorString.StartsWith('#')
			&& (colorString.Length == 7 || colorString.Length == 9)
			&& uint.TryParse(colorString.AsSpan(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var value))
		{
			if (colorString.Length == 7)
				value |= 0xFF000000;
			return new Color(unchecked((int)value));
		}
		throw new ArgumentException("Unknown color: " + colorString);
	}
}

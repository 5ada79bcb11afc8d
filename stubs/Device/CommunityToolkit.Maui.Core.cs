// Stand-in for CommunityToolkit.Maui.Core's CommunityToolkit.Maui.Core namespace (not served here): the
// status bar's icon style.
namespace CommunityToolkit.Maui.Core;

public enum StatusBarStyle
{
	Default,
	LightContent,
	DarkContent
}

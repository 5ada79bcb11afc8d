/*
 * Names of the app's colour resources. ColorHelper.GetColor looks each one up by its member name,
 * so a renamed member no longer finds its colour.
 */
namespace Branevel.Mobile.Models
{
    /// <summary>
    /// Keys of the colours of App.xaml.
    /// </summary>
    public enum ColorEnum
    {
        WhiteColor,
        BlackColor,
        TextColor,
        InactiveUnselectedColor,
        BorderColor,
        FacebookColor,
        AppleColor,
        GoogleColor,
        GoogleTextColor,
        MainColor,
        ComplementaryColor,
        SecondColor,
        ActionButtonColor,
        CTACodeColor,
        CTACashbackColor
    }
}

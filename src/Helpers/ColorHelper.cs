/*
 * Looks up an app resource colour by the enum member's name; gives null without a current
 * application.
 */
using Branevel.Mobile.Models;

namespace Branevel.Mobile.Helpers
{
    public static class ColorHelper
    {
        public static Color GetColor(ColorEnum color)
        {
            return Application.Current?.Resources[color.ToString()] as Color;
        }
    }
}

/*
 * Lets a resource string act as a format: value.Format(args) is string.Format(value, args).
 */
namespace Branevel.Mobile.Resources
{
    public static class AppResourcesExtend
    {
        public static string Format(this string value, params object[] args)
        {
            return string.Format(value, args);
        }
    }
}

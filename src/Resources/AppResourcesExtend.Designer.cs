namespace Branevel.Mobile.Resources
{
    public static class AppResourcesExtend
    {
        public static string Format(string value, params object[] args)
        {
            return string.Format(value, args);
        }
    }
}

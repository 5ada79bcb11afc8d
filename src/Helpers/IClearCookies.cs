/*
 * Platform hook that the web view handler calls to clear cookies.
 */
namespace Branevel.Mobile.Helpers
{
    public interface IClearCookies
    {
        void Clear();
    }
}

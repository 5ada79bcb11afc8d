/*
 * Pairs user id and device token; both unchecked, default null.
 */
namespace Branevel.Data.WebApi.ViewModels.Users
{
    public class UserDisableDeviceTokenViewModel
    {
        public string UserId { get; set; }
        public string DeviceToken { get; set; }
    }
}

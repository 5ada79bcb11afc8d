/*
 * Five settable strings for a user's device token and its device; none validated, each defaults
 * null.
 */
namespace Branevel.Data.WebApi.ViewModels.Users
{
    public class UserRegisterDeviceTokenViewModel
    {
        public string UserId { get; set; }
        public string DeviceToken { get; set; }
        public string Platform { get; set; }
        public string ApplicationName { get; set; }
        public string PhoneType { get; set; }
    }
}

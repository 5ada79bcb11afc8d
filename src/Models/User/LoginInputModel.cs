/*
 * Holds the email, password and method name for a login attempt.
 */
namespace Branevel.Mobile.Models.User
{
    public class LoginInputModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string Method { get; set; }
    }
}

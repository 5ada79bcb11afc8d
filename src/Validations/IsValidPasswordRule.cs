/*
 * Accepts a value whose text is 6 to 100 characters long and contains at least one digit.
 */
using System.Text.RegularExpressions;

namespace Branevel.Mobile.Validations
{
    public class IsValidPasswordRule<T> : IValidationRule<T>
    {
        private Regex PasswordRegex { get; set; } = new Regex(@"^(?=.*[0-9]).{6,100}$");

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return PasswordRegex.IsMatch($"{value}");
        }
    }
}

using System.Text.RegularExpressions;

namespace Branevel.Mobile.Validations
{
    /// <summary>
    /// The pattern is anchored, so only a value that is an address as a whole passes.
    /// </summary>
    public class IsValidEmailRule<T> : IValidationRule<T>
    {
        private Regex EmailRegex { get; set; } = new Regex(@"^[a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-zA-Z0-9](?:[a-zA-Z0-9-]*[a-zA-Z0-9])?\.)+[a-zA-Z0-9](?:[a-zA-Z0-9-]*[a-zA-Z0-9])?$");

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return EmailRegex.IsMatch($"{value}");
        }
    }
}

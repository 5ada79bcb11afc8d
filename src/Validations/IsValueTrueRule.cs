/*
 * Passes only when the value's text parses as true; non-boolean text makes bool.Parse throw.
 */
namespace Branevel.Mobile.Validations
{
    public class IsValueTrueRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return bool.Parse($"{value}");
        }
    }
}

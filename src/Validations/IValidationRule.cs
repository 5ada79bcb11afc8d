/*
 * Contracts for a value-checking rule that carries its message, and for a validity flag.
 */
namespace Branevel.Mobile.Validations
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }

    public interface IValidity
    {
        bool IsValid { get; set; }
    }
}

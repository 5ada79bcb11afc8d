/*
 * Holds one bindable value together with a list of rules. Validate runs each rule against the
 * current value, gathers the messages of the failing rules into Errors and sets IsValid from them.
 * Setting Value clears IsPristine, so CanShowErrors only turns true after the value has been
 * written at least once and a later Validate has found errors.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;

namespace Branevel.Mobile.Validations
{
    public class ValidatableObject<T> : BindableObject, IValidity
    {
        private List<string> _errors;
        public List<IValidationRule<T>> Validations { get; }
        public List<string> Errors
        {
            get => _errors;
            set
            {
                _errors = value;
                OnPropertyChanged(nameof(Errors));
            }
        }

        private T _value;
        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                // Any write marks the object as edited, even a write of the same value.
                IsPristine = false;
                OnPropertyChanged(nameof(Value));
            }
        }

        private bool _isValid;
        public bool IsValid
        {
            get => _isValid;
            set
            {
                _isValid = value;
                OnPropertyChanged(nameof(IsValid));
            }
        }

        private bool _isPristine;
        public bool IsPristine
        {
            get => _isPristine;
            set
            {
                _isPristine = value;
                OnPropertyChanged(nameof(IsPristine));
            }
        }

        private bool _canShowErrors;
        public bool CanShowErrors
        {
            get => _canShowErrors;
            set
            {
                _canShowErrors = value;
                OnPropertyChanged(nameof(CanShowErrors));
            }
        }
        
        public ValidatableObject()
        {
            _isValid = false;
            _isPristine = true;
            _canShowErrors = false;
            _errors = new List<string>();
            Validations = new List<IValidationRule<T>>();
        }

        public bool Validate()
        {
            Errors.Clear();
            // Failing rules add their messages in list order; with no rules there are no errors,
            // so IsValid becomes true.
            IEnumerable<string> errors = Validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage);
            // Assigning a new list, rather than refilling the cleared one, raises the Errors
            // change notification.
            Errors = errors.ToList();
            IsValid = !Errors.Any();
            CanShowErrors = !IsValid && !IsPristine;

            return IsValid;
        }
    }
}

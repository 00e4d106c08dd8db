using System.Collections.Generic;
using System.Linq;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Validations
{
    /// <summary>
    /// An observable value with rules. Validate runs every rule, fills Errors with the failed
    /// rules' messages and sets IsValid, which starts as true; setting the value validates it, so
    /// the views that read IsValid on a change see the new value's state.
    /// </summary>
    public class ValidatingProperty<T> : ObservableProperty<T>, IValidity
    {
        private List<string> _errors = new List<string>();
        private bool _isValid = true;

        public ValidatingProperty()
        {
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Value))
                {
                    Validate();
                }
            };
        }

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public List<string> Errors
        {
            get { return _errors; }
            set
            {
                _errors = value;
                RaisePropertyChanged(nameof(Errors));
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                RaisePropertyChanged(nameof(IsValid));
            }
        }

        public void AddValidation(params IValidationRule<T>[] rules)
        {
            Validations.AddRange(rules);
        }

        public bool Validate()
        {
            Errors = Validations.Where(rule => !rule.Check(Value))
                                .Select(rule => rule.ValidationMessage)
                                .ToList();
            IsValid = Errors.Count == 0;
            return IsValid;
        }
    }
}

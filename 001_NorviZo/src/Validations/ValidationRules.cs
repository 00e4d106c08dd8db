using System.Text.RegularExpressions;

namespace NorviZo.Validations
{
    /// <summary>
    /// Fails on null and, for strings, on empty or white-space text.
    /// </summary>
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value is string text)
            {
                return !string.IsNullOrWhiteSpace(text);
            }
            return value != null;
        }
    }

    /// <summary>
    /// Fails on null or empty text and on text that is not an e-mail address.
    /// </summary>
    public class IsValidEmailRule<T> : IValidationRule<T>
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            var text = value as string;
            return !string.IsNullOrEmpty(text) && EmailRegex.IsMatch(text.Trim());
        }
    }

    /// <summary>
    /// Passes once something has been picked.
    /// </summary>
    public class IsSelectedRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return value != null;
        }
    }

    /// <summary>
    /// Passes when the text is no longer than MaxLength; null passes.
    /// </summary>
    public class MaxLengthRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public int MaxLength { get; set; }

        public bool Check(T value)
        {
            var text = value as string;
            return text == null || text.Length <= MaxLength;
        }
    }

    /// <summary>
    /// Passes when the count is above zero.
    /// </summary>
    public class IsValidCount<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return value != null && System.Convert.ToInt32(value) > 0;
        }
    }

    /// <summary>
    /// Passes when the text is a whole number.
    /// </summary>
    public class IsIntegerRule : IValidationRule<string>
    {
        public string ValidationMessage { get; set; }

        public bool Check(string value)
        {
            return int.TryParse(value, out _);
        }
    }

    /// <summary>
    /// Passes when the text is a whole number of at least MinValue.
    /// </summary>
    public class IsGreaterThanOrEqualToRule : IValidationRule<string>
    {
        public string ValidationMessage { get; set; }

        public int MinValue { get; set; }

        public bool Check(string value)
        {
            return int.TryParse(value, out var number) && number >= MinValue;
        }
    }
}

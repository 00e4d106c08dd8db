using System;
using System.Globalization;
using MvvmCross.Converters;

namespace NorviZo.ValueConverters
{
    /// <summary>
    /// Binds the opposite of a flag, e.g. an error shown while a field is not valid.
    /// </summary>
    public class InverseBoolConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture) => !value;
    }
}

// Stands in for MvvmCross 7.1's IMvxValueConverter and MvxValueConverter<TFrom,TTo>.
using System;
using System.Globalization;

namespace MvvmCross.Converters
{
    /// <summary>
    /// Converts a bound source value for its target, and back for two-way bindings.
    /// </summary>
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>
    /// A typed converter: a value that is not a TFrom (or TTo going back) is taken as the default.
    /// </summary>
    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value is TFrom from ? from : default, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(value is TTo to ? to : default, targetType, parameter, culture);
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException($"{GetType().Name} does not convert");
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException($"{GetType().Name} does not convert back");
        }
    }
}

using System;
using System.Globalization;
using MvvmCross.Converters;

namespace NorviZo.ValueConverters
{
    /// <summary>
    /// Shows a latitude or longitude after the prefix passed as parameter, e.g. "Lat: -33.868820";
    /// no value gives an empty string.
    /// </summary>
    public class CoordinateStringConverter : MvxValueConverter<float?, string>
    {
        protected override string Convert(float? value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.HasValue ? $"{parameter}{value.Value.ToString("F6", CultureInfo.InvariantCulture)}" : string.Empty;
        }
    }
}

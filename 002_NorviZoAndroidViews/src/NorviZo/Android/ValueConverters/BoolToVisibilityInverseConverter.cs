using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace NorviZo.Android.ValueConverters
{
    /// <summary>
    /// The inverse: true removes the view (Gone), false shows it.
    /// </summary>
    public class BoolToVisibilityInverseConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}

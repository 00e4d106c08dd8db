using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;

namespace NorviZo.Android.ValueConverters
{
    /// <summary>
    /// True shows the view; false removes it from the layout (Gone).
    /// </summary>
    public class BoolToVisibilityConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}

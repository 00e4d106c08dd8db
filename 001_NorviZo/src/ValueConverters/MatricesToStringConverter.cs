using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MvvmCross.Converters;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.ValueConverters
{
    /// <summary>
    /// Lists the sample types as their descriptions separated by commas; no list gives an empty
    /// string.
    /// </summary>
    public class MatricesToStringConverter : MvxValueConverter<List<Matrix>, string>
    {
        public string Convert(List<Matrix> matrices)
        {
            return matrices == null ? string.Empty : string.Join(", ", matrices.Where(m => m != null).Select(m => m.Description));
        }

        protected override string Convert(List<Matrix> matrices, Type targetType, object parameter, CultureInfo culture) => Convert(matrices);
    }
}

/*
 * Maps a Matrix to its icon drawable, for direct calls and for MvvmCross bindings.
 */
using NorviZo.Extensions;
using NorviZo.BusinessLogicLayer.Models;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace NorviZo.Android.ValueConverters
{
    public class MatrixToIconImageConverter : MvxValueConverter<Matrix, int>
    {
        #region Public Methods

        /// <summary>
        /// Any matrix type not listed, including one added later, gets the default matrix icon
        /// rather than no icon.
        /// </summary>
        public int Convert(Matrix matrix)
        {
            switch (matrix.GetMatrixType())
            {
                case MatrixType.Air:
                    return Resource.Drawable.Ic_log_temp_white;

                case MatrixType.Soil:
                    return Resource.Drawable.Ic_land_white;

                case MatrixType.Water:
                    return Resource.Drawable.Ic_badge_drink_copy;

                case MatrixType.Solid:
                    return Resource.Drawable.Ic_circle_metal_copy;

                case MatrixType.Other:
                    return Resource.Drawable.Ic_health_other;

                default:
                    return Resource.Drawable.Ic_matrix_default;
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The binding entry point ignores targetType, parameter and culture and uses the same
        /// mapping.
        /// </summary>
        protected override int Convert(Matrix matrix, Type targetType, object parameter, CultureInfo culture) => Convert(matrix);

        #endregion Protected Methods
    }
}

/*
 * Classifies a matrix by a case-insensitive substring search of its description, returning the
 * first category whose keyword appears.
 */
using System;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Extensions
{
    public static class MatrixExtensions
    {
        public static MatrixType GetMatrixType(this Matrix matrix)
        {
            // A null description gives Unsupported, while an empty one matches no keyword and
            // falls through to Other.
            if (matrix.Description == null)
            {
                return MatrixType.Unsupported;
            }

            // Check order settles overlaps: "Soil and water" yields Soil. Any substring counts, so
            // "Hair" yields Air.
            if (matrix.Description.Contains("soil", StringComparison.OrdinalIgnoreCase))
            {
                return MatrixType.Soil;
            }
            else if (matrix.Description.Contains("water", StringComparison.OrdinalIgnoreCase))
            {
                return MatrixType.Water;
            }
            else if (matrix.Description.Contains("biota", StringComparison.OrdinalIgnoreCase))
            {
                return MatrixType.Biota;
            }
            else if (matrix.Description.Contains("air", StringComparison.OrdinalIgnoreCase))
            {
                return MatrixType.Air;
            }
            else if (matrix.Description.Contains("solid", StringComparison.OrdinalIgnoreCase))
            {
                return MatrixType.Solid;
            }
            else
            {
                return MatrixType.Other;
            }
        }
    }
}

/*
 * Builds lists of sample point creation DTOs, either from a CSV file or from a name prefix and a
 * count. The CSV path checks each row against the matrices the user selected, resolving matrix and
 * sub-matrix codes case-insensitively and filling in defaults. Any error aborts the whole import,
 * with the row number in the message, so no partial list is ever returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CsvHelper;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.Extensions;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    public static class SamplePointHelper
    {
        public static List<CreateSamplePointDto> GetSamplePointNamesFromCSVFile(StreamReader reader,
            IEnumerable<SelectedMatriceItemWrapper> selectedMatrices, ILogger logger)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            var result = new List<CreateSamplePointDto>();

            // Row counter with the header as row 1, so the first data row is 2. Errors raised
            // during the header check report row 1.
            var line = 1;

            try
            {
                // Rewinds the stream and drops buffered text so parsing always starts at the top
                // even if the reader was used before. leaveOpen leaves the reader for the caller
                // to dispose.
                reader.BaseStream.Seek(0, SeekOrigin.Begin);
                reader.DiscardBufferedData();

                using (var csv = new CsvReader(reader, System.Globalization.CultureInfo.InvariantCulture, leaveOpen: true))
                {
                    csv.Read();
                    csv.ReadHeader();

                    // Every expected header must be present. Extra columns and any column order
                    // are accepted.
                    var hasHeaders = CSV_SamplePoint_Header.Headers.Intersect(csv.HeaderRecord).Count() == CSV_SamplePoint_Header.Headers.Count();
                    if (!hasHeaders)
                    {
                        throw new Exception("Header missing. The current format is `Name, SampleType, Matrix, SoilDepthMin, SoilDepthMax`");
                    }
                    
                    while (csv.Read())
                    {
                        line++;
                        var samplePointName = csv.GetField("Name")?.Trim();
                        var matrixCodeField = csv.GetField("SampleType")?.Trim();
                        var subMatrixCodeField = csv.GetField("Matrix")?.Trim();
                        
                        var soilDepthMinField = csv.GetField("SoilDepthMin")?.Trim();
                        var soilDepthMaxField = csv.GetField("SoilDepthMax")?.Trim();
                        
                        // A blank or whitespace-only name fails, because the value is trimmed
                        // first.
                        if (string.IsNullOrEmpty(samplePointName))
                        {
                            throw new Exception("Sample name must be specified");
                        }

                        double? soilDepthMin = null;
                        double? soilDepthMax = null;
                        if (!string.IsNullOrEmpty(soilDepthMinField))
                        {
                            soilDepthMin = soilDepthMinField.ToDouble();
                        }

                        if (!string.IsNullOrEmpty(soilDepthMaxField))
                        {
                            soilDepthMax = soilDepthMaxField.ToDouble();
                        }

                        var hasDepthValue = (soilDepthMin != null || soilDepthMax != null);

                        SelectedMatriceItemWrapper specifiedMatrix = null;
                        SubMatrixInfo specifiedSubMatrix = null;
                        // A sub-matrix code is checked only within the matrix named on the same
                        // row, and the error lists that matrix's valid codes.
                        if (!string.IsNullOrEmpty(matrixCodeField))
                        {
                            specifiedMatrix = selectedMatrices.FirstOrDefault(m => String.Equals(m.Matrix.Code, matrixCodeField, StringComparison.OrdinalIgnoreCase));
                            if (specifiedMatrix == null)
                            {
                                throw new Exception($"Matrix code `{matrixCodeField}` isn't included in the sample type selection.");
                            }

                            if (!string.IsNullOrEmpty(subMatrixCodeField))
                            {
                                specifiedSubMatrix = specifiedMatrix.Submatrices.FirstOrDefault(sm => String.Equals(sm.Code, subMatrixCodeField, StringComparison.OrdinalIgnoreCase));
                                if (specifiedSubMatrix == null)
                                {
                                    throw new Exception($"Sub-Matrix code `{subMatrixCodeField}` doesn't match the specified matrix. Available options are {String.Join(", ", specifiedMatrix.Submatrices.Select(sm => sm.Code))}");
                                }
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(subMatrixCodeField))
                            {
                                throw new Exception($"A sub-matrix code was provided without specifying a matrix code.");
                            }
                        }

                        // With no matrix code, a row with a depth takes the first selected soil
                        // matrix, and other rows take the first selected matrix. First throws when
                        // nothing is selected, which surfaces as a CSV row error.
                        if (specifiedMatrix == null)
                        {
                            // if has depth, default to first `soil` matrix, else default the first matrix.
                            specifiedMatrix = hasDepthValue ? selectedMatrices.FirstOrDefault(m => m.Matrix.GetMatrixType() == MatrixType.Soil) : selectedMatrices.First();
                        }

                        if (hasDepthValue)
                        {
                            // Covers both a non-soil matrix given explicitly with a depth and no
                            // soil matrix among the selection.
                            if (specifiedMatrix == null || specifiedMatrix.Matrix.GetMatrixType() != MatrixType.Soil)
                            {
                                throw new Exception("`Soil` matrix must be specified while including a soil depth value.");
                            }
                        }

                        if (specifiedSubMatrix == null)
                        {
                            // Without a sub-matrix code, the matrix's currently selected
                            // sub-matrix is used.
                            specifiedSubMatrix = specifiedMatrix.SelectedSubMatrix.Value;
                        }

                        var pt = CreateSamplePointDto.FromName(samplePointName, specifiedMatrix.Matrix.Id,
                            specifiedSubMatrix?.Id, soilDepthMin, soilDepthMax);
                        result.Add(pt);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Error parsing CSV file: ", e);
                // The original exception is logged but not attached, and only its message is kept.
                // Example: "CSV error on row 3. Sample name must be specified".
                throw new Exception($"CSV error on row {line}. {e.Message}");
            }

            return result;
        }

        /// <summary>
        /// Example: prefix "MW" and 3 points gives MW-1, MW-2 and MW-3. A null or empty prefix
        /// gives Untitled-1 and so on. Zero or a negative count gives an empty list, and all points
        /// share the same matrix and sub-matrix.
        /// </summary>
        public static List<CreateSamplePointDto> GetSamplePointNamesFromPrefix(string prefix, int numberOfPoints, Matrix matrix, SubMatrixInfo subMatrix = null)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException(nameof(matrix));
            }

            var result = new List<CreateSamplePointDto>();

            prefix = !string.IsNullOrEmpty(prefix) ? prefix : "Untitled";
            for (var i = 0; i < numberOfPoints; i++)
            {
                var pointName = string.Format("{0}-{1}", prefix, (i + 1));

                result.Add(CreateSamplePointDto.FromName(pointName, matrix.Id, subMatrix?.Id));
            }

            return result;
        }
    }
}

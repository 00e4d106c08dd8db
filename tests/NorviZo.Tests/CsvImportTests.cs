/*
 * Checks that CSVHelper splits quoted CSV text into rows of unquoted fields, keeps a comma inside
 * quotes within one field, and skips the empty line.
 */
using System;
using NorviZo.BusinessLogicLayer.Utilities;
using Xunit;

namespace NorviZo.Tests
{
    public class CsvImportTests
    {
        [Fact]
        public void QuotedRowsSplitIntoTrimmedFieldsAndBlankLinesAreDropped()
        {
            var nl = Environment.NewLine;
            var rows = new CSVHelper("\"Name\",\"SampleType\"" + nl + nl + "\"BH-1\",\"Soil, clay\"" + nl);

            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "Name", "SampleType" }, rows[0]);
            Assert.Equal(new[] { "BH-1", "Soil, clay" }, rows[1]);
        }
    }
}

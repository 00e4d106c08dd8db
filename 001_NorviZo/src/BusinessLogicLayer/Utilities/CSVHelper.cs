/*
 * Parses delimited text into rows of fields, and the constructor adds each row to this list as it
 * goes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    public class CSVHelper : List<string[]>
    {
        protected string csv = string.Empty;
        protected string separator = ",";
        public CSVHelper(string csv, string separator = "\",\"")
        {
            this.csv = csv;
            this.separator = separator;

            // Blank lines are dropped; lines split on any common newline sequence.
            foreach (var line in Regex.Split(csv, "\r\n|\r|\n").ToList().Where(s => !string.IsNullOrEmpty(s)))
            {
                // The separator is used as a regex pattern. With the default, the line "a","b"
                // splits into "a and b", and the trim below strips every leading and trailing
                // quote.
                var fields = Regex.Split(line, separator);
                for (var i = 0; i < fields.Length; i++)
                    fields[i] = fields[i].Trim(new char[] { '"' });
                this.Add(fields);
            }
        }
    }
}

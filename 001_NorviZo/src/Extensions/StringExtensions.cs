/*
 * Small string and byte helpers: a substring test that tolerates a null source, lenient number
 * parsing and hex formatting of a device token.
 */
using System;
using System.Linq;

namespace NorviZo.Extensions
{
    public static class StringExtensions
    {
        public static bool Contains(this string source, string toCheck, StringComparison comparison)
        {
            // A null or empty source never contains anything, even an empty toCheck.
            if (string.IsNullOrEmpty(source))
            {
                return false;
            }
            return source?.IndexOf(toCheck, comparison) >= 0;
        }

        public static double? ToDouble(this string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return null;
            }

            try
            {
                // Trims and parses with the current culture; any parse failure returns null rather
                // than throwing.
                return double.Parse(source.Trim());
            }
            catch
            {
                return null;
            }
        }

        public static string ConvertDeviceTokenToString(this byte[] deviceToken)
        {
            // Each byte becomes two lowercase hex digits, so {0x0A, 0xFF} gives "0aff".
            string[] stringDeviceTokenArray = deviceToken.ToArray().Select(b => b.ToString("x2")).ToArray();
            return string.Join(string.Empty, stringDeviceTokenArray);
        }
    }
}

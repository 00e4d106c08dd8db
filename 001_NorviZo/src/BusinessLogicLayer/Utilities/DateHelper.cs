using System;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// Date formatting and rounding used by the screens and the token.
    /// </summary>
    public static class DateHelper
    {
        /// <summary>
        /// Formats as day, short month, year and 24-hour time, e.g. "05 Mar 2024 14:30".
        /// </summary>
        public static string FormatDate(this DateTime dateTime)
        {
            return dateTime.ToString("dd MMM yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An empty string for no date.
        /// </summary>
        public static string FormatDate(this DateTime? dateTime)
        {
            return dateTime.HasValue ? dateTime.Value.FormatDate() : string.Empty;
        }

        /// <summary>
        /// Unix seconds to local time.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixTimeStamp).LocalDateTime;
        }

        /// <summary>
        /// Rounds up to the next whole interval, e.g. the next whole day.
        /// </summary>
        public static DateTime Ceiling(DateTime dateTime, TimeSpan interval)
        {
            var overflow = dateTime.Ticks % interval.Ticks;
            return overflow == 0 ? dateTime : dateTime.AddTicks(interval.Ticks - overflow);
        }

        /// <summary>
        /// Rounds to the nearest whole interval, e.g. the nearest hour.
        /// </summary>
        public static DateTime Round(DateTime dateTime, TimeSpan interval)
        {
            var halfIntervalTicks = (interval.Ticks + 1) >> 1;
            return dateTime.AddTicks(halfIntervalTicks - ((dateTime.Ticks + halfIntervalTicks) % interval.Ticks));
        }
    }
}

using System;
using System.Globalization;

namespace IcalendarSharp
{
    /// <summary>
    /// Reads iCalendar DATE-TIME and DATE values.
    /// </summary>
    public static class IcalendarDateTime
    {
        private static readonly string[] Formats = { "yyyyMMdd'T'HHmmss'Z'", "yyyyMMdd'T'HHmmss", "yyyyMMdd" };

        /// <summary>
        /// Parses a value such as 20240115T000000Z or 20240115; a trailing Z is read as UTC.
        /// </summary>
        public static DateTime ParseUtc(string value)
        {
            string text = value.Trim();
            DateTimeStyles styles = text.EndsWith("Z", StringComparison.OrdinalIgnoreCase)
                ? DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal
                : DateTimeStyles.None;
            return DateTime.ParseExact(text.ToUpperInvariant(), Formats, CultureInfo.InvariantCulture, styles);
        }
    }
}

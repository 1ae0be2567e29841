/*
 * The filter of Outlook's Items.Restrict, as far as the add-in sends it (stands in for Outlook's
 * own filter): comparisons "[Start]" or "[End]", then >= or <=, then a quoted date in the current
 * culture (e.g. 'January 05, 2025 12:00 AM'), joined by "and"; words are case-insensitive. Horizon
 * gives the latest date the filter names, which bounds the expansion of recurring appointments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace OutlookHost
{
    public class ItemFilter
    {
        private static readonly Regex Comparison = new Regex(@"^\s*\[(Start|End)\]\s*(>=|<=)\s*'([^']*)'\s*$", RegexOptions.IgnoreCase);

        private readonly List<Func<HostAppointment, bool>> _tests = new List<Func<HostAppointment, bool>>();
        private DateTime _latest = DateTime.MinValue;

        public ItemFilter(string filter)
        {
            foreach (string part in Regex.Split(filter, @"\band\b", RegexOptions.IgnoreCase))
            {
                Match m = Comparison.Match(part);
                if (!m.Success)
                    throw new ArgumentException("Cannot parse the filter at '" + part.Trim() + "': " + filter);
                bool start = string.Equals(m.Groups[1].Value, "Start", StringComparison.OrdinalIgnoreCase);
                bool atLeast = m.Groups[2].Value == ">=";
                DateTime date = DateTime.Parse(m.Groups[3].Value, CultureInfo.CurrentCulture);
                if (date > _latest)
                    _latest = date;
                _tests.Add(delegate(HostAppointment i)
                {
                    DateTime actual = start ? i.Start : i.End;
                    return atLeast ? actual >= date : actual <= date;
                });
            }
        }

        public bool Matches(HostAppointment item)
        {
            return _tests.TrueForAll(test => test(item));
        }

        /// <summary>
        /// The latest date in the filter, or a year after the given start when there is none.
        /// </summary>
        public DateTime Horizon(DateTime start)
        {
            return _latest != DateTime.MinValue ? _latest : start.AddYears(1);
        }
    }
}

/*
 * Reads busy times from an iCalendar (.ics) file at a URL, http or file, and caches them as
 * free/busy data. GetFreeBusyData reloads only when the cache is empty or older than the caller's
 * minute limit. Each VEVENT gives a block from DTSTART to DTEND (or DTSTART plus DURATION); a
 * TRANSP:TRANSPARENT event is left out, and an RRULE is expanded through IcalendarSharp.Recur.
 * Only blocks overlapping the default snapshot range are kept. Times written in UTC (a trailing Z)
 * are turned into local time; others are read as local time. Test reads a given address and turns
 * any failure into a user message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using FreeBusyLib.Service;
using IcalendarSharp;

namespace FreeBusyLib.Data
{
    [Serializable]
    public class CalendarProviderIcalendar : CalendarProvider
    {
        #region Fields

        private string _url;
        private DateTime _lastUpdated;
        private FreeBusyData _dataCache;

        #endregion

        public CalendarProviderIcalendar()
        {
        }

        /// <summary>
        /// Copies only the address; the clone has no cache, so its first GetFreeBusyData loads.
        /// </summary>
        public override CalendarProvider Clone()
        {
            CalendarProviderIcalendar retVal = new CalendarProviderIcalendar();
            retVal._url = _url;
            return retVal;
        }

        public DateTime LastUpdate
        {
            get
            {
                // A stored time in the future, such as after the clock is set back, reads as
                // MinValue, so the cache counts as expired.
                if (_lastUpdated > DateTime.Now)
                    return DateTime.MinValue;
                return _lastUpdated;
            }
            set { _lastUpdated = value; }
        }

        /// <summary>
        /// The address of the .ics file: an http(s) URL, a file URL or a file path.
        /// </summary>
        public string Url
        {
            get { return _url; }
            set
            {
                if (_url != value)
                {
                    _url = value;
                    this.Dirty = true;
                }
            }
        }

        public override bool CanPublish()
        {
            return true;
        }

        public override FreeBusyData GetFreeBusyData(int cacheMinutes)
        {
            if (_dataCache == null || LastUpdate.AddMinutes(cacheMinutes) <= DateTime.Now)
            {
                try
                {
                    FreeBusyData data = new FreeBusyData();
                    data.SnapshotDate = DateTime.Now;
                    data.DefaultStartStopTimes();
                    data.FreeBusyBlocks = GetBlocks(Read(_url), data.RangeStart, data.RangeStop);
                    _dataCache = data;
                }
                catch (Exception e)
                {
                    // A failed read keeps the earlier cache.
                    new ExceptionLogger(e);
                }
                LastUpdate = DateTime.Now;
            }
            return _dataCache;
        }

        /// <summary>
        /// Returns null when the address gives an iCalendar file, and a user message otherwise.
        /// </summary>
        public string Test(string url)
        {
            try
            {
                if (Read(url.Trim()).IndexOf("BEGIN:VCALENDAR", StringComparison.OrdinalIgnoreCase) < 0)
                    return "The address does not hold an iCalendar file. Please ensure that your address is correct and try again.";
                return null;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return "Unable to read availability from the iCalendar address. Please ensure that your address is correct and that you have a connection, and try again.";
            }
        }

        public override void ResetCacheTime()
        {
            LastUpdate = DateTime.MinValue;
        }

        private static string Read(string url)
        {
            using (WebClient client = new WebClient())
            {
                return client.DownloadString(new Uri(url));
            }
        }

        /// <summary>
        /// Makes the busy blocks of the calendar text that overlap rangeStart to rangeStop.
        /// </summary>
        private static FreeBusyBlockCollection GetBlocks(string text, DateTime rangeStart, DateTime rangeStop)
        {
            FreeBusyBlockCollection blocks = new FreeBusyBlockCollection();
            // Unfold: a line starting with a space or a tab continues the line before it.
            string[] lines = Regex.Replace(text, @"\r?\n[ \t]", "").Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> ev = null;
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                    continue;
                string name = line.Substring(0, colon).Split(';')[0].ToUpperInvariant();
                string value = line.Substring(colon + 1).Trim();
                if (name == "BEGIN" && value.ToUpperInvariant() == "VEVENT")
                    ev = new Dictionary<string, string>();
                else if (name == "END" && value.ToUpperInvariant() == "VEVENT" && ev != null)
                {
                    AddEvent(blocks, ev, rangeStart, rangeStop);
                    ev = null;
                }
                else if (ev != null && !ev.ContainsKey(name))
                    ev[name] = value;
            }
            return blocks;
        }

        private static void AddEvent(FreeBusyBlockCollection blocks, Dictionary<string, string> ev, DateTime rangeStart, DateTime rangeStop)
        {
            if (!ev.ContainsKey("DTSTART") || (ev.ContainsKey("TRANSP") && ev["TRANSP"].ToUpperInvariant() == "TRANSPARENT"))
                return;
            DateTime start = ParseTime(ev["DTSTART"]);
            // Without DTEND or DURATION, an all-day event lasts its day and a timed one no time.
            TimeSpan length = ev["DTSTART"].Length == 8 ? TimeSpan.FromDays(1) : TimeSpan.Zero;
            if (ev.ContainsKey("DTEND"))
                length = ParseTime(ev["DTEND"]) - start;
            else if (ev.ContainsKey("DURATION"))
                length = ParseDuration(ev["DURATION"]);
            List<DateTime> starts = new List<DateTime>();
            if (ev.ContainsKey("RRULE"))
                starts = new Recur(ev["RRULE"]).GetOccurrences(start, rangeStop, int.MaxValue);
            else
                starts.Add(start);
            foreach (DateTime s in starts)
            {
                if (s <= rangeStop && s + length >= rangeStart)
                    blocks.Add(new FreeBusyBlock(s, s + length));
            }
        }

        private static DateTime ParseTime(string value)
        {
            DateTime time = IcalendarDateTime.ParseUtc(value);
            return time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time;
        }

        /// <summary>
        /// Reads a duration such as PT1H30M, P1D or P2W; a leading minus makes it negative.
        /// </summary>
        private static TimeSpan ParseDuration(string value)
        {
            Match m = Regex.Match(value.ToUpperInvariant(), @"^([+-])?P(?:(\d+)W)?(?:(\d+)D)?(?:T(?:(\d+)H)?(?:(\d+)M)?(?:(\d+)S)?)?$");
            if (!m.Success)
                throw new FormatException("Invalid DURATION: " + value);
            TimeSpan length = new TimeSpan(
                Number(m.Groups[2]) * 7 + Number(m.Groups[3]), Number(m.Groups[4]), Number(m.Groups[5]), Number(m.Groups[6]));
            return m.Groups[1].Value == "-" ? length.Negate() : length;
        }

        private static int Number(Group group)
        {
            return group.Success ? int.Parse(group.Value) : 0;
        }
    }
}

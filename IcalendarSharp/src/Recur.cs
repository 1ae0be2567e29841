/*
 * Parses an iCalendar recurrence rule made of semicolon-separated NAME=VALUE parts into fields,
 * then expands it into concrete DateTime occurrences inside a window. GetOccurrences handles a
 * BY-list with more than one value by cloning the rule once per value and recursing; LimitRange
 * then merges the results. Once every list holds at most one value, a cursor walks forward one
 * period at a time from start. Dates either come from GetMatchingDates (weekday rules inside a
 * month) or are built directly from the single BY values. COUNT caps the result size and UNTIL
 * pulls the window end earlier.
 */
using System;
using System.Collections.Generic;

namespace IcalendarSharp
{
    /// <summary>
    /// Defines a type whose value will be an iCalendar recurrence string.
    /// </summary>
    public class Recur
    {
        private Frequency _frequency;
        /// <summary>
        /// Null means the rule has no UNTIL part, so the caller's end date stands.
        /// </summary>
        private DateTime? _until;
        /// <summary>
        /// Zero means no COUNT limit; only a positive value lowers maxCount in GetOccurrences.
        /// </summary>
        private int _count;
        /// <summary>
        /// Starts at 1, and the parser rejects anything below 1, so every period step moves the
        /// cursor forward.
        /// </summary>
        private int _interval;
        /// <summary>
        /// Each BY-list is empty when the rule omits that part. GetOccurrences uses a single value
        /// directly and splits a list with more than one value into clones.
        /// </summary>
        private List<int> _bySetPos;
        private List<int> _bySecond;
        private List<int> _byMinute;
        private List<int> _byHour;
        private List<Day> _byDay;
        private List<int> _byMonthDay;
        private List<int> _byYearDay;
        private List<int> _byWeekNo;
        private List<int> _byMonth;
        /// <summary>
        /// Only the weekly branch of the weekday adjustment in GetOccurrences reads this value.
        /// </summary>
        private DayOfWeek _wkSt;


        /// <summary>
        /// An enumerated value representing the frequency of the reoccurence pattern
        /// </summary>
        public enum Frequency
        {
            /// <summary>    
            /// Few seconds or more    
            /// </summary>    
            Secondly,

            /// <summary>    
            /// Few minutes or more    
            /// </summary>    
            Minutely,

            /// <summary>    
            /// Few hours or more    
            /// </summary>    
            Hourly,

            /// <summary>    
            /// Few days or more    
            /// </summary>    
            Daily,

            /// <summary>    
            /// Few weeks or more    
            /// </summary>    
            Weekly,

            /// <summary>    
            /// Few months or more    
            /// </summary>    
            Monthly,

            /// <summary>    
            /// Few years or more    
            /// </summary>    
            Yearly,
        }

        /// <summary>    
        /// Creates a new IcalendarSharp.Recur from an empty string.     
        /// </summary>    
        public Recur()
        {
            // Every list is created here, so the Count checks in GetOccurrences and the copies in
            // Clone never meet a null list. _frequency keeps its default, Secondly, until a FREQ
            // part sets it.
            _bySetPos = new List<int>();
            _bySecond = new List<int>();
            _byMinute = new List<int>();
            _byHour = new List<int>();
            _byDay = new List<Day>();
            _byMonthDay = new List<int>();
            _byYearDay = new List<int>();
            _byWeekNo = new List<int>();
            _byMonth = new List<int>();
            _interval = 1;
            _wkSt = DayOfWeek.Monday;
        }

        /// <summary>    
        /// Creates a new IcalendarSharp.Recur from a string
        /// </summary>    
        public Recur(string recur)
            : this()
        {
            // Parts are matched on their upper-cased name, and unknown names are skipped. An empty
            // part, such as one after a trailing semicolon, matches no case. A later duplicate
            // part overwrites an earlier one. A known name with no '=' throws
            // IndexOutOfRangeException when the value is read.
            foreach (string item in recur.Split(';'))
            {
                string[] parsedItem = item.Split('=');
                switch (parsedItem[0].ToUpper())
                {
                    case "FREQ":
                        _frequency = ParseFrequency(parsedItem[1]);
                        break;
                    case "UNTIL":
                        _until = IcalendarDateTime.ParseUtc(parsedItem[1]);
                        break;
                    case "COUNT":
                        // int.Parse throws FormatException on a non-numeric value; the same holds
                        // for every list parsed by GetIntList.
                        _count = int.Parse(parsedItem[1]);
                        break;
                    case "INTERVAL":
                        _interval = int.Parse(parsedItem[1]);
                        if (_interval < 1)
                            throw new FormatException("INTERVAL must be a positive integer.");
                        break;
                    case "BYSECOND":
                        _bySecond = GetIntList(parsedItem[1]);
                        break;
                    case "BYMINUTE":
                        _byMinute = GetIntList(parsedItem[1]);
                        break;
                    case "BYHOUR":
                        _byHour = GetIntList(parsedItem[1]);
                        break;
                    case "BYDAY":
                        _byDay = GetDayList(parsedItem[1]);
                        break;
                    case "BYMONTHDAY":
                        _byMonthDay = GetIntList(parsedItem[1]);
                        break;
                    case "BYYEARDAY":
                        _byYearDay = GetIntList(parsedItem[1]);
                        break;
                    case "BYWEEKNO":
                        _byWeekNo = GetIntList(parsedItem[1]);
                        break;
                    case "BYMONTH":
                        _byMonth = GetIntList(parsedItem[1]);
                        break;
                    case "BYSETPOS":
                        _bySetPos = GetIntList(parsedItem[1]);
                        break;
                    case "WKST":
                        _wkSt = ParseDayOfWeek(parsedItem[1]);
                        break;

                }
            }
        }

        /// <summary>
        /// One BYDAY entry: a weekday plus an optional signed ordinal, where zero means every such
        /// weekday in the month.
        /// </summary>
        private struct Day
        {
            public Day(string day)
            {
                // The last two characters give the weekday and any prefix is the ordinal, e.g.
                // "-1SU" gives Sunday with ordinal -1, "2MO" gives Monday with 2, and "MO" gives
                // ordinal 0. An entry shorter than two characters makes Substring throw.
                _weekDay = ParseDayOfWeek(day.Substring(day.Length - 2));
                if (day.Length > 2)
                    _ordinal = int.Parse(day.Substring(0, day.Length - 2));
                else
                    _ordinal = 0;
            }

            private DayOfWeek _weekDay;
            public DayOfWeek WeekDay
            {
                get { return _weekDay; }
                set { _weekDay = value; }
            }

            private int _ordinal;
            public int Ordinal
            {
                get { return _ordinal; }
                set { _ordinal = value; }
            }
        }

        /// <summary>
        /// Parses a string to a Frequency enumerated value, case-insensitive
        /// </summary>
        public static Frequency ParseFrequency(string frequency)
        {
            // Any unrecognised text, not just "YEARLY", falls through to Yearly instead of raising
            // an error.
            switch (frequency.ToUpper())
            {
                case "SECONDLY":
                    return Frequency.Secondly;
                case "MINUTELY":
                    return Frequency.Minutely;
                case "HOURLY":
                    return Frequency.Hourly;
                case "DAILY":
                    return Frequency.Daily;
                case "WEEKLY":
                    return Frequency.Weekly;
                case "MONTHLY":
                    return Frequency.Monthly;
                default:
                    return Frequency.Yearly;
            }
        }

        /// <summary>
        /// Parses a two-character day-of-the-week to an instance of the System.DayOfWeek enumeration.
        /// </summary>
        public static DayOfWeek ParseDayOfWeek(string weekDay)
        {
            // An unrecognised code falls back to Monday rather than throwing.
            switch (weekDay.ToUpper())
            {
                case "SU":
                    return DayOfWeek.Sunday;
                case "MO":
                    return DayOfWeek.Monday;
                case "TU":
                    return DayOfWeek.Tuesday;
                case "WE":
                    return DayOfWeek.Wednesday;
                case "TH":
                    return DayOfWeek.Thursday;
                case "FR":
                    return DayOfWeek.Friday;
                case "SA":
                    return DayOfWeek.Saturday;
                default:
                    return DayOfWeek.Monday;
            }
        }

        private List<Day> GetDayList(string values)
        {
            List<Day> l = new List<Day>();
            // Items are split on commas with no trimming, so each must be exactly an optional
            // ordinal followed by a two-letter day.
            foreach (string s in values.Split(','))
                l.Add(new Day(s));
            return l;
        }

        private List<int> GetIntList(string values)
        {
            List<int> l = new List<int>();
            // An empty value such as "BYHOUR=" splits into one empty string, and int.Parse throws
            // on it.
            foreach (string s in values.Split(','))
                l.Add(int.Parse(s));
            return l;
        }


        /// <summary>
        /// Returns a List containing the dates in the recurrence pattern falling between the start and end dates.
        /// </summary>
        public List<DateTime> GetOccurrences(DateTime start, DateTime end, int maxCount)
        {
            List<DateTime> retVal = new List<DateTime>();
            // A positive COUNT acts as a tighter cap, e.g. COUNT=5 with maxCount 100 gives 5.
            maxCount = _count > 0 ? Math.Min(_count, maxCount) : maxCount;

            // The splits are tried in a fixed order, and only the first list with several values
            // is split at each level. A clone still holding another multi-valued list splits it in
            // its own call. For example, BYMONTH=1,2;BYDAY=MO,TU becomes two clones, each of which
            // splits into two single-rule leaves. Every leaf gets the same maxCount, so LimitRange
            // trims the merged list afterwards.
            if (_byMonth.Count > 1)
            {
                foreach (int i in _byMonth)
                {
                    // Clone gives fresh lists, so clearing and refilling the clone's list leaves
                    // this instance unchanged.
                    Recur r = Clone();
                    r._byMonth.Clear();
                    r._byMonth.Add(i);
                    retVal.AddRange(r.GetOccurrences(start, end, maxCount));
                }
                return LimitRange(retVal, start, end, maxCount);
            }

            if (_byWeekNo.Count > 1)
            {
                foreach (int i in _byWeekNo)
                {
                    Recur r = Clone();
                    r._byWeekNo.Clear();
                    r._byWeekNo.Add(i);
                    retVal.AddRange(r.GetOccurrences(start, end, maxCount));
                }
                return LimitRange(retVal, start, end, maxCount);
            }

            if (_byYearDay.Count > 1)
            {
                foreach (int i in _byYearDay)
                {
                    Recur r = Clone();
                    r._byYearDay.Clear();
                    r._byYearDay.Add(i);
                    retVal.AddRange(r.GetOccurrences(start, end, maxCount));
                }
                return LimitRange(retVal, start, end, maxCount);
            }

            if (_byMonthDay.Count > 1)
            {
                foreach (int i in _byMonthDay)
                {
                    Recur r = Clone();
                    r._byMonthDay.Clear();
                    r._byMonthDay.Add(i);
                    retVal.AddRange(r.GetOccurrences(start, end, maxCount));
                }
                return LimitRange(retVal, start, end, maxCount);
            }

            if (_byDay.Count > 1)
            {
                foreach (Day i in _byDay)
                {
                    Recur r = Clone();
                    r._byDay.Clear();
                    r._byDay.Add(i);
                    retVal.AddRange(r.GetOccurrences(start, end, maxCount));
                }
                return LimitRange(retVal, start, end, maxCount);
            }

            if (_byHour.Count > 1)
            {
                foreach (int i in _byHour)
                {
                    Recur r = Clone();
                    r._byHour.Clear();
                    r._byHour.Add(i);
                    retVal.AddRange(r.GetOccurrences(start, end, maxCount));
                }
                return LimitRange(retVal, start, end, maxCount);
            }

            if (_byMinute.Count > 1)
            {
                foreach (int i in _byMinute)
                {
                    Recur r = Clone();
                    r._byMinute.Clear();
                    r._byMinute.Add(i);
                    retVal.AddRange(r.GetOccurrences(start, end, maxCount));
                }
                return LimitRange(retVal, start, end, maxCount);
            }

            if (_bySecond.Count > 1)
            {
                foreach (int i in _bySecond)
                {
                    Recur r = Clone();
                    r._bySecond.Clear();
                    r._bySecond.Add(i);
                    retVal.AddRange(r.GetOccurrences(start, end, maxCount));
                }
                return LimitRange(retVal, start, end, maxCount);
            }

            if (_bySetPos.Count > 1)
            {
                foreach (int i in _bySetPos)
                {
                    Recur r = Clone();
                    r._bySetPos.Clear();
                    r._bySetPos.Add(i);
                    retVal.AddRange(r.GetOccurrences(start, end, maxCount));
                }
                return LimitRange(retVal, start, end, maxCount);
            }

            // From here every list has zero or one value, and null stands for "not constrained".
            int? month = _byMonth.Count == 1 ? _byMonth[0] : (int?)null;
            int? week = _byWeekNo.Count == 1 ? _byWeekNo[0] : (int?)null;
            int? monthDay = _byMonthDay.Count == 1 ? _byMonthDay[0] : (int?)null;
            Day? day = _byDay.Count == 1 ? _byDay[0] : (Day?)null;
            int? hour = _byHour.Count == 1 ? _byHour[0] : (int?)null;
            int? minute = _byMinute.Count == 1 ? _byMinute[0] : (int?)null;
            int? second = _bySecond.Count == 1 ? _bySecond[0] : (int?)null;

            //we must get dates based on the BY-fields specified

            DateTime current = start;

            // When UNTIL is stored as UTC but start is not UTC, it is converted to local time so
            // both bounds compare in the same kind.
            DateTime? until = _until != null && _until.Value.Kind == DateTimeKind.Utc && start.Kind != DateTimeKind.Utc ? _until.Value.ToLocalTime() : _until;
            if (until != null && until < end)
                end = (DateTime)until;

            // Weekday rules inside a fixed month, or a monthly frequency, are expanded month by
            // month through GetMatchingDates. Everything else goes through the cursor loop below.
            if (day != null && (month != null || _frequency == Frequency.Monthly))
            {
                while (current <= end && retVal.Count < maxCount)
                {
                    // Any hour, minute or second not fixed by a BY value is taken from the cursor,
                    // so those fields follow start.
                    foreach (DateTime date in GetMatchingDates(current.Year, month == null ? current.Month : (int)month, (Day)day, hour == null ? current.Hour : (int)hour, minute == null ? current.Minute : (int)minute, second == null ? current.Second : (int)second))
                    {
                        // Several cursor steps can fall in the same month, such as weekly steps
                        // with a fixed BYMONTH, so Contains keeps each date once.
                        if (date >= start && date <= end && !retVal.Contains(date))
                            retVal.Add(date);
                    }

                    //advance to the start of the next period
                    switch (_frequency)
                    {
                        case Frequency.Yearly:
                            current = current.AddYears(_interval);
                            break;
                        case Frequency.Monthly:
                            if (month == null)
                                current = current.AddMonths(_interval);
                            else
                                current = current.AddYears((_interval / 12) + 1);
                            break;
                        case Frequency.Weekly:
                            if (week == null)
                                current = current.AddDays(_interval * 7);
                            else
                                current = current.AddYears((_interval / 52) + 1);
                            break;
                        case Frequency.Daily:
                            current = current.AddDays(_interval);
                            break;
                        case Frequency.Hourly:
                            if (hour == null)
                                current = current.AddHours(_interval);
                            else
                                current = current.AddDays((_interval / 24) + 1);
                            break;
                        case Frequency.Minutely:
                            if (minute == null)
                                current = current.AddMinutes(_interval);
                            else
                                current = current.AddHours((_interval / 60) + 1);
                            break;
                        case Frequency.Secondly:
                            if (second == null)
                                current = current.AddSeconds(_interval);
                            else
                                current = current.AddMinutes((_interval / 60) + 1);
                            break;
                    }
                }
                return LimitRange(retVal, start, end, maxCount);
            }

            while (current <= end && retVal.Count < maxCount)
            {
                // Frequency values are ordered Secondly through Yearly, so "< Monthly" means
                // Secondly, Minutely, Hourly or Weekly. BYMONTH only replaces the cursor's month
                // for Monthly and Yearly; for the finer frequencies the match check below filters
                // by month instead.
                int m = month == null || _frequency < Frequency.Monthly ? current.Month : (int)month;
                // For Monthly and Yearly without BYMONTHDAY, the day comes from start.Day rather
                // than the cursor. That keeps a start on the 31st aiming at the 31st each month,
                // even after AddMonths has clamped the cursor to a shorter month.
                int d = monthDay == null ? (_frequency < Frequency.Monthly ? current.Day : start.Day) : (int)monthDay;

                if (d > 0)
                {
                    // Positive days past the month's end are clamped, e.g. 31 in a 30-day month
                    // gives 30.
                    if (d > DateTime.DaysInMonth(current.Year, m))
                        d = DateTime.DaysInMonth(current.Year, m);
                }
                else
                {
                    // Negative days count back from the month end, e.g. -1 in a 30-day month gives
                    // 30+1-1 = 30. Values past the start, such as -31 in a 28-day month, clamp to
                    // 1.
                    d = DateTime.DaysInMonth(current.Year, m) + 1 + d;
                    if (d < 1)
                        d = 1;
                }

                // Finer frequencies keep the cursor's own day, and d is only used by the match
                // check. Monthly and Yearly move to the computed day d.
                current = new DateTime(current.Year, m, _frequency < Frequency.Monthly ? current.Day : d, hour == null ? current.Hour : (int)hour, minute == null ? current.Minute : (int)minute, second == null ? current.Second : (int)second);


                if (day != null)
                {
                    if (current.DayOfWeek != ((Day)day).WeekDay)
                    {
                        int dist = ((int)((Day)day).WeekDay) - (int)current.DayOfWeek;
                        // Weekly moves within the week that begins on WKST, which can mean going
                        // backwards. With WKST Monday, a Wednesday cursor and a Monday target give
                        // 0 - 2 = -2. Other frequencies always move forward 1 to 6 days, e.g.
                        // Saturday to Monday gives -5 + 7 = 2.
                        dist = _frequency == Frequency.Weekly ? ((int)((Day)day).WeekDay - (int)_wkSt + 7) % 7 - ((int)current.DayOfWeek - (int)_wkSt + 7) % 7 : (dist > 0 ? dist : dist + 7);
                        current = current.AddDays(dist);
                    }
                }

                // The weekday move can push the cursor before start or into another month, so both
                // are rechecked. The day-of-month test applies only to the finer frequencies,
                // where the cursor's day was not forced to d. The upper bound is left to the loop
                // condition and LimitRange.
                if (current >= start && (month == null || current.Month == month) && (monthDay == null || _frequency >= Frequency.Monthly || current.Day == d) && !retVal.Contains(current))
                    retVal.Add(current);

                //advance to the start of the next period
                switch (_frequency)
                {
                    case Frequency.Yearly:
                        current = current.AddYears(_interval);
                        break;
                    case Frequency.Monthly:
                        if (month == null)
                            current = current.AddMonths(_interval);
                        else
                            current = current.AddYears((_interval / 12) + 1);
                        break;
                    case Frequency.Weekly:
                        if (week == null)
                            current = current.AddDays(_interval * 7);
                        else
                            current = current.AddYears((_interval / 52) + 1);
                        break;
                    case Frequency.Daily:
                        current = current.AddDays(_interval);
                        break;
                    case Frequency.Hourly:
                        if (hour == null)
                            current = current.AddHours(_interval);
                        else
                            current = current.AddDays((_interval / 24) + 1);
                        break;
                    case Frequency.Minutely:
                        if (minute == null)
                            current = current.AddMinutes(_interval);
                        else
                            current = current.AddHours((_interval / 60) + 1);
                        break;
                    case Frequency.Secondly:
                        if (second == null)
                            current = current.AddSeconds(_interval);
                        else
                            current = current.AddMinutes((_interval / 60) + 1);
                        break;
                }

            }

            // LimitRange applies the end, which UNTIL may have pulled earlier, together with
            // de-duplication and the maxCount cap. A maxCount of zero or less yields an empty
            // list.
            return LimitRange(retVal, start, end, maxCount);
        }

        /// <summary>
        /// Builds the dates in one month that match a BYDAY entry at the given time of day. A
        /// positive ordinal counts that weekday from the first of the month and a negative one from
        /// the last day. Zero returns every such weekday. An ordinal beyond the number of such
        /// weekdays in the month, e.g. 5MO in a month with four Mondays, yields an empty list.
        /// </summary>
        private List<DateTime> GetMatchingDates(int year, int month, Day day, int hour, int minute, int second)
        {
            List<DateTime> retVal = new List<DateTime>();
            if (day.Ordinal > 0)
            {
                //day in in the beginning of the month.
                int count = 0;
                for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
                {
                    DateTime d = new DateTime(year, month, i, hour, minute, second);
                    if (d.DayOfWeek == day.WeekDay)
                    {
                        count += 1;
                        // The n-th match is kept, e.g. 2MO in a month whose first day is a Monday
                        // gives the 8th.
                        if (count == day.Ordinal)
                            retVal.Add(d);
                    }
                }
                return retVal;
            }

            if (day.Ordinal < 0)
            {
                //day is at the end of the month.
                int count = 0;
                for (int i = DateTime.DaysInMonth(year, month); i >= 1; i--)
                {
                    DateTime d = new DateTime(year, month, i, hour, minute, second);
                    if (d.DayOfWeek == day.WeekDay)
                    {
                        count -= 1;
                        // Counting down from the last day, -1FR gives the month's last Friday.
                        if (count == day.Ordinal)
                            retVal.Add(d);
                    }
                }
                return retVal;
            }

            //day ordinal is zero - Add the day for every instance of the day in the month.
            for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
            {
                DateTime d = new DateTime(year, month, i, hour, minute, second);
                if (d.DayOfWeek == day.WeekDay)
                    retVal.Add(d);
            }

            return retVal;
        }

        /// <summary>
        /// Creates a copy of this recurrence.
        /// </summary>
        public Recur Clone()
        {
            // Scalars are copied, and each list's items are added to the fresh lists made by the
            // constructor. Day is a struct, so its entries are copied by value and the clone
            // shares no mutable state with this instance.
            Recur r = new Recur();
            r._count = _count;
            r._frequency = _frequency;
            r._interval = _interval;
            r._until = _until;
            r._wkSt = _wkSt;
            foreach (Day d in _byDay)
                r._byDay.Add(d);
            foreach (int i in _byHour)
                r._byHour.Add(i);
            foreach (int i in _byMinute)
                r._byMinute.Add(i);
            foreach (int i in _byMonth)
                r._byMonth.Add(i);
            foreach (int i in _byMonthDay)
                r._byMonthDay.Add(i);
            foreach (int i in _bySecond)
                r._bySecond.Add(i);
            foreach (int i in _bySetPos)
                r._bySetPos.Add(i);
            foreach (int i in _byWeekNo)
                r._byWeekNo.Add(i);
            foreach (int i in _byYearDay)
                r._byYearDay.Add(i);
            return r;
        }

        private List<DateTime> LimitRange(List<DateTime> list, DateTime start, DateTime end, int maxCount)
        {
            // Sorting happens in place on the list passed in, which merges results from the split
            // clones into date order before the cap is applied. Keeping dates in order means the
            // first maxCount dates are the earliest. The Contains check drops dates produced by
            // more than one clone.
            list.Sort();
            List<DateTime> retVal = new List<DateTime>();
            foreach (DateTime t in list)
            {
                if (retVal.Count >= maxCount)
                    break;
                if (t >= start && t <= end && !retVal.Contains(t))
                    retVal.Add(t);
            }
            return retVal;
        }
    }
}

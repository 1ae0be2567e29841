/*
 * Stand-in for the Infragistics appointment recurrence (namespace Infragistics.Win.UltraWinSchedule),
 * written from its callers in FreeBusyLib (Data/ProfileRecurrenceCollection.cs, UI/Forms/Utilities.cs).
 * A recurrence is turned into an RRULE and its occurrences come from IcalendarSharp.Recur.
 *
 * The numbers of the recurrence enums, in one place. ProfileRecurrence stores them as ints
 * (DayOfWeekMask, Instance, Frequency, RecurrenceType), so they must not change:
 *   RecurrencePatternFrequency               Daily = 0, Weekly = 1, Monthly = 2, Yearly = 3
 *   RecurrencePatternType                    Explicit = 0, Calculated = 1
 *   RecurrencePatternOccurrenceOfDayInMonth  First = 1, Second = 2, Third = 3, Fourth = 4, Last = 5
 *   RecurrencePatternDaysOfWeek (flags)      Sunday = 1, Monday = 2, Tuesday = 4, Wednesday = 8,
 *                                            Thursday = 16, Friday = 32, Saturday = 64
 *   RecurrenceRangeLimit                     NoLimit = 0, LimitByNumberOfOccurrences = 1, LimitByDate = 2
 *
 * What the pattern means (every occurrence starts at OccurrenceStartTime and lasts
 * OccurrenceDuration; the first one is on or after RangeStartDate):
 *   Daily    Explicit:   every PatternInterval days.
 *            Calculated: every day in PatternDaysOfWeek (e.g. every weekday).
 *   Weekly:             on the days in PatternDaysOfWeek (RangeStartDate's day if none) of every
 *                       PatternInterval-th week, weeks starting on Sunday.
 *   Monthly  Explicit:   day PatternDayOfMonth (the last day in shorter months) of every
 *                       PatternInterval-th month.
 *            Calculated: the PatternOccurrenceOfDayInMonth-th PatternDaysOfWeek day of every
 *                       PatternInterval-th month.
 *   Yearly   Explicit:   day PatternDayOfMonth of month PatternMonthOfYear, every PatternInterval years.
 *            Calculated: the PatternOccurrenceOfDayInMonth-th PatternDaysOfWeek day of month
 *                       PatternMonthOfYear, every PatternInterval years.
 *   Range:   NoLimit, RangeMaxOccurrences occurrences, or up to and including RangeEndDate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IcalendarSharp;

namespace Infragistics.Win.UltraWinSchedule
{
    #region Enums

    [Flags]
    public enum RecurrencePatternDaysOfWeek
    {
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64
    }

    public enum RecurrencePatternOccurrenceOfDayInMonth
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Last = 5
    }

    public enum RecurrencePatternFrequency
    {
        Daily = 0,
        Weekly = 1,
        Monthly = 2,
        Yearly = 3
    }

    public enum RecurrencePatternType
    {
        Explicit = 0,
        Calculated = 1
    }

    public enum RecurrenceRangeLimit
    {
        NoLimit = 0,
        LimitByNumberOfOccurrences = 1,
        LimitByDate = 2
    }

    #endregion

    /// <summary>
    /// The repeat pattern of an appointment (see the file header for what each setting means).
    /// </summary>
    public class AppointmentRecurrence
    {
        private static readonly string[] DayCodes = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };

        private TimeSpan _occurrenceStartTime;
        private TimeSpan _occurrenceDuration;
        private int _patternDayOfMonth = 1;
        private RecurrencePatternDaysOfWeek _patternDaysOfWeek;
        private RecurrencePatternOccurrenceOfDayInMonth _patternOccurrenceOfDayInMonth = RecurrencePatternOccurrenceOfDayInMonth.First;
        private int _patternInterval = 1;
        private int _patternMonthOfYear = 1;
        private RecurrencePatternFrequency _patternFrequency = RecurrencePatternFrequency.Daily;
        private RecurrencePatternType _patternType = RecurrencePatternType.Explicit;
        private DateTime _rangeStartDate = DateTime.Today;
        private DateTime _rangeEndDate = DateTime.Today;
        private RecurrenceRangeLimit _rangeLimit = RecurrenceRangeLimit.NoLimit;
        private int _rangeMaxOccurrences = 1;

        #region Properties

        /// <summary>
        /// Time of day at which each occurrence starts.
        /// </summary>
        public TimeSpan OccurrenceStartTime {
            get { return _occurrenceStartTime; }
        }

        public TimeSpan OccurrenceDuration {
            get { return _occurrenceDuration; }
            set { _occurrenceDuration = value; }
        }

        public int PatternDayOfMonth {
            get { return _patternDayOfMonth; }
            set { _patternDayOfMonth = value; }
        }

        public RecurrencePatternDaysOfWeek PatternDaysOfWeek {
            get { return _patternDaysOfWeek; }
            set { _patternDaysOfWeek = value; }
        }

        public RecurrencePatternOccurrenceOfDayInMonth PatternOccurrenceOfDayInMonth {
            get { return _patternOccurrenceOfDayInMonth; }
            set { _patternOccurrenceOfDayInMonth = value; }
        }

        public int PatternInterval {
            get { return _patternInterval; }
            set { _patternInterval = value; }
        }

        public int PatternMonthOfYear {
            get { return _patternMonthOfYear; }
            set { _patternMonthOfYear = value; }
        }

        public RecurrencePatternFrequency PatternFrequency {
            get { return _patternFrequency; }
            set { _patternFrequency = value; }
        }

        public RecurrencePatternType PatternType {
            get { return _patternType; }
            set { _patternType = value; }
        }

        /// <summary>
        /// Only the date counts; occurrences start on or after it.
        /// </summary>
        public DateTime RangeStartDate {
            get { return _rangeStartDate; }
            set { _rangeStartDate = value; }
        }

        /// <summary>
        /// With LimitByDate, the last day an occurrence may start on (the time is ignored).
        /// </summary>
        public DateTime RangeEndDate {
            get { return _rangeEndDate; }
            set { _rangeEndDate = value; }
        }

        public RecurrenceRangeLimit RangeLimit {
            get { return _rangeLimit; }
            set { _rangeLimit = value; }
        }

        public int RangeMaxOccurrences {
            get { return _rangeMaxOccurrences; }
            set { _rangeMaxOccurrences = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the start time, duration, start date, weekday, day, month and week of month from the
        /// appointment, so that by default it repeats on its own day.
        /// </summary>
        public void InitializeFromAppointment(Appointment appointment) {
            DateTime start = appointment.StartDateTime;
            _occurrenceStartTime = start.TimeOfDay;
            _occurrenceDuration = appointment.EndDateTime - start;
            _rangeStartDate = start.Date;
            _patternDayOfMonth = start.Day;
            _patternMonthOfYear = start.Month;
            _patternDaysOfWeek = (RecurrencePatternDaysOfWeek)(1 << (int)start.DayOfWeek);
            _patternOccurrenceOfDayInMonth = start.Day + 7 > DateTime.DaysInMonth(start.Year, start.Month)
                ? RecurrencePatternOccurrenceOfDayInMonth.Last
                : (RecurrencePatternOccurrenceOfDayInMonth)((start.Day - 1) / 7 + 1);
        }

        /// <summary>
        /// The RRULE for this pattern (without COUNT: the occurrence limit is passed as maxCount).
        /// </summary>
        internal string GetRule() {
            StringBuilder rule = new StringBuilder();
            bool calculated = _patternType == RecurrencePatternType.Calculated;

            switch (_patternFrequency) {
                case RecurrencePatternFrequency.Daily:
                    rule.Append("FREQ=DAILY");
                    if (calculated) {
                        rule.Append(";BYDAY=").Append(GetDays(null));
                    }
                    break;
                case RecurrencePatternFrequency.Weekly:
                    rule.Append("FREQ=WEEKLY;WKST=SU;BYDAY=").Append(GetDays(null));
                    break;
                case RecurrencePatternFrequency.Monthly:
                    rule.Append("FREQ=MONTHLY");
                    rule.Append(calculated ? ";BYDAY=" + GetDays(GetOrdinal()) : ";BYMONTHDAY=" + _patternDayOfMonth);
                    break;
                default:
                    rule.Append("FREQ=YEARLY;BYMONTH=").Append(_patternMonthOfYear);
                    rule.Append(calculated ? ";BYDAY=" + GetDays(GetOrdinal()) : ";BYMONTHDAY=" + _patternDayOfMonth);
                    break;
            }

            if (_patternInterval > 1) {
                rule.Append(";INTERVAL=").Append(_patternInterval);
            }
            if (_rangeLimit == RecurrenceRangeLimit.LimitByDate) {
                rule.Append(";UNTIL=").Append(_rangeEndDate.Date.ToString("yyyyMMdd")).Append("T235959");
            }
            return rule.ToString();
        }

        /// <summary>
        /// Start times of the occurrences from RangeStartDate that start before stop, within the
        /// range limit; the caller keeps those that overlap its range.
        /// </summary>
        internal List<DateTime> GetOccurrenceStarts(DateTime start, DateTime stop) {
            DateTime first = _rangeStartDate.Date + _occurrenceStartTime;
            if (stop <= first) {
                return new List<DateTime>();
            }

            int maxCount = _rangeLimit == RecurrenceRangeLimit.LimitByNumberOfOccurrences ? _rangeMaxOccurrences : int.MaxValue;
            List<DateTime> starts = new Recur(GetRule()).GetOccurrences(first, stop, maxCount);
            starts.RemoveAll(delegate(DateTime t) { return t >= stop; });
            return starts;
        }

        /// <summary>
        /// BYDAY list of the days in PatternDaysOfWeek (RangeStartDate's day if none), each with the
        /// ordinal in front when given.
        /// </summary>
        private string GetDays(string ordinal) {
            List<string> days = new List<string>();
            for (int i = 0; i < 7; i++) {
                if (((int)_patternDaysOfWeek & (1 << i)) != 0) {
                    days.Add(ordinal + DayCodes[i]);
                }
            }
            if (days.Count == 0) {
                days.Add(ordinal + DayCodes[(int)_rangeStartDate.DayOfWeek]);
            }
            return string.Join(",", days.ToArray());
        }

        private string GetOrdinal() {
            return _patternOccurrenceOfDayInMonth == RecurrencePatternOccurrenceOfDayInMonth.Last
                ? "-1"
                : ((int)_patternOccurrenceOfDayInMonth).ToString();
        }

        #endregion
    }
}

/*
 * One recurring busy rule of a group, in the shape of an Outlook-style recurrence pattern: the
 * first occurrence's Start and its Duration in minutes, the pattern fields (type, frequency,
 * interval, day of month, weekday mask, instance, month), the range limit (no end, a count of
 * occurrences or an end date) and the occurrence starts that are left out. The pattern ints are
 * passed straight to the recurrence engine as its enum values. XmlSerializer writes the public
 * __x fields; the setters raise the Specified flags and mark Dirty on a real change. The time
 * zone calls shift Start, EndDate and the exclusions together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace FreeBusyLib.Data
{
    /// <summary>
    /// Dirty and NeedsServerUpdate, used by the setters and by Clone, are inherited from
    /// BaseContainer; marking the class Serializable also allows binary serialization of every
    /// field, including the Specified flags.
    /// </summary>
    [Serializable()]
    public class ProfileRecurrence : BaseContainer
    {
        #region Fields

        /// <summary>
        /// The field is public because XmlSerializer writes only public members; EditorBrowsable
        /// Never hides it from code completion so callers go through the Start property.
        /// </summary>
        [XmlElement(ElementName = "Start", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "dateTime")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DateTime __start;
        /// <summary>
        /// XmlSerializer pairs this with __start by the Specified naming rule: Start is written
        /// only while this is true, and reading a document that has a Start element sets it true.
        /// </summary>
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __startSpecified;

        /// <summary>
        /// Until the Duration setter runs, this stays 0 and __durationSpecified stays false, so no
        /// Duration element is written.
        /// </summary>
        [XmlElement(ElementName = "Duration", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __duration;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __durationSpecified;

        /// <summary>
        /// This is one of the pattern ints passed to the recurrence engine unchanged; no range
        /// check is made here, so an out-of-range number is stored as given.
        /// </summary>
        [XmlElement(ElementName = "RecurrenceType", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __recurrenceType;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __recurrenceTypeSpecified;

        [XmlElement(ElementName = "Frequency", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __frequency;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __frequencySpecified;

        [XmlElement(ElementName = "Interval", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __interval;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __intervalSpecified;

        [XmlElement(ElementName = "DayOfMonth", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __dayOfMonth;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __dayOfMonthSpecified;

        [XmlElement(ElementName = "DayOfWeekMask", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __dayOfWeekMask;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __dayOfWeekMaskSpecified;

        [XmlElement(ElementName = "Instance", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __instance;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __instanceSpecified;

        [XmlElement(ElementName = "MonthOfYear", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __monthOfYear;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __monthOfYearSpecified;

        /// <summary>
        /// NoEndDate, Occurrences and EndDate are separate elements with their own flags, so a
        /// document may carry more than one range limit and nothing here chooses between them.
        /// </summary>
        [XmlElement(ElementName = "NoEndDate", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __noEndDate;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __noEndDateSpecified;

        [XmlElement(ElementName = "Occurrences", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __occurrences;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __occurrencesSpecified;

        /// <summary>
        /// DateTime.MinValue here stands for no end date; Shift leaves that value alone.
        /// </summary>
        [XmlElement(ElementName = "EndDate", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "dateTime")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DateTime __endDate;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __endDateSpecified;

        /// <summary>
        /// Serialized through the public Exclusions property.
        /// </summary>
        private List<DateTime> _exclusions = new List<DateTime>();

        #endregion

        #region Properties

        /// <summary>
        /// XmlIgnore keeps the properties out of the XML; otherwise each value would be written
        /// twice, once from the field and once from the property.
        /// </summary>
        [XmlIgnore]
        public DateTime Start
        {
            get { return __start; }
            // The Specified flag is raised on every assignment, even one that leaves the value
            // unchanged. For example, Start = DateTime.MinValue on a new object makes Start
            // serialize, while Dirty stays untouched because the value did not change.
            set { __startSpecified = true; if (__start != value) { __start = value; Dirty = true; } }
        }

        /// <summary>
        /// Length of each occurrence in minutes.
        /// </summary>
        [XmlIgnore]
        public int Duration
        {
            get { return __duration; }
            // The same setter pattern repeats for every scalar property below.
            set { __durationSpecified = true; if (__duration != value) { __duration = value; Dirty = true; } }
        }

        [XmlIgnore]
        public int RecurrenceType
        {
            get { return __recurrenceType; }
            set { __recurrenceTypeSpecified = true; if (__recurrenceType != value) { __recurrenceType = value; Dirty = true; } }
        }

        [XmlIgnore]
        public int Frequency
        {
            get { return __frequency; }
            set { __frequencySpecified = true; if (__frequency != value) { __frequency = value; Dirty = true; } }
        }

        [XmlIgnore]
        public int Interval
        {
            get { return __interval; }
            set { __intervalSpecified = true; if (__interval != value) { __interval = value; Dirty = true; } }
        }

        [XmlIgnore]
        public int DayOfMonth
        {
            get { return __dayOfMonth; }
            set { __dayOfMonthSpecified = true; if (__dayOfMonth != value) { __dayOfMonth = value; Dirty = true; } }
        }

        [XmlIgnore]
        public int DayOfWeekMask
        {
            get { return __dayOfWeekMask; }
            set { __dayOfWeekMaskSpecified = true; if (__dayOfWeekMask != value) { __dayOfWeekMask = value; Dirty = true; } }
        }

        [XmlIgnore]
        public int Instance
        {
            get { return __instance; }
            set { __instanceSpecified = true; if (__instance != value) { __instance = value; Dirty = true; } }
        }

        [XmlIgnore]
        public int MonthOfYear
        {
            get { return __monthOfYear; }
            set { __monthOfYearSpecified = true; if (__monthOfYear != value) { __monthOfYear = value; Dirty = true; } }
        }

        [XmlIgnore]
        public bool NoEndDate
        {
            get { return __noEndDate; }
            set { __noEndDateSpecified = true; if (__noEndDate != value) { __noEndDate = value; Dirty = true; } }
        }

        [XmlIgnore]
        public int Occurrences
        {
            get { return __occurrences; }
            set { __occurrencesSpecified = true; if (__occurrences != value) { __occurrences = value; Dirty = true; } }
        }

        [XmlIgnore]
        public DateTime EndDate
        {
            get { return __endDate; }
            set { __endDateSpecified = true; if (__endDate != value) { __endDate = value; Dirty = true; } }
        }

        /// <summary>
        /// Occurrence starts that are left out; each must equal an occurrence's start exactly.
        /// </summary>
        public List<DateTime> Exclusions
        {
            // Exclusions has no XmlIgnore, so XmlSerializer reads and writes the list through this
            // property.
            get { return _exclusions; }
            // Unlike the other setters, this one neither marks Dirty nor raises a flag, and it
            // accepts null. A null list makes Shift and Clone throw when they read Exclusions.
            set { _exclusions = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A separate copy; the flags are copied last so the clone ends with this rule's.
        /// </summary>
        public ProfileRecurrence Clone()
        {
            // A new object starts with every Specified flag false; the assignments below raise all
            // of them on the copy.
            ProfileRecurrence r = new ProfileRecurrence();
            // Because each setter raises its flag, every element of the clone is serialized, even
            // one whose flag was false on this rule.
            r.Start = Start;
            r.Duration = Duration;
            r.RecurrenceType = RecurrenceType;
            r.Frequency = Frequency;
            r.Interval = Interval;
            r.DayOfMonth = DayOfMonth;
            r.DayOfWeekMask = DayOfWeekMask;
            r.Instance = Instance;
            r.MonthOfYear = MonthOfYear;
            r.NoEndDate = NoEndDate;
            r.Occurrences = Occurrences;
            r.EndDate = EndDate;
            // A new list, so adding or removing exclusions on the clone doesn't change this rule.
            // DateTime is a value type, so the entries themselves are copies.
            r.Exclusions = new List<DateTime>(Exclusions);
            // The setters above may have marked the clone Dirty. This line overwrites that with
            // this rule's state.
            r.Dirty = Dirty;
            r.NeedsServerUpdate = NeedsServerUpdate;
            return r;
        }

        public void SetToLocalTime()
        {
            // DateTime.ToLocalTime converts Utc and Unspecified values and returns Local ones
            // unchanged, so the outcome depends on each value's Kind.
            Shift(delegate(DateTime d) { return d.ToLocalTime(); });
        }

        public void SetToUniversalTime()
        {
            // DateTime.ToUniversalTime converts Local and Unspecified values and returns Utc ones
            // unchanged.
            Shift(delegate(DateTime d) { return d.ToUniversalTime(); });
        }

        public void SetToTimeZone(FreeBusyLib.Util.Calendar.TimeZoneInfo zone)
        {
            // The anonymous method captures zone, and Shift applies the same conversion to every
            // stored date.
            Shift(delegate(DateTime d) { return FreeBusyLib.Util.Calendar.TimeZoneInfo.ConvertUtcToTimeZone(d, zone); });
        }

        public void SetToTimeZone(FreeBusyLib.Util.Calendar.TimeZoneInfo baseZone, FreeBusyLib.Util.Calendar.TimeZoneInfo targetZone)
        {
            // Both zones are captured, and each date is converted from baseZone to targetZone.
            Shift(delegate(DateTime d) { return FreeBusyLib.Util.Calendar.TimeZoneInfo.ConvertTimeZoneToTimeZone(d, baseZone, targetZone); });
        }

        /// <summary>
        /// Applies one conversion to Start, the exclusions and EndDate; an unset EndDate
        /// (MinValue) stays unset, as shifting it could leave the DateTime range.
        /// </summary>
        private void Shift(Converter<DateTime, DateTime> convert)
        {
            // Start goes through its setter, so a changed value marks the rule Dirty; EndDate is
            // handled the same way.
            Start = convert(Start);
            // For example, converting MinValue to a zone east of UTC would fall below the earliest
            // DateTime, so an unset end date is skipped.
            if (EndDate != DateTime.MinValue)
            {
                EndDate = convert(EndDate);
            }
            // The exclusions get the same conversion as Start, so they still match the shifted
            // occurrence starts exactly. ConvertAll builds a new list, and a list fetched from
            // Exclusions before the call keeps the old times.
            Exclusions = Exclusions.ConvertAll(convert);
        }

        #endregion
    }
}

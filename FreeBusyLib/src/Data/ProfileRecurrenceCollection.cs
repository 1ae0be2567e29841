/*
 * Stores a list of recurrence rules and applies bulk operations to them. Two separate dirty flags
 * are tracked: one for local saving and one for server sync. Time-zone conversion is delegated to
 * each rule. GetFreeBusyBlocksForRange expands every rule into concrete free/busy blocks for a
 * date range using the Infragistics UltraCalendarInfo recurrence engine.
 */
using System;
using System.Collections.Generic;
using FreeBusyLib.Util.Calendar;
using Infragistics.Win.UltraWinSchedule;

namespace FreeBusyLib.Data
{
    /// <summary>
    /// Because the list is marked Serializable, binary serialization also requires each
    /// ProfileRecurrence to be serializable.
    /// </summary>
    [Serializable]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ProfileRecurrenceCollection : List<ProfileRecurrence>
    {
        #region Methods

        // Public Methods (12)

        public ProfileRecurrence Add(ProfileRecurrence recurrence)
        {
            // Returns the same item it appended, so a caller can add and configure it in one
            // expression.
            base.Add(recurrence);
            return recurrence;
        }


        public ProfileRecurrence Add()
        {
            return this.Add(new ProfileRecurrence());
        }


        /// <summary>
        /// Builds a new list from each item's Clone, so adding or removing items on the result
        /// leaves this list unchanged.
        /// </summary>
        public ProfileRecurrenceCollection Clone()
        {
            ProfileRecurrenceCollection clone = new ProfileRecurrenceCollection();

            foreach (ProfileRecurrence r in this)
            {
                clone.Add(r.Clone());
            }

            return clone;
        }


        /// <summary>
        /// Returns true as soon as any item is Dirty and false for an empty list. This is
        /// independent of ServerNeedsUpdate.
        /// </summary>
        public bool IsDirty()
        {
            foreach (ProfileRecurrence r in this)
            {
                if (r.Dirty)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Clears only the local Dirty flags; NeedsServerUpdate is left untouched.
        /// </summary>
        public void Clean()
        {
            foreach (ProfileRecurrence r in this)
            {
                r.Dirty = false;
            }
        }


        /// <summary>
        /// Returns true if any item needs a server update and false for an empty list.
        /// </summary>
        public bool ServerNeedsUpdate()
        {
            foreach (ProfileRecurrence r in this)
            {
                if (r.NeedsServerUpdate)
                    return true;
            }

            return false;
        }


        public void CleanServerUpdate()
        {
            foreach (ProfileRecurrence r in this)
            {
                r.NeedsServerUpdate = false;
            }
        }


        public void SetToLocalTime()
        {
            foreach (ProfileRecurrence r in this)
                r.SetToLocalTime();
        }


        public void SetToUniversalTime()
        {
            foreach (ProfileRecurrence r in this)
                r.SetToUniversalTime();
        }


        public void SetToTimeZone(FreeBusyLib.Util.Calendar.TimeZoneInfo zone)
        {
            foreach (ProfileRecurrence r in this)
                r.SetToTimeZone(zone);
        }


        public void SetToTimeZone(FreeBusyLib.Util.Calendar.TimeZoneInfo baseZone, FreeBusyLib.Util.Calendar.TimeZoneInfo targetZone)
        {
            foreach (ProfileRecurrence r in this)
                r.SetToTimeZone(baseZone, targetZone);
        }

        /// <summary>
        /// Returns all FreeBusyBlocks (available or busy) for the give time range
        /// </summary>
        /// <param name="rangeStart"></param>
        /// <param name="rangeStop"></param>
        /// <returns></returns>
        public FreeBusyBlockCollection GetFreeBusyBlocksForRange(DateTime rangeStart, DateTime rangeStop)
        {
            FreeBusyBlockCollection col = new FreeBusyBlockCollection();
            // One calendar instance is reused for all rules. Resetting it before each rule makes
            // the range query return only that rule's occurrences.
            UltraCalendarInfo info = new UltraCalendarInfo();
            info.AllowRecurringAppointments = true;

            foreach (ProfileRecurrence r in this)
            {
                info.ResetAppointments();
                // The template appointment spans Start to Start plus Duration minutes. The
                // recurrence is initialized from it, and then its fields are overwritten from the
                // rule.
                Appointment a = new Appointment(r.Start, r.Start.AddMinutes(r.Duration));

                AppointmentRecurrence recurrence = new AppointmentRecurrence();
                recurrence.InitializeFromAppointment(a);

                recurrence.PatternDayOfMonth = r.DayOfMonth;
                // The casts pass the stored integers straight through as Infragistics enum values.
                recurrence.PatternDaysOfWeek = (RecurrencePatternDaysOfWeek)r.DayOfWeekMask;
                // With Duration 0, the occurrence duration keeps whatever was initialized from the
                // zero-length template.
                if (r.Duration != 0)
                    recurrence.OccurrenceDuration = TimeSpan.FromMinutes(r.Duration);
                recurrence.PatternOccurrenceOfDayInMonth = (RecurrencePatternOccurrenceOfDayInMonth)r.Instance;
                recurrence.PatternInterval = r.Interval;
                recurrence.PatternMonthOfYear = r.MonthOfYear;
                recurrence.RangeStartDate = r.Start;

                recurrence.PatternFrequency = (RecurrencePatternFrequency)r.Frequency;
                // NoEndDate wins over everything else. Otherwise a positive Occurrences count
                // limits the range, and EndDate is used only when Occurrences is 0 or less. For
                // example, Occurrences 5 gives at most five instances even if EndDate is set.
                if (r.NoEndDate)
                {
                    recurrence.RangeLimit = RecurrenceRangeLimit.NoLimit;
                }
                else
                {
                    if (r.Occurrences > 0)
                    {
                        recurrence.RangeLimit = RecurrenceRangeLimit.LimitByNumberOfOccurrences;
                        recurrence.RangeMaxOccurrences = r.Occurrences;
                    }
                    else
                    {
                        recurrence.RangeLimit = RecurrenceRangeLimit.LimitByDate;
                        recurrence.RangeEndDate = r.EndDate;
                    }
                }

                recurrence.PatternType = (RecurrencePatternType)r.RecurrenceType;

                a.Recurrence = recurrence;

                info.Appointments.Add(a);

                // Exclusions must equal an occurrence's StartDateTime exactly to suppress it.
                // Blocks are appended in rule order, not sorted, and overlapping blocks from
                // different rules are not merged.
                foreach (Appointment app in info.GetAppointmentsInRange(rangeStart, rangeStop))
                {
                    //add only if not excluded
                    if (!r.Exclusions.Contains(app.StartDateTime))
                        col.Add(new FreeBusyBlock(app.StartDateTime, app.EndDateTime));
                }
            }

            // An empty rule list yields an empty collection.
            return col;
        }

        #endregion Methods
    }
}

/*
 * Holds one appointment's start and stop and a list of start dates, filled while the calendar
 * documents are read. Start and Stop can be replaced, while StartDates is created once and can
 * only be cleared or added to.
 */
using System;
using System.Collections;

namespace FreeBusyLib.Service
{
    /// <summary>
    /// RangeDates class.
    /// </summary>
    class RangeDates
    {
        /// <summary>
        /// Gets DateTime interval start date.
        /// </summary>
        public DateTime Start
        {
            get
            {
                return start;
            }
            set
            {
                start = value;
            }
        }

        /// <summary>
        /// Gets DateTime interval stop date.
        /// </summary>
        public DateTime Stop
        {
            get
            {
                return stop;
            }
            set
            {
                stop = value;
            }
        }

        /// <summary>
        /// Gets list of start dates.
        /// </summary>
        public ArrayList StartDates
        {
            get
            {
                return startDates;
            }
        }

        /// <summary>
        /// Constructor class.
        /// </summary>
        public RangeDates()
        {
            // Both ends start at the same construction instant, so an instance that is never
            // filled describes a zero-length span.
            start = DateTime.Now;
            stop = DateTime.Now;
            startDates = new ArrayList();
            startDates.Clear();
        }

        DateTime start, stop;
        ArrayList startDates;
    }
}

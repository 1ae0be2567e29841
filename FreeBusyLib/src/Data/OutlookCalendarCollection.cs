/*
 * The list of Outlook calendars kept in the shared Outlook data file.
 */
using System;
using System.Collections;

namespace FreeBusyLib.Data
{
    [Serializable()]
    public class OutlookCalendarCollection : ArrayList
    {
        #region Public Methods
        public OutlookCalendar Add(OutlookCalendar e)
        {
            base.Add(e);
            return e;
        }

        public new OutlookCalendar this[int index]
        {
            get { return (OutlookCalendar)base[index]; }
            set { base[index] = value; }
        }
        #endregion
    }
}

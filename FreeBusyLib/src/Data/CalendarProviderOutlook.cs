/*
 * Reads free/busy data from Outlook calendars. Loaded Outlook data is held in one static field
 * shared by every instance and is reloaded when a provider's own cache age runs out. The
 * provider's chosen calendar is then picked out by entry id and store id. Errors are handed to
 * ExceptionLogger and turn into a null or false result.
 */
using System;
using System.Xml.Serialization;
using FreeBusyLib.Service;

namespace FreeBusyLib.Data
{
    [Serializable()]
    public class CalendarProviderOutlook : CalendarProvider
    {
        private OutlookCalendar _userCalendar;
        /// <summary>
        /// Static, so a reload by any instance or by Test replaces the data that every provider
        /// reads, while each instance keeps its own _lastUpdated.
        /// </summary>
        private static OutlookData _outlookData;
        private DateTime _lastUpdated;
        public override bool CanPublish()
        {
            return true;
        }

        public override CalendarProvider Clone()
        {
            CalendarProviderOutlook retVal = new CalendarProviderOutlook();

            retVal._userCalendar = this._userCalendar;
            retVal._lastUpdated = this._lastUpdated;
            return retVal;
        }

        public DateTime LastUpdate
        {
            get
            {
                // A timestamp in the future, such as after the clock is set back, reads as
                // MinValue, so the cache counts as expired.
                if (_lastUpdated > DateTime.Now)
                {
                    return DateTime.MinValue;
                }
                return _lastUpdated;
            }
            set { _lastUpdated = value; }
        }

        public OutlookCalendar UserCalendar
        {
            get { return _userCalendar; }
            set { _userCalendar = value; }
        }
        public OutlookData OutlookData
        {
            get
            {
                // The first access triggers a load with a five-minute cache; a failure is logged
                // and null is returned.
                if (_outlookData == null)
                {

                    try
                    {
                        this.GetFreeBusyData(5);
                    }
                    catch (Exception e)
                    {
                        new ExceptionLogger(e);
                    }
                }

                return _outlookData;
            }
            set
            {
                _outlookData = value;
            }
        }

        public CalendarProviderOutlook()
        {
        }

        public override FreeBusyData GetFreeBusyData(int cacheMinutes)
        {
            FreeBusyData retVal = null;

            try
            {
                // Reloads when nothing is loaded or the cache has aged out: data loaded at 10:00
                // with cacheMinutes 5 reloads from 10:05 on, and 0 reloads on every call.
                if (_outlookData == null || this.LastUpdate.AddMinutes(cacheMinutes) <= System.DateTime.Now)
                {
                    _outlookData = FreeBusyLib.Data.OutlookData.Load();
                    LastUpdate = DateTime.Now;
                }
                if (_outlookData != null && _outlookData.Calendars != null && this.UserCalendar != null)
                {
                    foreach (OutlookCalendar cal in _outlookData.Calendars)
                    {
                        // Both EntryId and StoreId must match; with no match or no UserCalendar,
                        // the result is null.
                        if (cal.EntryId == this.UserCalendar.EntryId &&
                            cal.StoreId == this.UserCalendar.StoreId)
                        {
                            return cal.FreeBusyData;

                        }
                    }
                }
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);

            }


            return retVal;
        }

        /// <summary>
        /// Tests Outlook connection.
        /// </summary>
        /// <returns>Returns true if Outlook connection is good, false if not.</returns>
        public bool Test()
        {
            try
            {
                // Replaces the shared data but leaves LastUpdate as it was.
                _outlookData = FreeBusyLib.Data.OutlookData.Load();
                return true;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);

            }

            return false;
        }

        public override void ResetCacheTime()
        {
            // MinValue makes the next GetFreeBusyData call reload, whatever cacheMinutes is.
            this.LastUpdate = System.DateTime.MinValue;
        }
    }
}

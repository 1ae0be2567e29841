/*
 * Carries a calendar reply from the scheduling service: the user calendars, the last relationship,
 * group and calendar change dates, the request interval, and a status code. PruneFreeBusyBlocks
 * drops the blocks of calendars whose hash matches a table supplied by the caller. The time
 * conversions act only on the calendar collection, not on the response's own dates.
 */
using System;

namespace FreeBusyLib.Data
{
	public class CalendarResponse : IServiceResponse
	{
        private UserCalendarCollection _userCalendars;
        private DateTime _lastRelationshipUpdatedDate;
        private DateTime _lastGroupUpdatedDate;
        private DateTime _lastCalendarChange;
        private int _requestInterval;
        private ServiceStatusCode _status;

        #region Construction
		public CalendarResponse()
		{
		}
		#endregion

        #region Properties

        public UserCalendarCollection UserCalendars
        {
            get{return _userCalendars;}
            set{_userCalendars = value;}
        }

        public DateTime LastRelationshipUpdatedDate
        {
            get{return _lastRelationshipUpdatedDate;}
            set{_lastRelationshipUpdatedDate = value;}
        }
        
        public DateTime LastGroupUpdatedDate
        {
            get{return _lastGroupUpdatedDate;}
            set{_lastGroupUpdatedDate = value;}
        }
        
        public DateTime LastCalendarChange
        {
            get{return _lastCalendarChange;}
            set{_lastCalendarChange = value;}
        }

        // important for performance: if a freebusyhash on the user
        // calendar list matches the freebusy hash on the server's calendar
        // list, there is no need to keep the freebusy blocks since
        // they will not be utilized later
        public void PruneFreeBusyBlocks(System.Collections.Hashtable hashes)
        {
            // hashes is keyed by calendar Id, and Hashtable equality finds a key only if it has
            // the same type as Id. A calendar missing from the table looks up null, so its blocks
            // are dropped only if its own hash is also null. A stored value that is not a string
            // makes the cast throw.
            foreach (UserCalendar cal in UserCalendars)
            {
                if (cal.FreeBusyHash == (string)hashes[cal.Id])
                {
                    // Only the blocks are cleared; the calendar and its hash stay in the list.
                    cal.FreeBusyBlocks = null;
                }
            }
        }

        /// <summary>
        /// Length of time in seconds between requests
        /// </summary>
        public int RequestInterval
        {
            get{return _requestInterval;}
            set{_requestInterval = value;}
        }

        /// <summary>
        /// The response from the status of the request
        /// </summary>
        public ServiceStatusCode Status
        {
            get { return _status; }
            set { _status = value; }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Requires UserCalendars to be set.
        /// </summary>
        public void SetToLocalTime()
        {
            UserCalendars.SetToLocalTime();
        }

        public void SetToUniversalTime()
        {
            UserCalendars.SetToUniversalTime();
        }


        #endregion
	}
}

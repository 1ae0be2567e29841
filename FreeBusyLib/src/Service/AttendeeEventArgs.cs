/*
 * Carries a single ProfileMember as an event's payload; it is set once through the constructor and
 * exposed read-only.
 */
using System;
using FreeBusyLib.Data;

namespace FreeBusyLib.Service
{
    public class AttendeeEventArgs : EventArgs
    {

        private ProfileMember _attendee;

        public ProfileMember Attendee
        {
            get
            {
                return _attendee;
            }
        }

        public AttendeeEventArgs(ProfileMember attendee)
        {
            _attendee = attendee;
        }
    }
}

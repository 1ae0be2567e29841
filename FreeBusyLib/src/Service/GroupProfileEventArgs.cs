/*
 * Event payload holding one Profile, fixed at construction and readable through UserProfile; a
 * null passed in comes back unchanged.
 */
using System;
using FreeBusyLib.Data;

namespace FreeBusyLib.Service
{
    public class GroupProfileEventArgs : EventArgs
    {
        private Profile _userProfile;

        public Profile UserProfile
        {
            get { return _userProfile; }
        }

        public GroupProfileEventArgs(Profile userProfile)
        {
            _userProfile = userProfile;
        }
    }
}

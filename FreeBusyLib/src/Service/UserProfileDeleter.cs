/*
 * Removes one contact group in the background, as ProfileMemberDeleter removes a member. Delete
 * raises the provider's ProfileUpdatePending flag and waits on the profile update process, then
 * marks the group deleted (the next group sync sends the deletion, or drops a group the server
 * never had) and tells the screens. Errors are logged, and the finally block always clears the
 * pending flag.
 */
using System;
using FreeBusyLib.Data;

namespace FreeBusyLib.Service
{
    public class UserProfileDeleter
    {
        private Profile _profile;

        private FreeBusyUserDataProvider _userDataProvider;
        private AttendeeUpdate _attendeeUpdate;

        public UserProfileDeleter(FreeBusyUserDataProvider userDataProvider, AttendeeUpdate attendeeUpdate, Profile profile)
        {
            _userDataProvider = userDataProvider;
            _attendeeUpdate = attendeeUpdate;
            _profile = profile;
        }

        public void Delete()
        {
            try
            {
                _userDataProvider.ProfileUpdatePending = true;
                _userDataProvider.WaitOnProfileUpdateProcess(null);
                _profile.Deleted = true;
                _attendeeUpdate.DoGroupDeleted(_profile);
            }
            catch (Exception ex)
            {
                new ExceptionLogger(ex);
            }
            finally
            {
                _userDataProvider.ProfileUpdatePending = false;
            }
        }
    }
}

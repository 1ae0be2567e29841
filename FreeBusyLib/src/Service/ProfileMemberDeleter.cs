/*
 * Marks one contact as deleted and passes it on for attendee deletion. Delete raises the
 * provider's ProfileUpdatePending flag and waits on the profile update process. It then looks up
 * the member by friend and user email in the local group collection, marks its relationship and
 * membership as changed, and hands it to AttendeeUpdate. Errors are logged through ExceptionLogger
 * rather than thrown, and the finally block always clears the pending flag.
 */
using System;
using FreeBusyLib.Data;

namespace FreeBusyLib.Service
{
    public class ProfileMemberDeleter
    {
        private string _friendEmail;
        private string _userEmail;

        private FreeBusyUserDataProvider _userDataProvider;
        private AttendeeUpdate _attendeeUpdate;

        public ProfileMemberDeleter(FreeBusyUserDataProvider userDataProvider, AttendeeUpdate attendeeUpdate, string friendEmail, string userEmail)
        {
            _userDataProvider = userDataProvider;
            _attendeeUpdate = attendeeUpdate;

            _friendEmail = friendEmail;
            _userEmail = userEmail;
        }

        public void Delete()
        {
            try
            {
                _userDataProvider.ProfileUpdatePending = true;
                _userDataProvider.WaitOnProfileUpdateProcess(null);
                ProfileMember member = _userDataProvider.LocalDataStorage.DataStore.GroupCollection.GetProfileMember(_friendEmail, _userEmail);
                // A member that cannot be found is not an error: nothing is changed and nothing is
                // sent.
                if (member != null)
                {
                    member.RelationshipStatus = RelationshipStatus.Deleted;
                    member.RelationshipChanged = true;
                    member.MembershipChanged = true;
                    _attendeeUpdate.DoAttendeeDeleted(member);
                }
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

/*
 * Keeps a local store of contact groups, their members, the user's own calendars and the user's
 * e-mail addresses in step with an update web service, and raises change notifications for the
 * screens. Each sync follows the same path: trimmed clones of the local data are built and sent
 * through UpdateService, then the response is merged back into the store by the Process...
 * methods. Those methods add, update or remove local items, move members through their
 * RelationshipStatus values and fire the Do... notifications. Heartbeat reads the service status
 * and the server's latest change dates into UserSettings, and RecoverFromUpdateException uses
 * those dates to decide whether to retry a failed group sync. All state lives in the UserDataStore
 * reached through the provider handed to the single shared instance. Member and group removals run
 * on new threads through deleter objects that are given this instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using FreeBusyLib.Proxy;
using FreeBusyLib.Data;
using FreeBusyLib.UI.Forms;

namespace FreeBusyLib.Service
{
    /// <summary>
    /// Single shared coordinator for syncing and for contact relationship changes; every collection
    /// it reads or changes belongs to the provider's UserDataStore.
    /// </summary>
    public class AttendeeUpdate
    {
        /// <summary>
        /// Source of the data store, the connection flag, the main form, the local storage
        /// directory and the AttendeeUpdater used when moving members; set once, when the single
        /// instance is built.
        /// </summary>
        private FreeBusyUserDataProvider _userDataProvider;
        /// <summary>
        /// The only instance, created on the first CreateAttendeeUpdate call and returned by every
        /// later call.
        /// </summary>
        private static AttendeeUpdate _attendeeUpdate;
        /// <summary>
        /// The notifications are public delegate fields rather than events, so any holder can
        /// assign or invoke them; the Do... methods invoke them only when at least one handler is
        /// attached. AttendeeUpdated and AttendeeDeleted reuse the AttendeeAddedEventHandler
        /// delegate type.
        /// </summary>
        public AttendeeAddedEventHandler AttendeeAdded;
        public AttendeeAddedEventHandler AttendeeUpdated;
        public GroupAddedEventHandler GroupAdded;
        public GroupUpdatedEventHandler GroupUpdated;
        public GroupDeletedEventHandler GroupDeleted;
        public DataResetEventHandler DataReset;
        public AttendeeRequestedEventHandler AttendeeRequested;
        public AttendeeAddedEventHandler AttendeeDeleted;
        public AttendeeRequestRejectedEventHandler AttendeeRequestRejected;
        public UserCalendarUpdatedEventHandler UserCalendarUpdated;
        /// <summary>
        /// True only while the concurrency error dialog is open, so a second UpdateProfile that
        /// reaches the DataConcurrencyError case during that time does not open another dialog.
        /// </summary>
        private bool _showingConcurrencyError = false;

        //singleton pattern
        private AttendeeUpdate(FreeBusyUserDataProvider userDataProvider)
        {
            try
            {
                _userDataProvider = userDataProvider;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
        }

        /// <summary>
        /// The provider argument is used only on the first call; later calls return the existing
        /// instance and ignore whatever provider they pass.
        /// </summary>
        public static AttendeeUpdate CreateAttendeeUpdate(FreeBusyUserDataProvider userDataProvider)
        {
            if (_attendeeUpdate == null)
            {
                _attendeeUpdate = new AttendeeUpdate(userDataProvider);
            }
            return _attendeeUpdate;
        }

        /// <summary>
        /// Read through the provider on every access instead of being cached here, so this class
        /// always works on whatever store the provider currently exposes.
        /// </summary>
        private UserDataStore DataStore
        {
            get { return _userDataProvider.UserDataStore; }
        }

        /// <summary>
        /// Matches by Id only and copies the incoming group's data into the existing local object,
        /// so references the screens hold stay valid; returns null and adds nothing when no local
        /// group has that Id.
        /// </summary>
        public Profile UpdateGroup(Profile group)
        {
            foreach (Profile gp in DataStore.GroupCollection)
            {
                if (gp.Id == group.Id)
                {
                    gp.Copy(group);
                    return gp;
                }
            }
            return null;
        }

        /// <summary>
        /// Rejects null or empty names, then fails on an exact, case-sensitive match with any
        /// stored group, deleted groups included. Unlike IsGroupNameUnique, a new name "team" is
        /// accepted here when only "Team" exists.
        /// </summary>
        public bool IsValidNewAttendeeProfileName(string name)
        {
            bool isValid = true;

            if(name == null || name.Length < 1)
            {
                return false;
            }

            // The loop keeps going after a match, but the result can only stay false once set.
            foreach (Profile profile in DataStore.GroupCollection.ToArray())
            {
                if (profile.Name == name)
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Adds without any name check and then raises GroupAdded so lists can show the new group.
        /// </summary>
        public void AddGroup(Profile profile)
        {
            DataStore.GroupCollection.Add(profile);
            DoGroupAdded(profile);
        }

        public ProfileMember GetAttendee(string friendEmail, string userEmail)
        {
            return DataStore.GroupCollection.GetProfileMember(friendEmail, userEmail);
        }

        /// <summary>
        /// Starts or resumes a sharing request from sendFromUser to userEmail inside the given
        /// group. Existing members change according to their current status; unknown addresses
        /// become new members with SendRequest. Every path that continues past the switch stores
        /// the request message and raises AttendeeAdded, and any exception is logged instead of
        /// thrown.
        /// </summary>
        public void AddUser(string userEmail, string message, Profile profile, string sendFromUser)
        {
            try
            {
                // Lowercased before lookup and storage, so the stored FriendEmailAddress is always
                // lowercase for members created here.
                userEmail = userEmail.ToLower();
                ProfileMember attendee = DataStore.GroupCollection.GetProfileMember(userEmail, sendFromUser);
                if (attendee != null)
                {
                    // The status decides whether this is a fresh request, an acceptance of an
                    // incoming request or nothing at all.
                    switch (attendee.RelationshipStatus)
                    {
                        case RelationshipStatus.AddIgnored:
                        case RelationshipStatus.SendRejection:
                        case RelationshipStatus.ReceiveRejection:
                        case RelationshipStatus.Deleted:
                        case RelationshipStatus.FriendDeleted:
                            // A relationship that was ignored, rejected or deleted restarts as a
                            // new outgoing request and is moved into the chosen group; both change
                            // flags are set so the next group sync sends the status and the group
                            // membership.
                            attendee.RelationshipStatus = RelationshipStatus.SendRequest;
                            SetMembersProfile(profile, attendee);
                            attendee.RelationshipChanged = true;
                            attendee.MembershipChanged = true;
                            attendee.UserEmailAddress = sendFromUser;
                            break;
                        case RelationshipStatus.ReceiveRequest:
                            // The other side already asked, so adding them accepts their request;
                            // the member keeps its current group.
                            attendee.RelationshipStatus = RelationshipStatus.AddAccepted;
                            attendee.RelationshipChanged = true;
                            break;
                        case RelationshipStatus.AddAccepted:
                        case RelationshipStatus.SendRequest:
                        case RelationshipStatus.Normal:
                        case RelationshipStatus.SendRequestAck:
                            // Already connected or already asked: returns before the message is
                            // overwritten and before any notification fires.
                            return;
                        // Any status not listed above falls through with no status change, but
                        // still gets the message and the notification below.
                        default:
                            break;
                    }
                }
                else
                {
                    attendee = new ProfileMember();
                    attendee.FriendEmailAddress = userEmail;
                    attendee.UserEmailAddress = sendFromUser;
                    attendee.RelationshipStatus = RelationshipStatus.SendRequest;
                    attendee.MembershipChanged = true;
                    attendee.RelationshipChanged = true;
                    // A group that has never held members may have no member collection yet, so
                    // one is created before the first add.
                    if (profile.ProfileMembers == null)
                    {
                        profile.ProfileMembers = new ProfileMemberCollection();
                    }
                    profile.ProfileMembers.Add(attendee);
                }
                // Set for every path that reaches this point, so the next sync sends the
                // relationship status together with the message.
                attendee.RelationshipChanged = true;
                attendee.AdditionRequestMessage = message;
                DoAttendeeAdded(attendee);
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
        }

        /// <summary>
        /// Returns at once; ProfileMemberDeleter does the work on a new thread, so the store can
        /// change after this method has returned. A thread created this way is a foreground thread
        /// and keeps the process alive until the delete finishes.
        /// </summary>
        public void RemoveUser(string friendEmail, string userEmail)
        {
            ProfileMemberDeleter deleter = new ProfileMemberDeleter(_userDataProvider, this, friendEmail, userEmail);
            Thread deleteThread = new Thread(new ThreadStart(deleter.Delete));
            deleteThread.Start();
        }

        /// <summary>
        /// True only when the remind-me-later time has passed and some member in any group holds an
        /// incoming request. With NextRemindMeLaterTime an hour ahead, the result is false even
        /// when requests are waiting.
        /// </summary>
        public bool AttendeeRequestWaiting()
        {
            if (_userDataProvider.UserDataStore.UserSettings.NextRemindMeLaterTime <= DateTime.Now)
            {
                foreach (Profile profile in DataStore.GroupCollection.ToArray())
                {
                    foreach (ProfileMember member in profile.ProfileMembers.ToArray())
                    {
                        if (member.RelationshipStatus == RelationshipStatus.ReceiveRequest)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as AttendeeRequestWaiting, but for rejections and with no remind-me-later
        /// check.
        /// </summary>
        public bool AttendeeRejectWaiting()
        {
            foreach (Profile profile in DataStore.GroupCollection.ToArray())
            {
                foreach (ProfileMember member in profile.ProfileMembers.ToArray())
                {
                    if (member.RelationshipStatus == RelationshipStatus.ReceiveRejection)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first incoming request in group order and then member order, or null when
        /// none is waiting; there is no remind-me-later check here.
        /// </summary>
        public ProfileMember GetNextAttendeeAddition()
        {
            foreach (Profile profile in DataStore.GroupCollection.ToArray())
            {
                foreach (ProfileMember member in profile.ProfileMembers.ToArray())
                {
                    if(member.RelationshipStatus == RelationshipStatus.ReceiveRequest)
                    {
                        return member;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Like every Do... method, this runs the handlers synchronously on the calling thread,
        /// which is whichever thread is running the sync or the deleter.
        /// </summary>
        public void DoUserCalendarUpdated()
        {
            if (UserCalendarUpdated != null)
            {
                UserCalendarUpdated(this, new EventArgs());
            }
        }

        public void DoAttendeeAdded(ProfileMember attendee)
        {
            if (AttendeeAdded != null)
            {
                AttendeeAdded(this, new AttendeeEventArgs(attendee));
            }
        }

        public void DoAttendeeUpdated(ProfileMember attendee)
        {
            if (AttendeeUpdated != null)
            {
                AttendeeUpdated(this, new AttendeeEventArgs(attendee));
            }
        }

        public void DoAttendeeRequested()
        {
            if (AttendeeRequested != null)
            {
                // Handlers of this notification always receive null event arguments.
                AttendeeRequested(this, null);
            }
        }
      
        public void DoGroupAdded(Profile profile)
        {
            if (GroupAdded != null)
            {
                GroupAdded(this, new GroupProfileEventArgs(profile));
            }
        }

        public void DoGroupUpdated(Profile profile)
        {
            if (GroupUpdated != null)
            {
                GroupUpdated(this, new GroupProfileEventArgs(profile));
            }
        }

        public void DoGroupDeleted(Profile profile)
        {
            if (GroupDeleted != null)
            {
                GroupDeleted(this, new GroupProfileEventArgs(profile));
            }
        }

        public void DoDataReset()
        {
            if (DataReset != null)
            {
                DataReset(this, new EventArgs());
            }
        }

        /// <summary>
        /// Case-insensitive check that skips deleted groups and the group being renamed, which is
        /// found through IsMatch. Renaming "Work" to "WORK" returns true because the only clash is
        /// the group itself, while another live group named "work" makes it false.
        /// </summary>
        public bool IsGroupNameUnique(Profile profile, string name)
        {
            bool isUnique = true;
            foreach (Profile p in DataStore.GroupCollection.ToArray())
            {
                if (p.Deleted == false && p.IsMatch(profile) == false && p.Name.ToUpper() == name.ToUpper())
                {
                    return false;
                }
            }
            return isUnique;
        }

        /// <summary>
        /// Asks the service for its status; returns false without any call when offline, on an
        /// error status, on an exception or on any status not listed in the switch. On OK it may
        /// offer a new version and then stores the service level and the server's latest change
        /// dates.
        /// </summary>
        public bool Heartbeat()
        {
            try
            {
                if (_userDataProvider.IsConnected == false)
                {
                    return false;
                }
                UpdateService service = new UpdateService();
                service.Timeout = AppConstants.ServiceTimeout();
                service.AuthHeaderValue = new AuthHeader(DataStore.User.Email, DataStore.User.Password);
                HeartbeatResponse response = service.CheckHeartbeat();
                if (response != null)
                {
                    // Stored before the status is checked, so even a failed heartbeat updates the
                    // polling interval.
                    DataStore.UserSettings.HeartbeatInterval = response.RequestInterval;
                    switch (response.Status)
                    {
                        case ServiceStatusCode.DataConcurrencyError:
                        case ServiceStatusCode.Err:
                        case ServiceStatusCode.NetworkError:
                            new ExceptionLogger(new Exception("Heartbeat failed with " + response.Status));
                            return false;
                        case ServiceStatusCode.OK:
                            // Compares the service's version number with the stored one and shows
                            // the upgrade form only when the service reports a higher one.
                            if(response.ServiceVersion > DataStore.UserSettings.Version)
                            {
                                _userDataProvider.MainForm.ShowNewVersionForm(response.ServiceVersion);
                            }
                            DataStore.User.ServiceLevel = response.ServiceLevel;
                            // These are the server's most recent change times.
                            // RecoverFromUpdateException compares MostRecentGroupUpdatedDate
                            // before and after a heartbeat to tell whether the server has newer
                            // group data.
                            DataStore.UserSettings.MostRecentRelationshipUpdatedDate = response.LastRelationshipUpdatedDate;
                            DataStore.UserSettings.MostRecentGroupUpdatedDate = response.LastGroupUpdatedDate;
                            DataStore.UserSettings.MostRecentUserCalendarUpdatedDate = response.LastCalendarChange;
                            DataStore.UserSettings.MostRecentUserEmailUpdatedDate = response.LastUserEmailUpdatedDate;
                            // DateTime.MinValue means the response left the paid-through date
                            // unset, so the previous value is kept.
                            if(response.ServicePaidThrough != DateTime.MinValue)
                            {
                                DataStore.UserSettings.ServicePaidThrough = response.ServicePaidThrough;
                            }
                            return true;
                    }
                }
            }
            catch (Exception e)
            {
                // An authorization failure is recognised only by the text of the exception
                // message; it marks the user as not validated instead of being logged.
                if(e.Message.IndexOf("Unauthorized") >=0)
                {
                    HandleInvalidUser(DataStore.User);
                }
                else
                {
                    new ExceptionLogger(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Same background pattern as RemoveUser: UserProfileDeleter runs on a new thread and this
        /// method returns at once.
        /// </summary>
        public void RemoveGroup(Profile profile)
        {
            UserProfileDeleter deleter = new UserProfileDeleter(_userDataProvider, this, profile);
            Thread deleteThread = new Thread(new ThreadStart(deleter.Delete));
            deleteThread.Start();
        }

        /// <summary>
        /// Builds the array sent by UpdateProfile from clones of every group, so the local objects
        /// are not trimmed. The only change made to the store itself is dropping deleted groups the
        /// server never received.
        /// </summary>
        private Profile[] GetGroupArrayForUpdate()
        {
            ProfileCollection coll = new ProfileCollection();
            bool isProfileNeedSynch;
            bool isProfileBlocksNeedSynch;
            bool isProfileMembersNeedSynch;

            foreach (Profile profile in DataStore.GroupCollection.ToArray())
            {
                // The three sync checks are read from the local group before it is cloned, and the
                // results decide what the clone sends.
                isProfileNeedSynch = profile.IsProfileNeedSynch();
                isProfileBlocksNeedSynch = profile.IsProfileBlocksNeedSynch();
                isProfileMembersNeedSynch = profile.IsProfileMembersNeedSynch();
                Profile profileClone = profile.Clone();
                coll.Add(profileClone);

                if (profileClone.Deleted)
                {
                    // A group created and deleted before it was ever synced still has Id 0, so it
                    // is dropped from the store and from the outgoing array and never reaches the
                    // server.
                    if (profileClone.Id <= 0)
                    {
                        DataStore.GroupCollection.Remove(profile);
                        coll.Remove(profileClone);
                        continue;
                    }
                    // A deleted group the server knows goes out with only its identity and
                    // deletion; name, members and recurrences are nulled so they are not sent.
                    profileClone.Name = null;
                    profileClone.ProfileMembers = null;
                    profileClone.ProfileRecurrences = null;
                }
                else
                {
                    // NeedsServerUpdate on the clone mirrors the result of IsProfileNeedSynch read
                    // above.
                    if (isProfileNeedSynch)
                    {
                        profileClone.NeedsServerUpdate = true;
                    }
                    else
                    {
                        profileClone.NeedsServerUpdate = false;
                    }
                    if (isProfileBlocksNeedSynch)
                    {
                        profileClone.RecurrencesChanged = true;
                    }
                    else
                    {
                        // Unchanged recurrences are nulled and their changed flag unset, so only
                        // edited time blocks are sent. Setting a ...Specified flag to false
                        // follows the XML serializer convention of leaving that value out of the
                        // request.
                        profileClone.ProfileRecurrences = null;
                        profileClone.__recurrencesChangedSpecified = false;
                    }
                    foreach (ProfileMember member in profileClone.ProfileMembers.ToArray())
                    {
                        // Members never carry free/busy blocks, range, render or snapshot fields
                        // in a group update; that data only flows from the server to the client.
                        member.FreeBusyBlocks = null;
                        member.__dirtySpecified = false;
                        member.__rangeStartSpecified = false;
                        member.__rangeStopSpecified = false;
                        member.__doNotRenderEmptyDataSpecified = false;
                        member.__snapshotDateSpecified = false;
                        if (member.NeedsServerUpdate == false)
                        {
                            member.__needsServerUpdateSpecified = false;
                        }
                        // A member whose relationship did not change sends no status at all, so
                        // the value already held by the server stands.
                        if (member.RelationshipChanged == false)
                        {
                            member.__relationshipChangedSpecified = false;
                            member.__relationshipStatusSpecified = false;
                        }
                    }
                }
                // The default group never sends recurrences or its update flag; when the server
                // refuses such a change it replies DefaultProfileBlockImmutable, which
                // UpdateProfile handles.
                if (profileClone.IsDefault)
                {
                    profileClone.ProfileRecurrences = null;
                    profileClone.__needsServerUpdateSpecified = false;
                }
                // The local dirty flag is never sent for any group.
                profileClone.__dirtySpecified = false;
            }
            return coll.ToArray();
        }

        /// <summary>
        /// Adopts the server's Id and last-updated date for the local default group, so later syncs
        /// refer to the server's record; local recurrences are left as they are.
        /// </summary>
        private void ConvertToServersDefaultProfile(ProfileCollection serverProfiles)
        {
            foreach (Profile profile in serverProfiles)
            {
                if (profile.IsDefault)
                {
                    Profile localDefaultProfile = DataStore.GroupCollection.GetDefualtProfile();
                    localDefaultProfile.Id = profile.Id;
                    localDefaultProfile.LastUpdatedDate = profile.LastUpdatedDate;
                }
            }
        }

        /// <summary>
        /// Sends local group changes and merges the server's reply, choosing the action by response
        /// status. Any failure other than an authorization error is logged and passed to
        /// RecoverFromUpdateException.
        /// </summary>
        public void UpdateProfile()
        {
            try
            {
                UpdateService service = new UpdateService();
                service.Timeout = AppConstants.ServiceTimeout();
                service.AuthHeaderValue = new AuthHeader(DataStore.User.Email, DataStore.User.Password);
                ContactResponse response = service.UpdateContacts(GetGroupArrayForUpdate());
                if (response != null)
                {
                    // Both intervals are stored before the status is checked, so they are updated
                    // even when the call fails.
                    DataStore.UserSettings.SynchProfileInterval = response.RequestInterval;
                    DataStore.UserSettings.NextRequiredProfileUpdateInterval = response.NextCallInterval;
                    switch (response.Status)
                    {
                        case ServiceStatusCode.DataConcurrencyError:
                            // On a concurrency conflict the local groups are thrown away and
                            // rebuilt entirely from the server's copy. DataReset follows so
                            // screens reload, then CleanServerUpdate runs on the rebuilt
                            // collection, as after a normal merge.
                            DataStore.GroupCollection = new ProfileCollection();
                            ProcessAttendeeProfileUpdates(response.Profiles);
                            DoDataReset();
                            DataStore.GroupCollection.CleanServerUpdate();
                            // ShowDialog runs a modal message loop, so timers can fire and reach
                            // this code again while the dialog is open; the flag stops a second
                            // dialog, and the finally block clears it even if showing the dialog
                            // throws.
                            if (_showingConcurrencyError == false)
                            {
                                try
                                {
                                    _showingConcurrencyError = true;
                                    ErrorForm errorForm = new ErrorForm(UI.Constants.MESSAGE_CONCURRENCY_ERROR);
                                    errorForm.ShowDialog();
                                }
                                catch (Exception e)
                                {
                                    new ExceptionLogger(e);
                                }
                                finally
                                {
                                    _showingConcurrencyError = false;
                                }
                            }
                            break;
                        case ServiceStatusCode.DefaultProfileBlockImmutable:
                            // Only the default group's Id and date are taken from the reply; the
                            // rest of the local data is kept.
                            ConvertToServersDefaultProfile(response.Profiles);
                            break;
                        case ServiceStatusCode.Err:
                        case ServiceStatusCode.InvalidUser:
                        case ServiceStatusCode.NetworkError:
                        case ServiceStatusCode.UserProfileFeaturesDisabled:
                            new ExceptionLogger(new Exception("UpdateProfile failed with " + response.Status));
                            break;
                        // Dates are saved first. Groups are merged only when the reply holds at
                        // least one, because ProcessProfileDeletions would remove every
                        // non-default group when given an empty list.
                        case ServiceStatusCode.OK:
                            DataStore.UserSettings.LastUserProfileUpdatedDate = response.LastGroupUpdatedDate;
                            DataStore.UserSettings.LastRelationshipUpdatedDate = response.LastRelationshipUpdatedDate;
                            if (response.Profiles != null && response.Profiles.Count > 0)
                            {
                                ProcessAttendeeProfileUpdates(response.Profiles);
                                DataStore.GroupCollection.CleanServerUpdate();
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // For non-authorization failures, the inner try keeps a failure during logging or
                // recovery from escaping this method; recovery can call UpdateProfile once more.
                if(e.Message.IndexOf("Unauthorized") >=0)
                {
                    HandleInvalidUser(DataStore.User);
                }
                else
                {
                    try
                    {
                        new ExceptionLogger(e);
                        RecoverFromUpdateException();
                    }
                    catch (Exception exc)
                    {
                        new ExceptionLogger(exc);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the array sent by UpdateUserCalendars from clones that carry a name or type only
        /// when it changed and free/busy data only when its hash changed. Calendars deleted before
        /// the server ever gave them an Id are left out.
        /// </summary>
        private UserCalendar[] GetUserCalendarArrayForUpdate()
        {
            UserCalendarCollection arr = new UserCalendarCollection();
            foreach (UserCalendar calendar in DataStore.UserCalendarCollection.ToArray())
            {
                UserCalendar calendarClone = new UserCalendar();
                calendarClone.Id = calendar.Id;
                // An unchanged name or type goes out as null, so the server keeps its stored
                // value.
                if (calendar.CalendarNameChanged)
                {
                    calendarClone.CalendarName = calendar.CalendarName;
                }
                else
                {
                    calendarClone.CalendarName = null;
                }
                if (calendar.CalendarTypeChanged)
                {
                    calendarClone.CalendarInfo = UserCalendar.ProviderTypeName(calendar.Type);
                }
                else
                {
                    calendarClone.CalendarInfo = null;
                }
                calendarClone.Deleted = calendar.Deleted;
                // Skips only deleted calendars without a server Id. Deleted with Id 0 is skipped,
                // deleted with Id 5 is sent with Deleted true, and any live calendar is sent.
                if (!calendarClone.Deleted || calendarClone.Id >= 1)
                {
                    if (calendar.Id < 1)
                    {
                        // A calendar with no server Id gets a GUID once and keeps it, so repeated
                        // syncs before an Id arrives use the same LocalId, which GetUserCalendar
                        // can match against the reply.
                        if (calendar.LocalId == null || calendar.LocalId.Length < 1)
                        {
                            calendar.LocalId = Guid.NewGuid().ToString();
                        }
                        calendarClone.LocalId = calendar.LocalId;
                    }
                    else
                    {
                        // Once the server has assigned an Id the LocalId is no longer needed for
                        // matching, so it is cleared on the local calendar.
                        calendar.LocalId = null;
                    }
                    calendarClone.FreeBusyHash = calendar.FreeBusyHash;
                    if (calendar.Provider != null)
                    {
                        FreeBusyData data = calendar.Provider.GetFreeBusyData(_userDataProvider.UserDataStore.UserSettings.CalendarUpdateDuration);
                        if(data != null)
                        {
                            // The snapshot date is set to today before hashing, the same way
                            // UpdateLocalUserCalendars does, so both compute hashes on equal
                            // terms.
                            data.SnapshotDate = DateTime.Today;
                            string hash = FreeBusyHash.GetHash(data);
                            // Blocks, range and the new hash go out only when the provider's data
                            // differs from the stored hash. The local calendar's hash is not
                            // changed here; it changes when the reply is merged in
                            // AddOrUpdateUserCalendar.
                            if (hash != calendar.FreeBusyHash)
                            {
                                calendarClone.FreeBusyBlocks = data.FreeBusyBlocks;
                                calendarClone.RangeStart = data.RangeStart;
                                calendarClone.RangeStop = data.RangeStop;
                                calendarClone.SnapshotChanged = true;
                                calendarClone.FreeBusyHash = hash;
                            }
                        }
                    }
                    calendarClone.__dirtySpecified = false;
                    calendarClone.__needsServerUpdateSpecified = false;
                    calendarClone.__doNotRenderEmptyDataSpecified = false;
                    // Deleted is sent only when true.
                    if (calendarClone.Deleted == false)
                    {
                        calendarClone.__deletedSpecified = false;
                    }
                    arr.Add(calendarClone);
                }
            }
            return arr.ToArray();
        }

        /// <summary>
        /// Merges the server's calendars and then removes local ones the server no longer lists.
        /// The first flag collects add-or-update results and the second the deletion result; if
        /// either is set, UserCalendarUpdated fires once.
        /// </summary>
        private void ProcessUserCalendarUpdates(UserCalendarCollection col)
        {
            if (col != null)
            {
                bool updatesOccurred = false;
                foreach (UserCalendar calendar in col)
                {
                    updatesOccurred |= AddOrUpdateUserCalendar(calendar);
                }

                // Deletion runs after the adds, so calendars just added from the reply are kept. A
                // new local calendar whose reply carries its LocalId is first matched and given
                // its server Id, then survives the deletion check.
                bool deletionOccurred = ProcessUserCalendarDeletions(col);

                if (updatesOccurred || deletionOccurred)
                {
                    DoUserCalendarUpdated();
                }
            }
        }

        /// <summary>
        /// Same add-or-update-then-remove pattern as calendars, but with no notification.
        /// </summary>
        private void ProcessUserEmailUpdates(UserEmailCollection col)
        {
            if (col != null)
            {
                foreach (UserEmail userEmail in col)
                {
                    AddOrUpdateUserEmail(userEmail);
                }
                ProcessUserEmailDeletions(col);
            }
        }

        /// <summary>
        /// Returns true when anything visible changed. A null hash from the server means no
        /// free/busy data came back, so local blocks are kept; the name is always taken from the
        /// server, and Id and change date are always overwritten.
        /// </summary>
        private bool AddOrUpdateUserCalendar(UserCalendar serverCalendar)
        {
            bool calendarUpdated = false;
            UserCalendar localCalendar = GetUserCalendar(serverCalendar);
            if (localCalendar != null)
            {
                if (serverCalendar.FreeBusyHash != null && localCalendar.FreeBusyHash != serverCalendar.FreeBusyHash)
                {
                    localCalendar.FreeBusyBlocks = serverCalendar.FreeBusyBlocks;
                    localCalendar.SnapshotDate = serverCalendar.SnapshotDate;
                    localCalendar.FreeBusyHash = serverCalendar.FreeBusyHash;
                    localCalendar.RangeStart = serverCalendar.RangeStart;
                    localCalendar.RangeStop = serverCalendar.RangeStop;
                    calendarUpdated = true;
                }
                if (localCalendar.CalendarName != serverCalendar.CalendarName)
                {
                    localCalendar.CalendarName = serverCalendar.CalendarName;
                    calendarUpdated = true;
                }
                localCalendar.LastCalendarChange = serverCalendar.LastCalendarChange;
                localCalendar.Id = serverCalendar.Id;
            }
            else
            {
                // A calendar known only to the server has no local data source, so it gets a
                // CalendarProviderMissing provider before it is stored.
                serverCalendar.Provider = new CalendarProviderMissing();
                DataStore.UserCalendarCollection.Add(serverCalendar);
                calendarUpdated = true;
            }
            return calendarUpdated;
        }

        /// <summary>
        /// Overwrites address, Id and user name on the matched local entry, or stores the server's
        /// object itself when there is no match.
        /// </summary>
        private void AddOrUpdateUserEmail(UserEmail serverUserEmail)
        {
            UserEmail localEmail = GetUserEmail(serverUserEmail);
            if (localEmail != null)
            {
                localEmail.EmailAddress = serverUserEmail.EmailAddress;
                localEmail.Id = serverUserEmail.Id;
                localEmail.UserName = serverUserEmail.UserName;
            }
            else
            {
                DataStore.UserEmailCollection.Add(serverUserEmail);
            }
        }

        /// <summary>
        /// Collects the calendars to remove first and removes them after the scan, so the store is
        /// not changed while it is being walked. Any local calendar whose Id is missing from the
        /// reply is removed.
        /// </summary>
        private bool ProcessUserCalendarDeletions(UserCalendarCollection col)
        {
            bool updated = false;
            UserCalendarCollection removedCollection = new UserCalendarCollection();
            foreach (UserCalendar calendar in DataStore.UserCalendarCollection.ToArray())
            {
                if (!IsInUserCalendarCollection(calendar, col))
                {
                    removedCollection.Add(calendar);
                    updated = true;
                }
            }
            foreach (UserCalendar calendar in removedCollection)
            {
                DataStore.UserCalendarCollection.Remove(calendar);
            }
            return updated;
        }

        /// <summary>
        /// Entries with Id 0 or below were never saved by the server and are kept; an entry with Id
        /// 0 missing from the reply stays, one with Id 7 is removed.
        /// </summary>
        private void ProcessUserEmailDeletions(UserEmailCollection col)
        {
            UserEmailCollection removedCollection = new UserEmailCollection();
            foreach (UserEmail email in DataStore.UserEmailCollection.ToArray())
            {
                if (!IsInUserEmailCollection(email, col))
                {
                    if (email.Id > 0)
                    {
                        removedCollection.Add(email);
                    }
                }
            }
            foreach (UserEmail email in removedCollection)
            {
                DataStore.UserEmailCollection.Remove(email);
            }
        }


        /// <summary>
        /// Matches on server Id only.
        /// </summary>
        private bool IsInUserCalendarCollection(UserCalendar calendar, UserCalendarCollection col)
        {
            foreach (UserCalendar c in col)
            {
                if (c.Id == calendar.Id )
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsInUserEmailCollection(UserEmail email, UserEmailCollection col)
        {           
            foreach (UserEmail e in col)
            {
                if (e.Id == email.Id )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches by server Id first, then by LocalId for calendars created locally before they
        /// had an Id. A null LocalId on the search item never matches.
        /// </summary>
        private UserCalendar GetUserCalendar(UserCalendar calSearch)
        {
            foreach (UserCalendar calendar in DataStore.UserCalendarCollection.ToArray())
            {
                if (calendar.Id == calSearch.Id)
                {
                    return calendar;
                }
            }
            foreach (UserCalendar calendar in DataStore.UserCalendarCollection.ToArray())
            {
                if (calSearch.LocalId != null && calendar.LocalId == calSearch.LocalId)
                {
                    return calendar;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by Id first, then by case-insensitive address, so an address entered locally
        /// before the server assigned an Id still finds its record.
        /// </summary>
        private UserEmail GetUserEmail(UserEmail emailSearch)
        {
            foreach (UserEmail email in DataStore.UserEmailCollection.ToArray())
            {
                if(email.Id == emailSearch.Id)
                {
                    return email;
                }
            }
            foreach (UserEmail email in DataStore.UserEmailCollection.ToArray())
            {
                if (email.EmailAddress.ToLower() == emailSearch.EmailAddress.ToLower())
                {
                    return email;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads fresh free/busy data from every live calendar whose provider can publish. When the
        /// hash differs, the blocks are replaced, the calendar is marked for upload and
        /// UserCalendarUpdated fires once per changed calendar. The stored hash is left alone here;
        /// it changes only when a server reply is merged.
        /// </summary>
        public void UpdateLocalUserCalendars()
        {
            foreach (UserCalendar calendar in _userDataProvider.UserDataStore.UserCalendarCollection.ToArray())
            {
                if(calendar.Deleted == false && calendar.Provider.CanPublish())
                {
                    FreeBusyData data = calendar.Provider.GetFreeBusyData(_userDataProvider.UserDataStore.UserSettings.CalendarUpdateDuration);
                    // A provider that has no data yet, as a calendar whose first load failed, is
                    // skipped so the remaining calendars are still read.
                    if (data == null) continue;
                    data.SnapshotDate = DateTime.Today;
                    string hash = FreeBusyHash.GetHash(data);
                    if(calendar.FreeBusyHash != hash)
                    {
                        calendar.FreeBusyBlocks = data.FreeBusyBlocks;
                        calendar.NeedsServerUpdate = true;
                        DoUserCalendarUpdated();
                    }
                }
            }                
        }

        /// <summary>
        /// Uploads calendar changes and merges the reply. The interval is stored before the status
        /// check; in the catch an authorization failure marks the user invalid and any other is logged.
        /// </summary>
        public void UpdateUserCalendars()
        {
            try
            {
                UpdateService service = new UpdateService();
                service.Timeout = AppConstants.ServiceTimeout();
                service.AuthHeaderValue = new AuthHeader(DataStore.User.Email, DataStore.User.Password);
                CalendarResponse response = service.UpdateCalendars(GetUserCalendarArrayForUpdate());
                if (response != null)
                {
                    DataStore.UserSettings.SynchUserCalendarInterval = response.RequestInterval;
                    switch (response.Status)
                    {
                        case ServiceStatusCode.Err:
                        case ServiceStatusCode.InvalidUser:
                        case ServiceStatusCode.NetworkError:
                        case ServiceStatusCode.UserProfileFeaturesDisabled:
                            new ExceptionLogger(new Exception("UpdateCalendars failed with " + response.Status));
                            break;
                        case ServiceStatusCode.OK:
                            DataStore.UserSettings.LastUserCalendarUpdatedDate = response.LastCalendarChange;
                            if (response.UserCalendars != null)
                            {
                                ProcessUserCalendarUpdates(response.UserCalendars);
                            }
                            // On OK, CleanServerUpdate runs even when the reply lists no
                            // calendars.
                            DataStore.UserCalendarCollection.CleanServerUpdate();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                if (e.Message.IndexOf("Unauthorized") >= 0)
                {
                    HandleInvalidUser(DataStore.User);
                }
                else
                {
                    new ExceptionLogger(e);
                }
            }
        }

        /// <summary>
        /// Passes null, so the call only pulls the server's e-mail list; nothing local is uploaded.
        /// The reply then adds, updates and removes local entries.
        /// </summary>
        public void UpdateUserEmail()
        {
            try
            {
                UpdateService service = new UpdateService();
                service.Timeout = AppConstants.ServiceTimeout();
                service.AuthHeaderValue = new AuthHeader(DataStore.User.Email, DataStore.User.Password);
                EmailResponse response = service.UpdateUserEmail(null);
                if (response != null)
                {
                    DataStore.UserSettings.SynchUserEmailInterval = response.RequestInterval;
                    switch (response.Status)
                    {
                        case ServiceStatusCode.Err:
                        case ServiceStatusCode.InvalidUser:
                        case ServiceStatusCode.NetworkError:
                        case ServiceStatusCode.UserProfileFeaturesDisabled:
                            new ExceptionLogger(new Exception("UpdateUserEmail failed with " + response.Status));
                            break;
                        case ServiceStatusCode.OK:
                            DataStore.UserSettings.LastUserEmailUpdatedDate = response.LastUserEmailUpdatedDate;
                            if (response.UserEmails != null)
                            {
                                ProcessUserEmailUpdates(response.UserEmails);
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                if (e.Message.IndexOf("Unauthorized") >= 0)
                {
                    HandleInvalidUser(DataStore.User);
                }
                else
                {
                    new ExceptionLogger(e);
                }
            }
        }

        /// <summary>
        /// Runs only once the recovery date has passed. Heartbeat refreshes
        /// MostRecentGroupUpdatedDate; if it moved forward, for example from 10:00 to 10:05, the
        /// recovery time is recorded and the update is retried. If the date is unchanged, nothing
        /// more happens.
        /// </summary>
        private void RecoverFromUpdateException()
        {
            //Something bad happened last time we tried to update..
            if (DataStore.UserSettings.NextUserProfileUpdateRecoveryDate < DateTime.Now)
            {
                DateTime currentMostRecentUpdatedTime = DataStore.UserSettings.MostRecentGroupUpdatedDate;
                Heartbeat();
                if (currentMostRecentUpdatedTime < DataStore.UserSettings.MostRecentGroupUpdatedDate)
                {
                    DataStore.UserSettings.LastUserProfileUpdateRecoveryDate = DateTime.Now;
                    DataStore.GroupCollection.CleanServerUpdate();
                    UpdateProfile();
                }
            }
        }

        /// <summary>
        /// Only clears the validated flag; nothing else about the user changes here.
        /// </summary>
        private void HandleInvalidUser(User user)
        {
            user.Validated = false;
        }

        public void DoAttendeeDeleted(ProfileMember attendee)
        {
            if (AttendeeDeleted != null)
            {
                AttendeeDeleted(this, new AttendeeEventArgs(attendee));
            }
        }

        public void DoAttendeeRequestRejected()
        {
            if (AttendeeRequestRejected != null)
            {
                AttendeeRequestRejected(this, new EventArgs());
            }
        }

        /// <summary>
        /// Clears the hash of members whose cached free/busy file is missing. The server's hash
        /// then differs in CreateOrUpdateAttendee, which writes a new file.
        /// </summary>
        private void PrepareFreeBusyRequest()
        {
            foreach (Profile profile in DataStore.GroupCollection.ToArray())
            {
                foreach (ProfileMember member in profile.ProfileMembers.ToArray())
                {
                    if (member.FreeBusyHash != null && member.FreeBusyHash.Length > 0)
                    {
                        if (member.FreeBusyDataFileName != null && !System.IO.File.Exists(member.FreeBusyDataFileName))
                        {
                            member.FreeBusyHash = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves a member only when the target is a different group object. The store's instance,
        /// or a fresh copy from GetProfileMember, is added to the new group;
        /// ClearDupeProfileMembers then removes the same e-mail pair from every differently named
        /// group. Moving a member from "Work" to "Family" adds it to Family and drops it from Work.
        /// </summary>
        public void SetMembersProfile(Profile newProfile, ProfileMember memberToMove)
        {
            Profile oldProfile = GetGroupForAttendee(memberToMove);
            if (oldProfile != newProfile)
            {
                ProfileMember member = _userDataProvider.AttendeeUpdater.GetProfileMember(memberToMove);
                // A group that has never held members may have no member collection yet.
                if (newProfile.ProfileMembers == null)
                {
                    newProfile.ProfileMembers = new ProfileMemberCollection();
                }
                newProfile.ProfileMembers.Add(member);
                member.MembershipChanged = true;
                ClearDupeProfileMembers(newProfile);
                DoAttendeeUpdated(memberToMove);
            }
        }
        
        /// <summary>
        /// Acknowledges a rejection by marking the member Deleted with IgnoreClean set. If no local
        /// member exists, a Deleted record is added to the default group so the deletion still has
        /// something to carry it; AttendeeDeleted fires either way.
        /// </summary>
        public void AckRejection(ProfileMember attendeeRequest)
        {
            ProfileMember userFreeBusyRequestItem = GetFreeBusyRequestItemByEmail(attendeeRequest);
            if (userFreeBusyRequestItem == null)
            {
                userFreeBusyRequestItem = new ProfileMember();
                userFreeBusyRequestItem.FriendUserName = attendeeRequest.FriendUserName;
                userFreeBusyRequestItem.FriendEmailAddress = attendeeRequest.FriendEmailAddress;
                userFreeBusyRequestItem.UserEmailAddress = attendeeRequest.UserEmailAddress;
                userFreeBusyRequestItem.RelationshipStatus = RelationshipStatus.Deleted;
                userFreeBusyRequestItem.RelationshipChanged = true;
                userFreeBusyRequestItem.IgnoreClean = true; //We just want it to die already, don't synch it..
                DataStore.GroupCollection.GetDefualtProfile().ProfileMembers.Add(userFreeBusyRequestItem);
            }
            else
            {
                userFreeBusyRequestItem.RelationshipStatus = RelationshipStatus.Deleted;
                userFreeBusyRequestItem.RelationshipChanged = true;
                userFreeBusyRequestItem.IgnoreClean = true; //We just want it to die already, don't synch it..
            }
            DoAttendeeDeleted(userFreeBusyRequestItem);
        }

        /// <summary>
        /// Returns true when a member was created, its status changed or new free/busy data
        /// arrived. Free/busy is taken only for Normal members, only when the server sent blocks
        /// and only when the hash differs; an equal hash means no file is written.
        /// </summary>
        private bool CreateOrUpdateAttendee(Profile profile, ProfileMember response)
        {
            bool attendeeChanged = false;
            ProfileMember userFreeBusyRequestItem = GetFreeBusyRequestItemByEmail(response);
            if (userFreeBusyRequestItem == null)
            {
                userFreeBusyRequestItem = new ProfileMember();
                userFreeBusyRequestItem.FriendUserName = response.FriendUserName;
                userFreeBusyRequestItem.FriendEmailAddress = response.FriendEmailAddress;
                userFreeBusyRequestItem.LastUpdatedDate = response.LastUpdatedDate;
                profile.ProfileMembers.Add(userFreeBusyRequestItem);
                attendeeChanged = true;
            }
            userFreeBusyRequestItem.FriendUserName = response.FriendUserName;
            userFreeBusyRequestItem.LastUpdatedDate = response.LastUpdatedDate;
            userFreeBusyRequestItem.UserEmailAddress = response.UserEmailAddress;
            if (userFreeBusyRequestItem.RelationshipStatus != response.RelationshipStatus)
            {
                userFreeBusyRequestItem.RelationshipStatus = response.RelationshipStatus;
                attendeeChanged = true;
            }
            if (userFreeBusyRequestItem.RelationshipStatus == RelationshipStatus.Normal)
            {
                if (response.FreeBusyBlocks != null)
                {
                    if (response.FreeBusyHash != userFreeBusyRequestItem.FreeBusyHash)
                    {
                        UpdateFreeBusyBlocks(userFreeBusyRequestItem, response);
                        attendeeChanged = true;
                    }
                }
            }
            return attendeeChanged;
        }


        /// <summary>
        /// Compares both addresses case-insensitively and returns the first group holding the pair,
        /// or null.
        /// </summary>
        public Profile GetGroupForAttendee(ProfileMember attendee)
        {
            foreach (Profile profile in DataStore.GroupCollection.ToArray())
            {
                foreach (ProfileMember member in profile.ProfileMembers.ToArray())
                {
                    if (member.FriendEmailAddress.ToLower() == attendee.FriendEmailAddress.ToLower()
                            && member.UserEmailAddress.ToLower() == attendee.UserEmailAddress.ToLower())
                    {
                        return profile;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike GetGroupForAttendee, never returns null: with no match it returns a new
        /// ProfileMember built from the argument, which belongs to no group until a caller adds it.
        /// </summary>
        public ProfileMember GetProfileMember(ProfileMember attendee)
        {
            foreach (Profile profile in DataStore.GroupCollection.ToArray())
            {
                foreach (ProfileMember member in profile.ProfileMembers.ToArray())
                {
                    if (member.FriendEmailAddress.ToLower() == attendee.FriendEmailAddress.ToLower()
                            && member.UserEmailAddress.ToLower() == attendee.UserEmailAddress.ToLower())
                    {
                        return member;
                    }
                }
            }
            return new ProfileMember(attendee);
        }

        /// <summary>
        /// Removes from every other group any member whose e-mail pair also appears in this group.
        /// Groups are told apart by Name, so another group object with the same name is left alone.
        /// </summary>
        public void ClearDupeProfileMembers(Profile profile)
        {
            foreach(Profile p in DataStore.GroupCollection.ToArray())
            {
                if(profile.Name != p.Name)
                {
                    foreach (ProfileMember pm in profile.ProfileMembers.ToArray())
                    {
                        foreach (ProfileMember member in p.ProfileMembers.ToArray())
                        {
                            if (pm.FriendEmailAddress.ToLower() == member.FriendEmailAddress.ToLower()
                                    && pm.UserEmailAddress.ToLower() == member.UserEmailAddress.ToLower())
                            {
                                p.ProfileMembers.Remove(member);
                            }
                        }
                    }   
                }
            }
        }

        /// <summary>
        /// Adds a group the store lacks or refreshes the matching one, then merges its members and
        /// removes duplicates in other groups. A new group is cloned with member hashes reset so
        /// its free/busy files are written afresh. An existing group keeps its name when it is the
        /// default and raises GroupUpdated only if it is now dirty.
        /// </summary>
        private void CreateOrUpdateGroup(Profile profile)
        {
            Profile localProfile = GetGroup(profile);
            if (localProfile == null)
            {
                localProfile = profile.Clone();
                localProfile.ResetProfileMemberBlockHash();
                DataStore.GroupCollection.Add(localProfile);
                ProcessFreeBusyAttendeeResponse(localProfile , profile);
                ClearDupeProfileMembers(localProfile);
                DoGroupAdded(localProfile);
            }
            else
            {
                if (!profile.IsDefault)
                {
                    localProfile.Name = profile.Name;
                }
                localProfile.Id = profile.Id;
                localProfile.ProfileRecurrences = profile.ProfileRecurrences; 
                localProfile.LastUpdatedDate = profile.LastUpdatedDate;
                localProfile.IsDst = profile.IsDst;
                localProfile.TimeZone = profile.TimeZone;
                ProcessFreeBusyAttendeeResponse(localProfile, profile);
                ClearDupeProfileMembers(localProfile);
                if (localProfile.Dirty)
                {
                    DoGroupUpdated(localProfile);
                }
            }
        }

        /// <summary>
        /// Writes the remote free/busy data to a file in the local storage directory before copying
        /// range, blocks, hash and the new file name onto the local member.
        /// </summary>
        private void UpdateFreeBusyBlocks(ProfileMember localMember , ProfileMember remoteMember)
        {
            FreeBusyWriter writer = new FreeBusyWriter(remoteMember);
            string fileName = writer.ToFile(_userDataProvider.LocalDataStorage.DirectoryName);
            localMember.RangeStart = remoteMember.RangeStart;
            localMember.RangeStop = remoteMember.RangeStop;
            localMember.FreeBusyBlocks = remoteMember.FreeBusyBlocks;
            localMember.FreeBusyHash = remoteMember.FreeBusyHash;
            localMember.FreeBusyDataFileName = fileName;
        }

        private ProfileMember GetFreeBusyRequestItemByEmail(ProfileMember member)
        {
            if (member != null)
            {
                return DataStore.GroupCollection.GetProfileMember(member.FriendEmailAddress, member.UserEmailAddress);
            }
            return null;
        }

        /// <summary>
        /// A default group from the server always maps to the local default group, whatever its Id;
        /// other groups are found with IsMatch, or null.
        /// </summary>
        public Profile GetGroup(Profile profile)
        {
            if (profile.IsDefault)
            {
                return DataStore.GroupCollection.GetDefualtProfile();
            }
            foreach (Profile localProfile in DataStore.GroupCollection.ToArray())
            {
                if (localProfile.IsMatch(profile))
                {
                    return localProfile;
                }
            }
            return null;
        }

        /// <summary>
        /// Handles the other side deleting the relationship: cached free/busy data and its file are
        /// dropped, and the member becomes FriendDeleted. Returns true when the status changed or a
        /// Deleted placeholder was created, and false when the member was already Deleted or
        /// FriendDeleted.
        /// </summary>
        private bool FriendDeletedAttendee(ProfileMember snapshot)
        {
            ProfileMember userFreeBusyRequestItem = GetFreeBusyRequestItemByEmail(snapshot);
            if (userFreeBusyRequestItem != null)
            {
                userFreeBusyRequestItem.FreeBusyBlocks = null;
                userFreeBusyRequestItem.FreeBusyHash = "";
                try
                {
                    // Any failure deleting the cached file, such as a null path, is swallowed, and
                    // the member update still goes ahead.
                    System.IO.File.Delete(userFreeBusyRequestItem.FreeBusyDataFileName);
                }
                catch
                {
                    //Who cares.  If it exists we won't be able to get things...
                }
                if (userFreeBusyRequestItem.RelationshipStatus == RelationshipStatus.Deleted)
                {
                    return false;
                }
                if (userFreeBusyRequestItem.RelationshipStatus != RelationshipStatus.FriendDeleted)
                {
                    userFreeBusyRequestItem.RelationshipStatus = RelationshipStatus.FriendDeleted;
                    userFreeBusyRequestItem.RelationshipChanged = true;
                    userFreeBusyRequestItem.IgnoreClean = true; //We just want it to die already, don't synch it..
                    return true;
                }
            }
            else
            {
                // No local member exists, so a Deleted record is added to the default group
                // instead of a FriendDeleted one.
                userFreeBusyRequestItem = new ProfileMember();
                userFreeBusyRequestItem.FriendUserName = snapshot.FriendUserName;
                userFreeBusyRequestItem.FriendEmailAddress = snapshot.FriendEmailAddress;
                userFreeBusyRequestItem.UserEmailAddress = snapshot.UserEmailAddress;
                userFreeBusyRequestItem.RelationshipStatus = RelationshipStatus.Deleted;
                userFreeBusyRequestItem.RelationshipChanged = true;
                userFreeBusyRequestItem.IgnoreClean = true; //We just want it to die already, don't synch it..
                DataStore.GroupCollection.GetDefualtProfile().ProfileMembers.Add(userFreeBusyRequestItem);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The cached file is deleted only if it exists, then the member is removed from the given
        /// group and AttendeeDeleted fires.
        /// </summary>
        private void DeleteAttendee(Profile profile, ProfileMember attendee)
        {
            if (System.IO.File.Exists(attendee.FreeBusyDataFileName))
            {
                System.IO.File.Delete(attendee.FreeBusyDataFileName);
            }
            profile.ProfileMembers.Remove(attendee);
            DoAttendeeDeleted(attendee);
        }

        /// <summary>
        /// Copies the server's status and both request messages onto the matching local member;
        /// nothing happens when there is no match.
        /// </summary>
        private void UpdateAttendeeAdditionInfo(ProfileMember serverAttendee)
        {
            ProfileMember attendee = GetFreeBusyRequestItemByEmail(serverAttendee);
            if (attendee != null)
            {
                attendee.RelationshipStatus = serverAttendee.RelationshipStatus;
                attendee.AdditionRequestMessage = serverAttendee.AdditionRequestMessage;
                attendee.AdditionResponseMessage = serverAttendee.AdditionResponseMessage;
            }
        }


        /// <summary>
        /// A member already marked Deleted keeps that status, so a rejection that AckRejection has
        /// already handled does not come back as ReceiveRejection.
        /// </summary>
        private void ProcessRejectResponse(ProfileMember serverAttendee)
        {
            ProfileMember attendee = GetFreeBusyRequestItemByEmail(serverAttendee);
            if (attendee != null)
            {
                if (attendee.RelationshipStatus != RelationshipStatus.Deleted)
                {
                    attendee.RelationshipStatus = RelationshipStatus.ReceiveRejection;
                    attendee.AdditionResponseMessage = serverAttendee.AdditionResponseMessage;
                }
            }
        }

        /// <summary>
        /// Handles an incoming request from the server. Ended or declined relationships are flagged
        /// for sending but keep their status. An outgoing request, connection or friend deletion
        /// turns into AddAccepted. Unknown members are added to the group as a copy of the server's
        /// data. Statuses not listed return false.
        /// </summary>
        private bool AddRequestedAttendee(Profile profile, ProfileMember serverAttendee)
        {
            ProfileMember localAttendee = GetFreeBusyRequestItemByEmail(serverAttendee);
            if (localAttendee != null)
            {
                localAttendee.LastUpdatedDate = serverAttendee.LastUpdatedDate;
                switch (localAttendee.RelationshipStatus)
                {
                    case RelationshipStatus.AddAccepted:
                    case RelationshipStatus.AddIgnored:
                    case RelationshipStatus.SendRejection:
                    case RelationshipStatus.ReceiveRejection:
                    case RelationshipStatus.Deleted:
                        localAttendee.RelationshipChanged = true;
                        localAttendee.MembershipChanged = true;
                        localAttendee.IgnoreClean = true; //We just want it to die already, don't synch it..
                        break;
                    case RelationshipStatus.ReceiveRequest:
                        localAttendee.RelationshipChanged = true;
                        localAttendee.MembershipChanged = true;
                        localAttendee.IgnoreClean = true; //We just want it to die already, don't synch it..
                        return true;
                    case RelationshipStatus.SendRequest:
                    case RelationshipStatus.Normal:
                    case RelationshipStatus.FriendDeleted:
                    case RelationshipStatus.SendRequestAck:
                        localAttendee.RelationshipStatus = RelationshipStatus.AddAccepted;
                        localAttendee.RelationshipChanged = true;
                        localAttendee.MembershipChanged = true;
                        localAttendee.IgnoreClean = true; //We just want it to die already, don't synch it..
                        return true;
                }
                return false;
            }
            else
            {
                ProfileMember commonData = new ProfileMember(serverAttendee);                
                profile.ProfileMembers.Add(commonData);
                return true;
            }
        }

        /// <summary>
        /// Deletes members in the listed statuses whose e-mail pair is missing from the server's
        /// list for this group. SendRequest is not listed, so such members stay even when the
        /// server's list lacks them.
        /// </summary>
        private bool ProcessDeletions(Profile oldProfile, Profile newProfile)
        {
            bool updated = false;
            
            foreach (ProfileMember member in oldProfile.ProfileMembers.ToArray())
            {
                switch (member.RelationshipStatus)
                {
                    case RelationshipStatus.AddAccepted:
                    case RelationshipStatus.AddIgnored:
                    case RelationshipStatus.SendRejection:
                    case RelationshipStatus.ReceiveRejection:
                    case RelationshipStatus.ReceiveRequest:
                    case RelationshipStatus.Deleted:
                    case RelationshipStatus.Normal:
                    case RelationshipStatus.FriendDeleted:
                    case RelationshipStatus.SendRequestAck:
                        if (IsInAttendeeResponseCollection(member, newProfile.ProfileMembers) == false)
                        {
                            DeleteAttendee(oldProfile, member );
                            updated = true;
                        }
                        break;
                }
            }
            return updated;
        }

        /// <summary>
        /// Removes non-default local groups whose exact Name is not in the server's list and raises
        /// GroupDeleted for each; a local "Gym" absent from the reply is removed. Removal happens
        /// after the scan, so the store is not changed mid-walk.
        /// </summary>
        private void ProcessProfileDeletions(ProfileCollection col)
        {
            ProfileCollection removedCollection = new ProfileCollection();
            foreach (Profile profile in DataStore.GroupCollection.ToArray())
            {
                if (profile.IsDefault == false && IsInUserProflieCollection(profile, col) == false )
                {
                    removedCollection.Add(profile);
                }
            }
            foreach (Profile p in removedCollection)
            {
                DataStore.GroupCollection.Remove(p);
                DoGroupDeleted(p);
            }
        }

        /// <summary>
        /// Matches on the case-insensitive pair of friend and user address, the same key used
        /// throughout the member lookups.
        /// </summary>
        private bool IsInAttendeeResponseCollection(ProfileMember attendee, ProfileMemberCollection responses)
        {
            foreach (ProfileMember response in responses)
            {
                if (response.FriendEmailAddress.ToLower() == attendee.FriendEmailAddress.ToLower()
                        && response.UserEmailAddress.ToLower() == attendee.UserEmailAddress.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Groups are matched by exact, case-sensitive Name here, not by Id.
        /// </summary>
        private bool IsInUserProflieCollection(Profile profile, ProfileCollection col)
        {
            foreach (Profile p in col)
            {
                if (p.Name == profile.Name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each server group is merged on its own, so one failing group is logged and the rest
        /// still go through; deletions run only after all merges.
        /// </summary>
        private void ProcessAttendeeProfileUpdates(ProfileCollection col)
        {
            if (col != null)
            {
                foreach (Profile p in col)
                {
                    try
                    {
                        CreateOrUpdateGroup(p);
                    }
                    catch (Exception e)
                    {
                        new ExceptionLogger(e);
                    }
                }
                ProcessProfileDeletions(col);
            }
        }

        /// <summary>
        /// Dispatches each server member by its status and logs any failure per member. It then
        /// deletes local members the server no longer lists for this group. Notifications carry the
        /// server's member object rather than the local one, and AddAccepted, AddIgnored and
        /// SendRejection are left untouched.
        /// </summary>
        private void ProcessFreeBusyAttendeeResponse(Profile oldProfile, Profile profile)
        {
            if (profile != null)
            {
                foreach (ProfileMember response in profile.ProfileMembers.ToArray())
                {
                    try
                    {
                        switch (response.RelationshipStatus)
                        {
                            case RelationshipStatus.SendRequestAck:
                                if(CreateOrUpdateAttendee(oldProfile, response))
                                {
                                    DoAttendeeUpdated(response);
                                }
                                break;
                            case RelationshipStatus.Normal:
                                if (CreateOrUpdateAttendee(oldProfile , response))
                                {
                                    DoAttendeeUpdated(response);
                                }
                                break;
                            case RelationshipStatus.FriendDeleted:
                                if (FriendDeletedAttendee(response))
                                {
                                    DoAttendeeUpdated(response);
                                }
                                break;
                            case RelationshipStatus.ReceiveRejection:
                                ProcessRejectResponse(response);
                                break;
                            case RelationshipStatus.ReceiveRequest:
                                AddRequestedAttendee(oldProfile, response);
                                break;
                            case RelationshipStatus.AddAccepted:
                            case RelationshipStatus.AddIgnored:
                            case RelationshipStatus.SendRejection:
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        new ExceptionLogger(e);
                    }
                }
            }
            // Runs even when the server group is null.
            ProcessDeletions(oldProfile,profile);
        }
    }
}

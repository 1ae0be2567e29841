/*
 * Invitations between two accounts through the stand-in server, each side syncing through its own
 * AttendeeUpdate: the invitee answers Accept (AddUser, inviting back), Reject or Later as
 * AttendeeAdditionRequestForm does; the inviter is told of a rejection; an accepted contact's busy
 * time arrives and is written as <email>.vfb; a removed contact leaves both sides.
 */
using System;
using System.IO;
using FreeBusyLib.Data;
using FreeBusyLib.Service;
using Xunit;

namespace ZalbeZa.Tests.Server
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts from a fresh pair of
    /// accounts. At that point Anna's invitation to Ben has already been sent and received. Each
    /// Sync is one heartbeat followed by calendar, e-mail and group updates. The side that made a
    /// change syncs first, then the other side syncs to pick it up. Checks made without a sync in
    /// between therefore see only the local state.
    /// </summary>
    [Collection("StandInServer")]
    public class InvitationTests
    {
        readonly Client _anna;
        readonly Client _ben;

        /// <summary>
        /// Anna invites Ben; Ben has a calendar with one busy hour uploaded.
        /// </summary>
        public InvitationTests(ServerFixture fixture)
        {
            _anna = fixture.SignUp("anna");
            _ben = fixture.SignUp("ben");
            UserCalendar calendar = _ben.UserDataStore.UserCalendarCollection.Add();
            calendar.CalendarName = "Ben's";
            FixedCalendar source = new FixedCalendar();
            source.Data = new FreeBusyData(DateTime.Today, DateTime.Today.AddDays(7));
            source.Data.AddFreeBusyBlock(DateTime.Today.AddHours(13), DateTime.Today.AddHours(14));
            calendar.Provider = source;
            // Ben syncs before any invitation exists, so his busy hour from 13:00 to 14:00 is
            // already on the server when Anna later gets access to it.
            _ben.Sync();
            // The invitation goes into Anna's default group and is sent from her own address.
            // Anna's sync sends it, then Ben's sync receives it.
            _anna.Updater.AddUser(_ben.Email, "Share with me?", _anna.Groups.GetDefualtProfile(), _anna.Email);
            _anna.Sync();
            _ben.Sync();
        }

        [Fact]
        public void Invite_ReachesTheInviteeWithItsMessage()
        {
            // After both syncs, the inviter holds the acknowledged state and the invitee holds a
            // pending request.
            Assert.Equal(RelationshipStatus.SendRequestAck, _anna.Member(_ben).RelationshipStatus);
            Assert.Equal(RelationshipStatus.ReceiveRequest, _ben.Member(_anna).RelationshipStatus);
            Assert.Equal("Share with me?", _ben.Updater.GetNextAttendeeAddition().AdditionRequestMessage);
        }

        [Fact]
        public void Accept_MakesBothNormalAndBringsTheBusyTimeAndVfb()
        {
            // Accepting is done by inviting back. Ben syncs first, then Anna, so each side can see
            // the other's answer.
            _ben.Updater.AddUser(_anna.Email, "", _ben.Groups.GetDefualtProfile(), _ben.Email);
            _ben.Sync();
            _anna.Sync();

            ProfileMember ben = _anna.Member(_ben);
            Assert.Equal(RelationshipStatus.Normal, ben.RelationshipStatus);
            Assert.Equal(RelationshipStatus.Normal, _ben.Member(_anna).RelationshipStatus);
            // Ben's one busy block from 13:00 to 14:00 arrives on Anna's side as the first block.
            Assert.Equal(DateTime.Today.AddHours(13), ben.FreeBusyBlocks[0].Start);
            // The busy-time file is named after the contact's e-mail and is placed in Anna's own
            // storage folder.
            Assert.Equal(Path.Combine(_anna.LocalDataStorage.DirectoryName, _ben.Email + ".vfb"), ben.FreeBusyDataFileName);
            Assert.Contains("FREEBUSY", File.ReadAllText(ben.FreeBusyDataFileName));
        }

        [Fact]
        public void Reject_TellsTheInviterWithTheNote()
        {
            // These three steps record a rejection: the note, the changed flag that makes Sync
            // send it, and the SendRejection status.
            ProfileMember anna = _ben.Member(_anna);
            anna.AdditionResponseMessage = "Not now";
            anna.RelationshipChanged = true;
            anna.RelationshipStatus = RelationshipStatus.SendRejection;
            _ben.Sync();
            _anna.Sync();

            // Once Ben's sync has sent the rejection, Ben's entry for Anna is gone. Anna's entry
            // keeps the note and is reported as a waiting rejection.
            Assert.Null(_ben.Member(_anna));
            Assert.Equal(RelationshipStatus.ReceiveRejection, _anna.Member(_ben).RelationshipStatus);
            Assert.Equal("Not now", _anna.Member(_ben).AdditionResponseMessage);
            Assert.True(_anna.Updater.AttendeeRejectWaiting());

            // After the acknowledgement the test runs two passes before checking that Anna's entry
            // is removed.
            _anna.Updater.AckRejection(_anna.Member(_ben));
            _anna.Sync();
            _anna.Sync();
            Assert.Null(_anna.Member(_ben));
        }

        [Fact]
        public void InviteAgain_AfterRejectionMovesIntoAGroupWithoutMembers()
        {
            // The rejection is set locally, with no sync. The new group has no members yet.
            _anna.Member(_ben).RelationshipStatus = RelationshipStatus.ReceiveRejection;
            Profile team = new Profile();
            team.Name = "Team";
            _anna.Groups.Add(team);
            // Makes the provider hand out _anna.Updater, so that code reaching the updater through
            // the provider gets this same instance.
            _anna.HandOutUpdater();

            _anna.Updater.AddUser(_ben.Email, "Again?", team, _anna.Email);

            Assert.Same(team, _anna.Updater.GetGroupForAttendee(_anna.Member(_ben)));
            // With no sync since AddUser, the member is back in SendRequest, not yet acknowledged.
            Assert.Equal(RelationshipStatus.SendRequest, _anna.Member(_ben).RelationshipStatus);
        }

        [Fact]
        public void Later_KeepsTheRequestWaitingOnBothSides()
        {
            // "Later" is stored as the remind-me time. Setting it to now hides Ben's pending
            // request without changing either side's status.
            _ben.UserDataStore.UserSettings.LastRemindMeLaterTime = DateTime.Now;
            _ben.Sync();
            _anna.Sync();

            Assert.False(_ben.Updater.AttendeeRequestWaiting());
            Assert.Equal(RelationshipStatus.ReceiveRequest, _ben.Member(_anna).RelationshipStatus);
            Assert.Equal(RelationshipStatus.SendRequestAck, _anna.Member(_ben).RelationshipStatus);
        }

        [Fact]
        public void RemoveContact_LeavesBothSides()
        {
            // The two first become normal contacts, as in the accept test.
            _ben.Updater.AddUser(_anna.Email, "", _ben.Groups.GetDefualtProfile(), _ben.Email);
            _ben.Sync();
            _anna.Sync();

            new ProfileMemberDeleter(_anna, _anna.Updater, _ben.Email, _anna.Email).Delete();
            _anna.Sync();
            _ben.Sync();

            // Anna's entry goes at once. Ben first sees FriendDeleted, and the entry is gone after
            // two more passes of his own.
            Assert.Null(_anna.Member(_ben));
            Assert.Equal(RelationshipStatus.FriendDeleted, _ben.Member(_anna).RelationshipStatus);
            _ben.Sync();
            _ben.Sync();
            Assert.Null(_ben.Member(_anna));
        }
    }
}

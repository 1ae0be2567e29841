/*
 * The background sync against the stand-in server, through AttendeeUpdate as the worker calls it:
 * calendars up (server ids matched by LocalId), e-mail addresses down, and new and removed groups
 * reaching the server (seen by a second copy of the program signed in to the same account); the
 * local calendars' refresh, and the worker's pause after a failing pass.
 */
using System;
using System.Threading;
using FreeBusyLib.Data;
using FreeBusyLib.Service;
using Xunit;

namespace ZalbeZa.Tests.Server
{
    /// <summary>
    /// Tests in the same xUnit collection don't run in parallel with each other, so these server
    /// tests run one at a time.
    /// </summary>
    [Collection("StandInServer")]
    public class SyncTests
    {
        readonly ServerFixture _fixture;

        public SyncTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void Sync_UploadsCalendarsAndPullsAddresses()
        {
            Client client = _fixture.SignUp("erin");
            UserCalendar calendar = client.UserDataStore.UserCalendarCollection.Add();
            calendar.CalendarName = "Work";
            FixedCalendar source = new FixedCalendar();
            source.Data = new FreeBusyData(DateTime.Today, DateTime.Today.AddDays(7));
            source.Data.AddFreeBusyBlock(DateTime.Today.AddHours(9), DateTime.Today.AddHours(10));
            calendar.Provider = source;

            client.Sync();

            // A server id above zero shows the calendar was uploaded. The e-mail checks show the
            // account's address came down with an id.
            Assert.True(calendar.Id > 0);
            Assert.Equal(client.Email, ((UserEmail)client.UserDataStore.UserEmailCollection[0]).EmailAddress);
            Assert.True(((UserEmail)client.UserDataStore.UserEmailCollection[0]).Id > 0);
            // A second Client signed in with the same e-mail and password can only see what the
            // first one's Sync put on the server.
            Client other = new Client(client.Email, client.UserDataStore.User.Password);
            other.Sync();
            UserCalendar copy = (UserCalendar)other.UserDataStore.UserCalendarCollection[0];
            Assert.Equal("Work", copy.CalendarName);
            // The same Id on both sides shows the server's calendar was matched to the local one.
            // The count of 1 is the single 9–10 o'clock block from the source.
            Assert.Equal(calendar.Id, copy.Id);
            Assert.Equal(1, copy.FreeBusyBlocks.Count);
        }

        [Fact]
        public void Sync_NewAndRemovedGroupsReachTheServer()
        {
            Client client = _fixture.SignUp("finn");
            // NextClientGroupId gives the new group an id before the server has assigned one; the
            // check that Id is above zero shows Sync replaced it.
            Profile group = new Profile(client.Groups.NextClientGroupId());
            group.Name = "Team";
            client.Groups.Add(group);
            client.Sync();
            Assert.True(group.Id > 0);
            Client other = new Client(client.Email, client.UserDataStore.User.Password);
            other.Sync();
            // Two groups means the new "Team" group plus the default profile, which is checked
            // again after the delete.
            Assert.Equal(2, other.Groups.Count);

            // The delete reaches the server only through the next client.Sync, so that call must
            // come before other.Sync.
            new UserProfileDeleter(client, client.Updater, group).Delete();
            client.Sync();
            other.Sync();

            Assert.Single(other.Groups);
            Assert.True(other.Groups.GetDefualtProfile().Id > 0);
        }

        [Fact]
        public void LocalRefresh_SkipsACalendarWithNoDataAndReadsTheRest()
        {
            Client client = new Client("gail@example.org", "secret");
            // This first calendar's provider has no Data. The refresh must get past it, or the
            // "work" calendar below would never be read.
            client.UserDataStore.UserCalendarCollection.Add().Provider = new FixedCalendar();
            UserCalendar work = client.UserDataStore.UserCalendarCollection.Add();
            FixedCalendar source = new FixedCalendar();
            source.Data = new FreeBusyData(DateTime.Today, DateTime.Today.AddDays(7));
            source.Data.AddFreeBusyBlock(DateTime.Today.AddHours(9), DateTime.Today.AddHours(10));
            work.Provider = source;

            client.Updater.UpdateLocalUserCalendars();

            // NeedsServerUpdate is set because fresh local data was read, so the next Sync will
            // upload it.
            Assert.True(work.NeedsServerUpdate);
            Assert.Equal(DateTime.Today.AddHours(9), work.FreeBusyBlocks[0].Start);
        }

        [Fact]
        public void Worker_SleepsAfterAPassThatFails()
        {
            Client client = new Client("hugo@example.org", "secret");
            client.UserDataStore.User.Validated = false;
            FailingCalendar failing = new FailingCalendar();
            client.UserDataStore.UserCalendarCollection.Add().Provider = failing;
            ZalbeZaWorkerThread worker = new ZalbeZaWorkerThread(client, client.Updater);
            Thread thread = new Thread(worker.ThreadStart);
            thread.Start();
            // The worker runs for about a second. With CanPublish failing every pass, only one or
            // two calls show that it paused after the first failure rather than retrying at once.
            Thread.Sleep(1000);
            worker.Kill();
            // Interrupt wakes the thread if it is sleeping or waiting. Join returns true only if
            // the worker ends within five seconds of Kill.
            thread.Interrupt();
            Assert.True(thread.Join(5000));
            Assert.InRange(failing.Calls, 1, 2);
        }

        /// <summary>
        /// [Serializable] isn't inherited from FixedCalendar, so this subclass needs its own
        /// attribute.
        /// </summary>
        [Serializable]
        public class FailingCalendar : FixedCalendar
        {
            public int Calls;
            /// <summary>
            /// Calls is increased before the throw, so every call is counted even though it fails.
            /// </summary>
            public override bool CanPublish() { Calls++; throw new InvalidOperationException("no calendar"); }
        }
    }
}

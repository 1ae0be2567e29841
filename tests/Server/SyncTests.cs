/*
 * The background sync against the stand-in server, through AttendeeUpdate as the worker calls it:
 * calendars up (server ids matched by LocalId), e-mail addresses down, and new and removed groups
 * reaching the server (seen by a second copy of the program signed in to the same account).
 */
using System;
using FreeBusyLib.Data;
using FreeBusyLib.Service;
using Xunit;

namespace ZalbeZa.Tests.Server
{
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

            Assert.True(calendar.Id > 0);
            Assert.Equal(client.Email, ((UserEmail)client.UserDataStore.UserEmailCollection[0]).EmailAddress);
            Assert.True(((UserEmail)client.UserDataStore.UserEmailCollection[0]).Id > 0);
            Client other = new Client(client.Email, client.UserDataStore.User.Password);
            other.Sync();
            UserCalendar copy = (UserCalendar)other.UserDataStore.UserCalendarCollection[0];
            Assert.Equal("Work", copy.CalendarName);
            Assert.Equal(calendar.Id, copy.Id);
            Assert.Equal(1, copy.FreeBusyBlocks.Count);
        }

        [Fact]
        public void Sync_NewAndRemovedGroupsReachTheServer()
        {
            Client client = _fixture.SignUp("finn");
            Profile group = new Profile(client.Groups.NextClientGroupId());
            group.Name = "Team";
            client.Groups.Add(group);
            client.Sync();
            Assert.True(group.Id > 0);
            Client other = new Client(client.Email, client.UserDataStore.User.Password);
            other.Sync();
            Assert.Equal(2, other.Groups.Count);

            new UserProfileDeleter(client, client.Updater, group).Delete();
            client.Sync();
            other.Sync();

            Assert.Single(other.Groups);
            Assert.True(other.Groups.GetDefualtProfile().Id > 0);
        }
    }
}

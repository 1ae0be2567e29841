/*
 * Shared parts of the stand-in server tests: one server on 127.0.0.1:18765 (the URLs of
 * tests/App.config) for every class in the "StandInServer" collection, and Client, one signed-in
 * copy of the program: its own user store folder, a FreeBusyUserDataProvider over it and an
 * AttendeeUpdate bound to that provider (the updater is otherwise a process-wide singleton).
 */
using System;
using System.IO;
using System.Reflection;
using FreeBusyLib.Data;
using FreeBusyLib.Proxy;
using FreeBusyLib.Service;
using Xunit;
using ZalbeZa.StandIn;

namespace ZalbeZa.Tests.Server
{
    public class ServerFixture : IDisposable
    {
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
        public StandInServer Server;
        const string Prefix = "http://127.0.0.1:18765/FreeBusyService/";

        public ServerFixture()
        {
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(Path.Combine(DataFolder, "accounts.txt"), "# e-mail password name\nanna@example.org  secret1  Anna Example\n");
            Server = new StandInServer(Prefix, DataFolder);
            Server.Start();
        }

        /// <summary>
        /// Stops the server, lets a change be made to its data folder, and starts a new server that reads it.
        /// </summary>
        public void Restart(Action changeData)
        {
            Server.Stop();
            changeData();
            Server = new StandInServer(Prefix, DataFolder);
            Server.Start();
        }

        public void Dispose()
        {
            Server.Stop();
            Directory.Delete(DataFolder, true);
        }

        /// <summary>
        /// A new account made the way a new user gets one: RequestActivation, then the password from the mail.
        /// </summary>
        public Client SignUp(string name)
        {
            string email = name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org";
            Assert.Equal(ServiceStatusCode.OK, new FreeBusyService().RequestActivation(name, email).Status);
            return new Client(email, MailedPassword(email));
        }

        public string MailedPassword(string email)
        {
            string mail = File.ReadAllText(Path.Combine(DataFolder, "outbox", email + ".txt"));
            return mail.Substring(mail.IndexOf("Password: ") + 10).Trim();
        }
    }

    [CollectionDefinition("StandInServer")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    public class Client : FreeBusyUserDataProvider
    {
        public readonly AttendeeUpdate Updater;

        public Client(string email, string password)
        {
            _lds = new LocalDataStorage(Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N")), "ZalbeZaViewer.dat");
            Directory.CreateDirectory(_lds.DirectoryName);
            _userDataStore = _lds.DataStore;
            _userDataStore.User.Email = email;
            _userDataStore.User.Password = password;
            _userDataStore.User.Validated = true;
            Updater = (AttendeeUpdate)Activator.CreateInstance(typeof(AttendeeUpdate), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this }, null);
        }

        /// <summary>
        /// Makes this client's updater the one the provider hands out (AttendeeUpdater), as in the program.
        /// </summary>
        public void HandOutUpdater()
        {
            _attendeeUpdater = Updater;
        }

        public string Email
        {
            get { return UserDataStore.User.Email; }
        }

        public ProfileCollection Groups
        {
            get { return UserDataStore.GroupCollection; }
        }

        public override FreeBusyData GetAttendeeResponse()
        {
            return null;
        }

        /// <summary>
        /// One pass of the worker: heartbeat, then calendars, e-mail addresses and groups.
        /// </summary>
        public void Sync()
        {
            Assert.True(Updater.Heartbeat());
            Updater.UpdateUserCalendars();
            Updater.UpdateUserEmail();
            Updater.UpdateProfile();
        }

        public ProfileMember Member(Client friend)
        {
            return Groups.GetProfileMember(friend.Email, Email);
        }
    }

    /// <summary>
    /// A calendar source with fixed busy blocks.
    /// </summary>
    [Serializable]
    public class FixedCalendar : CalendarProvider
    {
        public FreeBusyData Data;

        public override FreeBusyData GetFreeBusyData(int cacheMinutes) { return Data; }
        public override CalendarProvider Clone() { return this; }
        public override bool CanPublish() { return true; }
        public override void ResetCacheTime() { }
    }
}

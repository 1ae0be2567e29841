/*
 * The contact groups' default group and client ids, the user store saved to ZalbeZaViewer.dat and
 * read back through LocalDataStorage (with the .bak fallback), the user's service-level checks and
 * what clones and copies of profiles and free/busy data keep.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using FreeBusyLib.Data;
using FreeBusyLib.Service;
using Xunit;

namespace ZalbeZa.Tests.Core
{
    public class GroupsAndStoreTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Only tests that go through LocalDataStorage leave anything in _dir, so Dispose
            // checks that it exists before deleting it.
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        [Fact]
        public void DefaultGroupIsCreatedOnceAndFindsItsMembers()
        {
            var groups = new ProfileCollection();
            // The first call creates the default group, named "My Contacts"; later calls return
            // that same instance without adding a second one.
            Profile first = groups.GetDefualtProfile();
            Assert.True(first.IsDefault);
            Assert.Equal("My Contacts", first.Name);
            Assert.Same(first, groups.GetDefualtProfile());
            Assert.Single(groups);

            first.ProfileMembers.Add(new ProfileMember { FriendEmailAddress = "Ann@Example.com", UserEmailAddress = "me@example.com" });
            Assert.NotNull(groups.GetProfileMember("ann@example.com", "ME@example.com"));
            Assert.Null(groups.GetProfileMember("bob@example.com", "me@example.com"));
        }

        [Fact]
        public void NextClientGroupIdLiesBelowEveryId()
        {
            var groups = new ProfileCollection();
            // Client-side group ids are negative and go one below the lowest id present: an empty
            // collection gives -1, and ids 3, -4 and -1 give -5.
            Assert.Equal(-1, groups.NextClientGroupId());
            groups.Add(new Profile(3));
            groups.Add(new Profile(-4));
            groups.Add(new Profile(-1));
            Assert.Equal(-5, groups.NextClientGroupId());
        }

        [Fact]
        public void NewGroupNeedsAServerUpdateUntilCleaned()
        {
            var groups = new ProfileCollection();
            // Add returns the added profile, so the name is set on its return value; a group with
            // a negative id counts as a change for the server until CleanServerUpdate.
            groups.Add(new Profile(-1)).Name = "Team";
            Assert.True(groups.NeedsServerUpdate());
            groups.CleanServerUpdate();
            Assert.False(groups.NeedsServerUpdate());
        }

        [Fact]
        public void StoreIsSavedAndReadBack()
        {
            var lds = new LocalDataStorage(_dir, "ZalbeZaViewer.dat");
            UserDataStore store = lds.DataStore;
            store.User.Email = "me@example.com";
            store.User.Password = "secret";
            store.User.Validated = true;
            var xml = new StringWriter();
            new XmlSerializer(typeof(User)).Serialize(xml, store.User);
            // The password is set on the user but must not show as plain text in the user's
            // serialized XML, while it still reads back as "secret" from the saved store.
            Assert.DoesNotContain("secret", xml.ToString()); // no plain password in the user's XML
            store.GroupCollection.GetDefualtProfile().ProfileMembers.Add(
                new ProfileMember { FriendEmailAddress = "ann@example.com", UserEmailAddress = "me@example.com" });
            // Adding a member marks the store dirty; Save clears that and leaves a .bak copy
            // beside the store file.
            Assert.True(lds.IsDirty());
            lds.Save();
            Assert.False(lds.IsDirty());
            Assert.True(File.Exists(Path.Combine(_dir, "ZalbeZaViewer.dat.bak")));

            // A second LocalDataStorage on the same folder reads the saved file back rather than
            // starting empty.
            UserDataStore back = new LocalDataStorage(_dir, "ZalbeZaViewer.dat").DataStore;
            Assert.Equal("secret", back.User.Password);
            Assert.True(back.ValidUser);
            Assert.NotNull(back.GroupCollection.GetProfileMember("ann@example.com", "me@example.com"));
        }

        [Fact]
        public void ClonesAndCopiesKeepWorkHoursLocalHashAndRenderFlag()
        {
            var p = new UserProfile(1) { WorkDayStart = 540, WorkDayStop = 1020, WorkDays = new List<DayOfWeek> { DayOfWeek.Monday } };
            var copy = new UserProfile(2);
            // Copy onto a profile with another id and Clone both have to carry the work hours and
            // work days; the FreeBusyData clone below must keep its local hash and its render
            // flag.
            copy.Copy(p);
            foreach (UserProfile q in new[] { p.Clone(), copy })
            {
                Assert.Equal(new[] { 540, 1020 }, new[] { q.WorkDayStart, q.WorkDayStop });
                Assert.Equal(DayOfWeek.Monday, Assert.Single(q.WorkDays));
            }
            FreeBusyData data = new FreeBusyData { FreeBusyHashLocal = "local", DoNotRenderEmptyData = true }.Clone();
            Assert.Equal("local", data.FreeBusyHashLocal);
            Assert.True(data.DoNotRenderEmptyData);
        }

        [Fact]
        public void BrokenStoreFallsBackToTheBackup()
        {
            var lds = new LocalDataStorage(_dir, "ZalbeZaViewer.dat");
            lds.DataStore.User.Email = "me@example.com";
            // Save writes both the store and its .bak, so the store file corrupted next can be
            // recovered from the backup.
            lds.Save();
            File.WriteAllText(Path.Combine(_dir, "ZalbeZaViewer.dat"), "not a store");
            Assert.Equal("me@example.com", new LocalDataStorage(_dir, "ZalbeZaViewer.dat").DataStore.User.Email);

            File.WriteAllText(Path.Combine(_dir, "ZalbeZaViewer.dat.bak"), "not a store either");
            // With the backup broken too, loading still succeeds and yields a fresh store whose
            // user has no email.
            Assert.Null(new LocalDataStorage(_dir, "ZalbeZaViewer.dat").DataStore.User.Email);
        }

        [Fact]
        public void ResetDropsTheAccountsServerDataButKeepsTheUser()
        {
            var store = new UserDataStore();
            store.User.Email = "me@example.com";
            store.GroupCollection.GetDefualtProfile();
            store.UserEmailCollection.Add().EmailAddress = "other@example.com";
            store.UserSettings.LastUserProfileUpdatedDate = DateTime.Now;
            // Reset keeps the signed-in user but drops the groups and aliases and returns the last
            // profile update date to DateTime.MinValue.
            store.Reset();
            Assert.Equal("me@example.com", store.User.Email);
            Assert.Empty(store.GroupCollection);
            Assert.Empty(store.UserAliasCollection);
            Assert.Equal(DateTime.MinValue, store.UserSettings.LastUserProfileUpdatedDate);
        }

        /// <summary>
        /// Each row makes exactly one of the four checks true; the paid row is the only one with
        /// ProServiceEnabled, and the running and expired trials differ only by
        /// ProServiceTrialEnded.
        /// </summary>
        [Theory]
        // trial running, trial over and paid, trial over and unpaid, never started
        [InlineData(ServiceLevel.ProServiceTrialStarted, false, true, false, false)]
        [InlineData(ServiceLevel.ProServiceEnabled | ServiceLevel.ProServiceTrialStarted | ServiceLevel.ProServiceTrialEnded, true, false, false, false)]
        [InlineData(ServiceLevel.ProServiceTrialStarted | ServiceLevel.ProServiceTrialEnded, false, false, true, false)]
        [InlineData(ServiceLevel.None, false, false, false, true)]
        public void ServiceLevelTellsTheTiersApart(ServiceLevel level, bool paying, bool trial, bool expired, bool notStarted)
        {
            var user = new User { ServiceLevel = level };
            Assert.Equal(new[] { paying, trial, expired, notStarted },
                new[] { user.IsPayingGroups(), user.IsTrialGroups(), user.IsTrialGroupsExpired(), user.IsTrialGroupsNotStarted() });
        }
    }
}

/*
 * The root of everything the desktop program keeps between runs: the user, the settings, the
 * contact groups, the calendars and the user's e-mail addresses. LocalDataStorage writes it with
 * BinaryFormatter to ZalbeZaViewer.dat (and .bak), so it and all it holds are Serializable.
 * IsDirty asks every part whether it changed since the last save, and Saved clears that. Reset
 * forgets the account's server data (groups, calendars, addresses and the server change dates)
 * while keeping the user and the local settings.
 */
using System;

namespace FreeBusyLib.Data
{
    [Serializable]
    public class UserDataStore
    {
        private User _user = new User();
        private UserSettings _userSettings = new UserSettings();
        private ProfileCollection _groupCollection = new ProfileCollection();
        private UserCalendarCollection _userCalendarCollection = new UserCalendarCollection();
        private UserEmailCollection _userEmailCollection = new UserEmailCollection();

        public UserDataStore()
        {
        }

        public User User
        {
            get { return _user; }
            set { _user = value; }
        }

        public UserSettings UserSettings
        {
            get { return _userSettings; }
            set { _userSettings = value; }
        }

        public ProfileCollection GroupCollection
        {
            get { return _groupCollection; }
            set { _groupCollection = value; }
        }

        public UserCalendarCollection UserCalendarCollection
        {
            get { return _userCalendarCollection; }
            set { _userCalendarCollection = value; }
        }

        public UserEmailCollection UserEmailCollection
        {
            get { return _userEmailCollection; }
            set { _userEmailCollection = value; }
        }

        /// <summary>
        /// The user's addresses under the name the main window uses; the same list as
        /// UserEmailCollection.
        /// </summary>
        public UserEmailCollection UserAliasCollection
        {
            get { return _userEmailCollection; }
        }

        /// <summary>
        /// The background sync runs only for a signed-in user.
        /// </summary>
        public bool ValidUser
        {
            get { return _user.IsRegistered(); }
        }

        public bool IsDirty()
        {
            return _user.Dirty || _userSettings.Dirty || _groupCollection.IsDirty()
                || _userCalendarCollection.IsDirty() || _userEmailCollection.IsDirty();
        }

        public void Saved()
        {
            _user.Dirty = false;
            _userSettings.Dirty = false;
            _groupCollection.Clean();
            _userCalendarCollection.Clean();
            _userEmailCollection.Clean();
        }

        /// <summary>
        /// Drops the groups, calendars and addresses of the previous account and rewinds the dates
        /// of the server's last changes, so the next sync fetches everything for the account now
        /// signed in.
        /// </summary>
        public void Reset()
        {
            _groupCollection = new ProfileCollection();
            _userCalendarCollection = new UserCalendarCollection();
            _userEmailCollection = new UserEmailCollection();
            _userSettings.LastRelationshipUpdatedDate = DateTime.MinValue;
            _userSettings.LastUserProfileUpdatedDate = DateTime.MinValue;
            _userSettings.LastUserCalendarUpdatedDate = DateTime.MinValue;
            _userSettings.LastUserEmailUpdatedDate = DateTime.MinValue;
            _user.Dirty = true;
        }
    }
}

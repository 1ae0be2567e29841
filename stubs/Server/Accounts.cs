/*
 * Stand-in for the web services' account database: the accounts, their groups, calendars and
 * e-mail addresses, and the contact links between accounts, kept in memory and saved to
 * <dataFolder>/state.xml after every change (so a restart keeps them).
 *
 * Accounts also come from <dataFolder>/accounts.txt, read at start and again whenever the file
 * changes. One account a line, fields separated by blanks, '#' starts a comment line:
 *
 *     <e-mail> <password> [<user name, may contain blanks>]
 *
 *     anna@example.org  secret1  Anna Example
 *
 * A line adds the account if it is new, or sets its password and name. Accounts made by
 * RequestActivation are kept only in state.xml. New accounts are unpaid (ServiceLevel None); no
 * code of the server grants ProServiceEnabled: an account's level is only what state.xml holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using FreeBusyLib.Data;

namespace ZalbeZa.StandIn
{
    /// <summary>
    /// One account: its sign-in address and password, its service level and the server's latest
    /// change dates for it, and its groups (members are the Links), calendars and addresses.
    /// </summary>
    public class Account
    {
        public string Email;
        public string Password;
        public string UserName;
        public ServiceLevel ServiceLevel;
        public DateTime ServicePaidThrough;
        public DateTime LastRelationshipUpdatedDate;
        public DateTime LastGroupUpdatedDate;
        public DateTime LastCalendarChange;
        public DateTime LastUserEmailUpdatedDate;
        public List<Profile> Groups = new List<Profile>();
        public List<UserCalendar> Calendars = new List<UserCalendar>();
        public List<UserEmail> Emails = new List<UserEmail>();
    }

    /// <summary>
    /// One side of a contact relationship: Owner (an account's sign-in address) knows Friend, and
    /// is known to Friend as UserAddress. Status is what the owner's client is told.
    /// </summary>
    public class Link
    {
        public string Owner;
        public string UserAddress;
        public string Friend;
        public RelationshipStatus Status;
        public int GroupId;
        public string RequestMessage;
        public string ResponseMessage;
        public DateTime LastUpdatedDate;
    }

    public class ServerState
    {
        public int LastId;
        public List<Account> Accounts = new List<Account>();
        public List<Link> Links = new List<Link>();
    }

    public class AccountStore
    {
        private string _dataFolder;
        private ServerState _state;
        private DateTime _accountsFileTime = DateTime.MinValue;
        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(ServerState));

        /// <summary>
        /// Callers hold this lock around every read and change.
        /// </summary>
        public readonly object Lock = new object();

        public AccountStore(string dataFolder)
        {
            _dataFolder = dataFolder;
            Directory.CreateDirectory(dataFolder);
            string path = StatePath;
            if (File.Exists(path))
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    _state = (ServerState)_serializer.Deserialize(stream);
                }
            }
            else
            {
                _state = new ServerState();
            }
        }

        #region Properties

        public List<Link> Links
        {
            get { return _state.Links; }
        }

        private string StatePath
        {
            get { return Path.Combine(_dataFolder, "state.xml"); }
        }

        #endregion

        #region Accounts

        /// <summary>
        /// The account owning an address (its sign-in address or one of its e-mail addresses), or null.
        /// </summary>
        public Account Find(string address)
        {
            ReadAccountsFile();
            if (address == null)
            {
                return null;
            }
            foreach (Account account in _state.Accounts)
            {
                foreach (UserEmail email in account.Emails)
                {
                    if (string.Equals(email.EmailAddress, address, StringComparison.OrdinalIgnoreCase))
                    {
                        return account;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The account whose sign-in address and password match, or null.
        /// </summary>
        public Account SignIn(string email, string password)
        {
            Account account = Find(email);
            if (account != null && string.Equals(account.Email, email, StringComparison.OrdinalIgnoreCase) && account.Password == password)
            {
                return account;
            }
            return null;
        }

        public Account Create(string email, string password, string userName)
        {
            Account account = new Account();
            account.Email = email.ToLower();
            account.Password = password;
            account.UserName = userName;
            UserEmail signIn = new UserEmail();
            signIn.Id = NextId();
            signIn.EmailAddress = account.Email;
            signIn.UserName = userName;
            account.Emails.Add(signIn);
            account.LastUserEmailUpdatedDate = DateTime.UtcNow;
            _state.Accounts.Add(account);
            DeliverPendingRequests(account);
            return account;
        }

        public int NextId()
        {
            return ++_state.LastId;
        }

        /// <summary>
        /// Writes the state to a temporary file and then over state.xml.
        /// </summary>
        public void Save()
        {
            string temp = StatePath + ".tmp";
            using (FileStream stream = File.Create(temp))
            {
                _serializer.Serialize(stream, _state);
            }
            if (File.Exists(StatePath))
            {
                File.Delete(StatePath);
            }
            File.Move(temp, StatePath);
        }

        #endregion

        #region Links

        public Link FindLink(string owner, string friend)
        {
            foreach (Link link in _state.Links)
            {
                if (string.Equals(link.Owner, owner, StringComparison.OrdinalIgnoreCase) && string.Equals(link.Friend, friend, StringComparison.OrdinalIgnoreCase))
                {
                    return link;
                }
            }
            return null;
        }

        /// <summary>
        /// The friend's side of a link, or null when the friend has no account or no link back.
        /// </summary>
        public Link Counterpart(Link link)
        {
            Account friend = Find(link.Friend);
            return friend == null ? null : FindLink(friend.Email, link.UserAddress);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Requests sent to an address before its account existed reach the new account now.
        /// </summary>
        private void DeliverPendingRequests(Account account)
        {
            foreach (Link link in _state.Links.ToArray())
            {
                if (link.Status == RelationshipStatus.SendRequestAck && Find(link.Friend) == account && Counterpart(link) == null)
                {
                    Link request = new Link();
                    request.Owner = account.Email;
                    request.UserAddress = link.Friend;
                    request.Friend = link.UserAddress;
                    request.Status = RelationshipStatus.ReceiveRequest;
                    request.RequestMessage = link.RequestMessage;
                    request.LastUpdatedDate = DateTime.UtcNow;
                    _state.Links.Add(request);
                    account.LastRelationshipUpdatedDate = DateTime.UtcNow;
                }
            }
        }

        private void ReadAccountsFile()
        {
            string path = Path.Combine(_dataFolder, "accounts.txt");
            if (!File.Exists(path) || File.GetLastWriteTimeUtc(path) == _accountsFileTime)
            {
                return;
            }
            _accountsFileTime = File.GetLastWriteTimeUtc(path);
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Trim().Split(new char[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length < 2 || fields[0].StartsWith("#"))
                {
                    continue;
                }
                string name = fields.Length > 2 ? fields[2].Trim() : null;
                Account account = Find(fields[0]);
                if (account == null)
                {
                    Create(fields[0], fields[1], name);
                }
                else
                {
                    account.Password = fields[1];
                    account.UserName = name;
                }
            }
            Save();
        }

        #endregion
    }
}

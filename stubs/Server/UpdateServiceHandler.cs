/*
 * Stand-in for the program's UpdateService web service (Proxy/UpdateService.cs, namespace
 * http://zalbeza.com/webservices/). Every operation needs the AuthHeader of an account: a wrong
 * or unknown pair answers an "Unauthorized" fault, which the client reads as an invalid user.
 * ActivateUser, CheckHeartbeat, UpdateContacts (groups, members and the invitations between
 * accounts), UpdateCalendars, UpdateUserEmail and GetBanner each have a handler below.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using FreeBusyLib.Data;
using FreeBusyLib.Service;

namespace ZalbeZa.StandIn
{
    public class UpdateServiceHandler
    {
        public const string Ns = "http://zalbeza.com/webservices/";
        /// <summary>
        /// Seconds the client waits between heartbeats, between syncs, and at most between group syncs.
        /// </summary>
        private const int HeartbeatInterval = 5;
        private const int SynchInterval = 30;
        private const int RequiredProfileInterval = 60;
        private const string DefaultGroupName = "My Contacts";

        private StandInServer _server;
        private AccountStore _store;

        public UpdateServiceHandler(StandInServer server, AccountStore store)
        {
            _server = server;
            _store = store;
        }

        public void Handle(HttpListenerContext ctx)
        {
            XmlDocument envelope = Soap.ReadEnvelope(ctx);
            XmlElement body = envelope == null ? null : Soap.BodyElement(envelope);
            if (body == null)
            {
                Soap.WriteFault(ctx, "Client", "No SOAP body.");
                return;
            }
            AuthHeader auth = Soap.ReadHeader<AuthHeader>(envelope, Ns);
            object result;
            lock (_store.Lock)
            {
                Account account = auth == null ? null : _store.SignIn(auth.Email, auth.Password);
                if (account == null)
                {
                    Soap.WriteUnauthorized(ctx);
                    return;
                }
                switch (body.LocalName)
                {
                    case "ActivateUser":
                        result = ActivateUser(account);
                        break;
                    case "CheckHeartbeat":
                        result = CheckHeartbeat(account);
                        break;
                    case "UpdateContacts":
                        result = UpdateContacts(account, (Profile[])Soap.ReadParameters(body, Ns, "profiles", typeof(Profile[]))[0]);
                        break;
                    case "UpdateCalendars":
                        result = UpdateCalendars(account, (UserCalendar[])Soap.ReadParameters(body, Ns, "calendars", typeof(UserCalendar[]))[0]);
                        break;
                    case "UpdateUserEmail":
                        result = UpdateUserEmail(account, (UserEmail)Soap.ReadParameters(body, Ns, "userEmail", typeof(UserEmail))[0]);
                        break;
                    case "GetBanner":
                        result = GetBanner();
                        break;
                    default:
                        Soap.WriteFault(ctx, "Client", "Unknown operation " + body.LocalName);
                        return;
                }
                _store.Save();
            }
            Soap.WriteResult(ctx, Ns, body.LocalName, result);
        }

        #region Operations

        private UserActivateResponse ActivateUser(Account account)
        {
            UserActivateResponse response = new UserActivateResponse();
            response.ServiceLevel = account.ServiceLevel;
            response.RequestInterval = HeartbeatInterval;
            response.Status = ServiceStatusCode.OK;
            return response;
        }

        private HeartbeatResponse CheckHeartbeat(Account account)
        {
            HeartbeatResponse response = new HeartbeatResponse();
            response.ServiceVersion = _server.ServiceVersion;
            response.ServiceLevel = account.ServiceLevel;
            response.ServicePaidThrough = account.ServicePaidThrough;
            response.LastRelationshipUpdatedDate = account.LastRelationshipUpdatedDate;
            response.LastGroupUpdatedDate = account.LastGroupUpdatedDate;
            response.LastCalendarChange = account.LastCalendarChange;
            response.LastUserEmailUpdatedDate = account.LastUserEmailUpdatedDate;
            response.RequestInterval = HeartbeatInterval;
            response.Status = ServiceStatusCode.OK;
            return response;
        }

        /// <summary>
        /// Applies the client's groups and members, then answers with all of the account's groups.
        /// A group the client changed that the server no longer has, or that changed on the server
        /// since the client last saw it, answers DataConcurrencyError with the server's groups and
        /// changes nothing.
        /// </summary>
        private ContactResponse UpdateContacts(Account account, Profile[] profiles)
        {
            Profile defaultGroup = DefaultGroup(account);
            ContactResponse response = new ContactResponse();
            response.Status = ServiceStatusCode.OK;
            profiles = profiles ?? new Profile[0];
            foreach (Profile profile in profiles)
            {
                Profile group = FindGroup(account, profile);
                if (!profile.IsDefault && profile.Id > 0 && !profile.Deleted && profile.NeedsServerUpdate && (group == null
                    || group.LastUpdatedDate.ToUniversalTime() - profile.LastUpdatedDate.ToUniversalTime() > TimeSpan.FromSeconds(1)))
                {
                    response.Status = ServiceStatusCode.DataConcurrencyError;
                }
            }
            if (response.Status == ServiceStatusCode.OK)
            {
                foreach (Profile profile in profiles)
                {
                    UpdateGroup(account, defaultGroup, profile);
                }
            }
            response.Profiles = new ProfileCollection();
            foreach (Profile group in account.Groups)
            {
                response.Profiles.Add(GroupForClient(account, defaultGroup, group));
            }
            response.LastGroupUpdatedDate = account.LastGroupUpdatedDate;
            response.LastRelationshipUpdatedDate = account.LastRelationshipUpdatedDate;
            response.LastCalendarChange = account.LastCalendarChange;
            response.RequestInterval = SynchInterval;
            response.NextCallInterval = RequiredProfileInterval;
            return response;
        }

        /// <summary>
        /// Keeps the account's calendars: new ones (Id 0, matched by LocalId on a repeat) get a
        /// server Id, changed ones take their name and busy blocks, deleted ones go.
        /// </summary>
        private CalendarResponse UpdateCalendars(Account account, UserCalendar[] calendars)
        {
            bool blocksChanged = false;
            foreach (UserCalendar calendar in calendars ?? new UserCalendar[0])
            {
                UserCalendar stored = account.Calendars.Find(delegate (UserCalendar c)
                {
                    return calendar.Id > 0 ? c.Id == calendar.Id : calendar.LocalId != null && c.LocalId == calendar.LocalId;
                });
                if (calendar.Deleted)
                {
                    if (stored != null)
                    {
                        account.Calendars.Remove(stored);
                        blocksChanged = true;
                        account.LastCalendarChange = DateTime.UtcNow;
                    }
                    continue;
                }
                if (stored == null)
                {
                    stored = new UserCalendar();
                    stored.Id = _store.NextId();
                    stored.LocalId = calendar.LocalId;
                    account.Calendars.Add(stored);
                    account.LastCalendarChange = DateTime.UtcNow;
                }
                if (calendar.CalendarName != null && calendar.CalendarName != stored.CalendarName)
                {
                    stored.CalendarName = calendar.CalendarName;
                    stored.LastCalendarChange = account.LastCalendarChange = DateTime.UtcNow;
                }
                if (calendar.CalendarInfo != null)
                {
                    stored.CalendarInfo = calendar.CalendarInfo;
                }
                if (calendar.FreeBusyBlocks != null && calendar.FreeBusyHash != stored.FreeBusyHash)
                {
                    stored.FreeBusyBlocks = calendar.FreeBusyBlocks;
                    stored.RangeStart = calendar.RangeStart;
                    stored.RangeStop = calendar.RangeStop;
                    stored.SnapshotDate = calendar.SnapshotDate;
                    stored.FreeBusyHash = calendar.FreeBusyHash;
                    stored.LastCalendarChange = account.LastCalendarChange = DateTime.UtcNow;
                    blocksChanged = true;
                }
            }
            if (blocksChanged)
            {
                // Contacts see the new busy time at their next group sync.
                foreach (Link link in _store.Links)
                {
                    Account friend = _store.Find(link.Friend);
                    if (link.Status == RelationshipStatus.Normal && friend != null)
                    {
                        friend.LastRelationshipUpdatedDate = DateTime.UtcNow;
                    }
                }
            }
            CalendarResponse response = new CalendarResponse();
            response.UserCalendars = new UserCalendarCollection();
            foreach (UserCalendar stored in account.Calendars)
            {
                response.UserCalendars.Add(stored);
            }
            response.LastCalendarChange = account.LastCalendarChange;
            response.LastGroupUpdatedDate = account.LastGroupUpdatedDate;
            response.LastRelationshipUpdatedDate = account.LastRelationshipUpdatedDate;
            response.RequestInterval = SynchInterval;
            response.Status = ServiceStatusCode.OK;
            return response;
        }

        /// <summary>
        /// Adds, renames or deletes one of the account's addresses when one is sent (Id 0 = new),
        /// then answers with all of them; the sign-in address cannot be deleted.
        /// </summary>
        private EmailResponse UpdateUserEmail(Account account, UserEmail userEmail)
        {
            if (userEmail != null && userEmail.EmailAddress != null)
            {
                UserEmail stored = account.Emails.Find(delegate (UserEmail e) { return userEmail.Id > 0 && e.Id == userEmail.Id; });
                if (stored == null && !userEmail.Deleted && _store.Find(userEmail.EmailAddress) == null)
                {
                    stored = new UserEmail();
                    stored.Id = _store.NextId();
                    account.Emails.Add(stored);
                }
                if (stored != null && userEmail.Deleted && stored.EmailAddress != account.Email)
                {
                    account.Emails.Remove(stored);
                }
                else if (stored != null && stored.EmailAddress != account.Email)
                {
                    stored.EmailAddress = userEmail.EmailAddress.ToLower();
                    stored.UserName = userEmail.UserName;
                }
                account.LastUserEmailUpdatedDate = DateTime.UtcNow;
            }
            EmailResponse response = new EmailResponse();
            response.UserEmails = new UserEmailCollection();
            foreach (UserEmail email in account.Emails)
            {
                response.UserEmails.Add(email);
            }
            response.LastUserEmailUpdatedDate = account.LastUserEmailUpdatedDate;
            response.RequestInterval = SynchInterval;
            response.Status = ServiceStatusCode.OK;
            return response;
        }

        private BannerResponse GetBanner()
        {
            BannerResponse response = new BannerResponse();
            response.Message = _server.ReadDataFile("banner.txt");
            response.RequestInterval = SynchInterval;
            response.Status = ServiceStatusCode.OK;
            return response;
        }

        #endregion

        #region Groups

        /// <summary>
        /// The account's default group, made on first use.
        /// </summary>
        private Profile DefaultGroup(Account account)
        {
            Profile group = account.Groups.Find(delegate (Profile p) { return p.IsDefault; });
            if (group == null)
            {
                group = new Profile(_store.NextId());
                group.Name = DefaultGroupName;
                group.IsDefault = true;
                group.LastUpdatedDate = account.LastGroupUpdatedDate = DateTime.UtcNow;
                account.Groups.Add(group);
            }
            return group;
        }

        /// <summary>
        /// The default group for the client's default, else the group with the client's server Id,
        /// else (a new client group) the one with its name.
        /// </summary>
        private Profile FindGroup(Account account, Profile profile)
        {
            return account.Groups.Find(delegate (Profile g)
            {
                if (profile.IsDefault || profile.Id > 0)
                {
                    return profile.IsDefault ? g.IsDefault : g.Id == profile.Id;
                }
                return profile.Name != null && g.Name != null && g.Name.ToLower() == profile.Name.ToLower();
            });
        }

        private void UpdateGroup(Account account, Profile defaultGroup, Profile profile)
        {
            Profile group = FindGroup(account, profile);
            if (profile.Deleted)
            {
                if (group != null && !group.IsDefault)
                {
                    account.Groups.Remove(group);
                    foreach (Link link in _store.Links)
                    {
                        if (link.Owner == account.Email && link.GroupId == group.Id)
                        {
                            link.GroupId = defaultGroup.Id;
                        }
                    }
                    account.LastGroupUpdatedDate = DateTime.UtcNow;
                }
                return;
            }
            if (group == null && profile.Id > 0)
            {
                // Removed here since the client last synced: the answer drops it on the client.
                return;
            }
            if (group == null)
            {
                group = new Profile(_store.NextId());
                group.Name = profile.Name;
                account.Groups.Add(group);
                profile.NeedsServerUpdate = profile.RecurrencesChanged = true;
            }
            if (!group.IsDefault && profile.Name != null && profile.Name != group.Name)
            {
                group.Name = profile.Name;
                profile.NeedsServerUpdate = true;
            }
            if (profile.NeedsServerUpdate && !group.IsDefault)
            {
                group.TimeZone = profile.TimeZone;
                group.IsDst = profile.IsDst;
                group.IsBasic = profile.IsBasic;
                group.WorkDays = profile.WorkDays;
                group.WorkDayStart = profile.WorkDayStart;
                group.WorkDayStop = profile.WorkDayStop;
            }
            if (profile.RecurrencesChanged && profile.ProfileRecurrences != null && !group.IsDefault)
            {
                group.ProfileRecurrences = profile.ProfileRecurrences;
            }
            if ((profile.NeedsServerUpdate || profile.RecurrencesChanged) && !group.IsDefault)
            {
                group.LastUpdatedDate = account.LastGroupUpdatedDate = DateTime.UtcNow;
            }
            foreach (ProfileMember member in profile.ProfileMembers ?? new ProfileMemberCollection())
            {
                UpdateMember(account, group, defaultGroup, member);
            }
        }

        /// <summary>
        /// A copy of a stored group for the answer, with the account's contacts in it as members.
        /// </summary>
        private Profile GroupForClient(Account account, Profile defaultGroup, Profile group)
        {
            Profile copy = group.Clone();
            copy.ProfileMembers = new ProfileMemberCollection();
            foreach (Link link in _store.Links)
            {
                if (link.Owner != account.Email)
                {
                    continue;
                }
                bool known = account.Groups.Exists(delegate (Profile g) { return g.Id == link.GroupId; });
                if (link.GroupId == group.Id || (!known && group == defaultGroup))
                {
                    copy.ProfileMembers.Add(MemberForClient(link));
                }
            }
            return copy;
        }

        #endregion

        #region Members

        /// <summary>
        /// Files the member under the group and, when the client changed its relationship, moves
        /// the relationship on for both accounts.
        /// </summary>
        private void UpdateMember(Account account, Profile group, Profile defaultGroup, ProfileMember member)
        {
            if (member.FriendEmailAddress == null)
            {
                return;
            }
            string friend = member.FriendEmailAddress.ToLower();
            string user = (member.UserEmailAddress ?? account.Email).ToLower();
            Link link = _store.FindLink(account.Email, friend);
            if (member.__relationshipStatusSpecified && member.RelationshipChanged)
            {
                switch (member.RelationshipStatus)
                {
                    case RelationshipStatus.SendRequest:
                        link = Invite(account, user, friend, member.AdditionRequestMessage);
                        break;
                    case RelationshipStatus.AddAccepted:
                        link = link == null || link.Status != RelationshipStatus.ReceiveRequest ? Invite(account, user, friend, member.AdditionRequestMessage) : Accept(account, link);
                        break;
                    case RelationshipStatus.AddIgnored:
                    case RelationshipStatus.FriendDeleted:
                        Remove(link);
                        link = null;
                        break;
                    case RelationshipStatus.SendRejection:
                        Reject(link, member.AdditionResponseMessage);
                        link = null;
                        break;
                    case RelationshipStatus.Deleted:
                        Delete(link);
                        link = null;
                        break;
                }
            }
            if (link != null && link.GroupId != group.Id)
            {
                link.GroupId = group.Id;
                account.LastRelationshipUpdatedDate = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Sends a request to friend; if friend had already asked or is already a contact, both
        /// sides become Normal instead.
        /// </summary>
        private Link Invite(Account account, string user, string friend, string message)
        {
            Link link = _store.FindLink(account.Email, friend);
            if (link == null)
            {
                link = NewLink(account.Email, user, friend);
                link.GroupId = DefaultGroup(account).Id;
            }
            link.UserAddress = user;
            Link other = _store.Counterpart(link);
            if (other != null && (other.Status == RelationshipStatus.SendRequestAck || other.Status == RelationshipStatus.Normal))
            {
                return Accept(account, link, other);
            }
            link.Status = RelationshipStatus.SendRequestAck;
            link.RequestMessage = message;
            Touch(link);
            Account friendAccount = _store.Find(friend);
            if (friendAccount != null)
            {
                if (other == null)
                {
                    other = NewLink(friendAccount.Email, friend, user);
                    other.GroupId = DefaultGroup(friendAccount).Id;
                }
                other.Status = RelationshipStatus.ReceiveRequest;
                other.RequestMessage = message;
                Touch(other);
            }
            return link;
        }

        private Link Accept(Account account, Link link)
        {
            Link other = _store.Counterpart(link);
            if (other == null || !(other.Status == RelationshipStatus.SendRequestAck || other.Status == RelationshipStatus.Normal))
            {
                // The inviter has withdrawn.
                link.Status = RelationshipStatus.FriendDeleted;
                Touch(link);
                return link;
            }
            return Accept(account, link, other);
        }

        private Link Accept(Account account, Link link, Link other)
        {
            link.Status = RelationshipStatus.Normal;
            other.Status = RelationshipStatus.Normal;
            Touch(link);
            Touch(other);
            return link;
        }

        /// <summary>
        /// The rejecting side forgets the request; a waiting inviter gets ReceiveRejection with the message.
        /// </summary>
        private void Reject(Link link, string message)
        {
            if (link == null)
            {
                return;
            }
            Link other = _store.Counterpart(link);
            Remove(link);
            if (other != null && other.Status == RelationshipStatus.SendRequestAck)
            {
                other.Status = RelationshipStatus.ReceiveRejection;
                other.ResponseMessage = message;
                Touch(other);
            }
        }

        /// <summary>
        /// The deleting side forgets the contact; the other side gets FriendDeleted.
        /// </summary>
        private void Delete(Link link)
        {
            if (link == null)
            {
                return;
            }
            Link other = _store.Counterpart(link);
            Remove(link);
            if (other != null && other.Status != RelationshipStatus.ReceiveRejection)
            {
                other.Status = RelationshipStatus.FriendDeleted;
                Touch(other);
            }
        }

        private void Remove(Link link)
        {
            if (link != null)
            {
                _store.Links.Remove(link);
                Touch(link);
            }
        }

        private Link NewLink(string owner, string user, string friend)
        {
            Link link = new Link();
            link.Owner = owner;
            link.UserAddress = user;
            link.Friend = friend;
            _store.Links.Add(link);
            return link;
        }

        /// <summary>
        /// Stamps the link and its owner's relationship date, which the owner's heartbeat reports.
        /// </summary>
        private void Touch(Link link)
        {
            link.LastUpdatedDate = DateTime.UtcNow;
            Account owner = _store.Find(link.Owner);
            if (owner != null)
            {
                owner.LastRelationshipUpdatedDate = link.LastUpdatedDate;
            }
        }

        /// <summary>
        /// The member the owner's client sees; a Normal contact carries the busy blocks of all the
        /// friend's calendars.
        /// </summary>
        private ProfileMember MemberForClient(Link link)
        {
            ProfileMember member = new ProfileMember();
            Account friend = _store.Find(link.Friend);
            member.FriendEmailAddress = link.Friend;
            member.UserEmailAddress = link.UserAddress;
            member.FriendUserName = friend == null ? null : friend.UserName;
            member.RelationshipStatus = link.Status;
            member.AdditionRequestMessage = link.RequestMessage ?? "";
            member.AdditionResponseMessage = link.ResponseMessage ?? "";
            member.LastUpdatedDate = link.LastUpdatedDate;
            if (link.Status == RelationshipStatus.Normal && friend != null)
            {
                List<FreeBusyBlock> blocks = new List<FreeBusyBlock>();
                FreeBusyData data = new FreeBusyData();
                foreach (UserCalendar calendar in friend.Calendars)
                {
                    if (calendar.FreeBusyBlocks == null)
                    {
                        continue;
                    }
                    foreach (FreeBusyBlock block in calendar.FreeBusyBlocks)
                    {
                        blocks.Add(block);
                    }
                    if (data.RangeStart == DateTime.MinValue || calendar.RangeStart < data.RangeStart)
                    {
                        data.RangeStart = calendar.RangeStart;
                    }
                    if (calendar.RangeStop > data.RangeStop)
                    {
                        data.RangeStop = calendar.RangeStop;
                    }
                }
                blocks.Sort();
                data.FreeBusyBlocks = new FreeBusyBlockCollection();
                foreach (FreeBusyBlock block in blocks)
                {
                    data.FreeBusyBlocks.Add(block);
                }
                member.FreeBusyBlocks = data.FreeBusyBlocks;
                member.RangeStart = data.RangeStart;
                member.RangeStop = data.RangeStop;
                member.FreeBusyHash = FreeBusyHash.GetHash(data);
            }
            return member;
        }

        #endregion
    }
}

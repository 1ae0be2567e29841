/*
 * One contact in a group: the friend's free/busy data (inherited from FreeBusyData) plus the
 * relationship between the user's address and the friend's address. The pair of addresses,
 * compared without regard to case, is the member's identity. It follows the XML pattern of its
 * base: public __x fields carry the elements and the setters raise the Specified flags and mark
 * Dirty on a real change. IgnoreClean and FreeBusyDataFileName are local only and are not sent.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace FreeBusyLib.Data
{
    [Serializable()]
    public class ProfileMember : FreeBusyData
    {
        #region Fields

        [XmlElement(ElementName = "FriendEmailAddress", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "string")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string _friendEmailAddress;

        [XmlElement(ElementName = "UserEmailAddress", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "string")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string _userEmailAddress;

        [XmlElement(ElementName = "FriendUserName", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "string")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string _friendUserName;

        [XmlElement(ElementName = "RelationshipStatus", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RelationshipStatus __relationshipStatus;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __relationshipStatusSpecified;

        [XmlElement(ElementName = "RelationshipChanged", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __relationshipChanged;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __relationshipChangedSpecified;

        [XmlElement(ElementName = "MembershipChanged", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __membershipChanged;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __membershipChangedSpecified;

        [XmlElement(ElementName = "AdditionRequestMessage", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "string")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string _additionRequestMessage;

        [XmlElement(ElementName = "AdditionResponseMessage", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "string")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string _additionResponseMessage;

        [XmlElement(ElementName = "LastUpdatedDate", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "dateTime")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DateTime __lastUpdatedDate;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __lastUpdatedDateSpecified;

        private bool _ignoreClean;
        private string _freeBusyDataFileName;

        #endregion

        #region Construction

        public ProfileMember()
        {
        }

        /// <summary>
        /// Copies the source's identity, relationship and free/busy data; the blocks are copied
        /// through their collection's Clone. The flags are copied last, so the copy ends with the
        /// source's Dirty and NeedsServerUpdate.
        /// </summary>
        public ProfileMember(ProfileMember source)
        {
            Id = source.Id;
            SnapshotDate = source.SnapshotDate;
            FreeBusyHash = source.FreeBusyHash;
            RangeStart = source.RangeStart;
            RangeStop = source.RangeStop;
            if (source.FreeBusyBlocks != null)
            {
                FreeBusyBlocks = source.FreeBusyBlocks.Clone();
            }
            FriendEmailAddress = source.FriendEmailAddress;
            UserEmailAddress = source.UserEmailAddress;
            FriendUserName = source.FriendUserName;
            RelationshipStatus = source.RelationshipStatus;
            RelationshipChanged = source.RelationshipChanged;
            MembershipChanged = source.MembershipChanged;
            AdditionRequestMessage = source._additionRequestMessage;
            AdditionResponseMessage = source.AdditionResponseMessage;
            LastUpdatedDate = source.LastUpdatedDate;
            IgnoreClean = source.IgnoreClean;
            FreeBusyDataFileName = source.FreeBusyDataFileName;
            Dirty = source.Dirty;
            NeedsServerUpdate = source.NeedsServerUpdate;
        }

        #endregion

        #region Properties

        [XmlIgnore]
        public string FriendEmailAddress
        {
            get { return _friendEmailAddress; }
            set
            {
                if (_friendEmailAddress != value)
                {
                    _friendEmailAddress = value;
                    Dirty = true;
                }
            }
        }

        [XmlIgnore]
        public string UserEmailAddress
        {
            get { return _userEmailAddress; }
            set
            {
                if (_userEmailAddress != value)
                {
                    _userEmailAddress = value;
                    Dirty = true;
                }
            }
        }

        [XmlIgnore]
        public string FriendUserName
        {
            get { return _friendUserName; }
            set
            {
                if (_friendUserName != value)
                {
                    _friendUserName = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// The friend's user name when one is known, else the friend's address.
        /// </summary>
        [XmlIgnore]
        public string FriendDisplayName
        {
            get
            {
                if (FriendUserName != null && FriendUserName.Length > 0)
                {
                    return FriendUserName;
                }
                return FriendEmailAddress;
            }
        }

        /// <summary>
        /// "Ann (ann@example.com)", or the bare address when no user name is known.
        /// </summary>
        [XmlIgnore]
        public string DisplayNameWithEmail
        {
            get
            {
                if (FriendDisplayName != FriendEmailAddress)
                {
                    return FriendDisplayName + " (" + FriendEmailAddress + ")";
                }
                return FriendEmailAddress;
            }
        }

        [XmlIgnore]
        public RelationshipStatus RelationshipStatus
        {
            get { return __relationshipStatus; }
            set
            {
                __relationshipStatusSpecified = true;
                if (__relationshipStatus != value)
                {
                    __relationshipStatus = value;
                    Dirty = true;
                }
            }
        }

        [XmlIgnore]
        public bool RelationshipChanged
        {
            get { return __relationshipChanged; }
            set
            {
                __relationshipChangedSpecified = true;
                if (__relationshipChanged != value)
                {
                    __relationshipChanged = value;
                    Dirty = true;
                }
            }
        }

        [XmlIgnore]
        public bool MembershipChanged
        {
            get { return __membershipChanged; }
            set
            {
                __membershipChangedSpecified = true;
                if (__membershipChanged != value)
                {
                    __membershipChanged = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Never null, since the request form trims it.
        /// </summary>
        [XmlIgnore]
        public string AdditionRequestMessage
        {
            get { return _additionRequestMessage == null ? string.Empty : _additionRequestMessage; }
            set
            {
                if (_additionRequestMessage != value)
                {
                    _additionRequestMessage = value;
                    Dirty = true;
                }
            }
        }

        [XmlIgnore]
        public string AdditionResponseMessage
        {
            get { return _additionResponseMessage; }
            set
            {
                if (_additionResponseMessage != value)
                {
                    _additionResponseMessage = value;
                    Dirty = true;
                }
            }
        }

        [XmlIgnore]
        public DateTime LastUpdatedDate
        {
            get { return __lastUpdatedDate; }
            set
            {
                __lastUpdatedDateSpecified = true;
                if (__lastUpdatedDate != value)
                {
                    __lastUpdatedDate = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Local only: the next CleanServerUpdate of the group skips this member once.
        /// </summary>
        [XmlIgnore]
        public bool IgnoreClean
        {
            get { return _ignoreClean; }
            set { _ignoreClean = value; }
        }

        /// <summary>
        /// Local only: the path of the .vfb file FreeBusyWriter last wrote for this member.
        /// </summary>
        [XmlIgnore]
        public string FreeBusyDataFileName
        {
            get { return _freeBusyDataFileName; }
            set { _freeBusyDataFileName = value; }
        }

        #endregion

        #region Methods

        public new ProfileMember Clone()
        {
            return new ProfileMember(this);
        }

        /// <summary>
        /// True while the membership, the relationship or anything else still has to reach the
        /// server; the group's CleanServerUpdate resets exactly these three.
        /// </summary>
        public bool NeedsUpdate()
        {
            return MembershipChanged || RelationshipChanged || NeedsServerUpdate;
        }

        /// <summary>
        /// Same friend and same user address, compared without regard to case.
        /// </summary>
        public bool IsMatch(ProfileMember member)
        {
            return member != null
                && string.Equals(FriendEmailAddress, member.FriendEmailAddress, StringComparison.OrdinalIgnoreCase)
                && string.Equals(UserEmailAddress, member.UserEmailAddress, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return FriendDisplayName;
        }

        #endregion
    }
}

/*
 * Holds one availability profile: its identity, time zone, work hours, work days, members and
 * recurring blocks, and builds busy-time collections from them. Each scalar property stores its
 * value in a public XML-mapped field and sets that field's XmlSerializer Specified flag. It raises
 * Dirty only when the value actually changes. RecurrencesChanged and the base class's
 * NeedsServerUpdate separately track what still has to be sent to the server. IsDirty/Clean and
 * IsNeedSynch/CleanServerUpdate work as pairs over the profile and every member and recurrence.
 * The busy-time methods start from a busy block that covers the whole range, free the work hours,
 * then union in recurrence and member blocks, converting time zones on the way; several of them
 * shift the stored recurrences into another zone and back, so those SetToTimeZone calls must stay
 * paired.
 */
using System;
using System.Collections.Generic;
using FreeBusyLib.Util.Calendar;
using Remote = FreeBusyLib.Service.FreeBusyWS;
using System.Xml.Serialization;
using System.ComponentModel;
using TimeZoneInfo = FreeBusyLib.Util.Calendar.TimeZoneInfo;

namespace FreeBusyLib.Data
{
    [System.Serializable()]
    public class Profile : BaseContainer
    {
        #region Profile
        /// <summary>
        /// Builds a profile with the given Id and empty member and recurrence collections; because
        /// Id goes through its setter, the new profile is marked Dirty unless the id is 0, the
        /// field's default.
        /// </summary>
        public Profile(int id) 
            : this()
        {
            this.Id = id;
            
            _profileMembers = new ProfileMemberCollection();
            _profileRecurrences = new ProfileRecurrenceCollection();
        }
        /// <summary>
        /// Parameterless constructor, as XmlSerializer requires; it leaves ProfileMembers,
        /// ProfileRecurrences and WorkDays null until deserialization or a caller fills them, which
        /// is why the methods below check those collections for null.
        /// </summary>
        public Profile()
        {
        }

        #endregion

        

        #region Public Properties
        [XmlIgnore]
        public int Id
        {
            get
            {
                return __id; 
            } 
            // This setter and the similar ones below follow one rule: the Specified flag is set on
            // every assignment, so the element is written out even when the value is unchanged,
            // while Dirty is raised only when the value differs.
            set
            {
                __idSpecified = true;
                if (__id != value)
                {
                    this.__id = value;
                    this.Dirty = true;
                }
            }
        }
        /// <summary>
        /// Name has no Specified companion, so its element is written whenever _name is non-null;
        /// IsMatch compares it without regard to case.
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    this.Dirty = true;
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
                    this.Dirty = true;
                }
            }
        }
        /// <summary>
        /// Index passed to TimeZoneInfo.GetTimeZoneInfo by the busy-time methods;
        /// DefualtTimeZoneInfo fills it from the system default.
        /// </summary>
        [XmlIgnore]
        public int TimeZone
        {
            get { return __timeZone; }
            set
            {
                __timeZoneSpecified = true;
                if (__timeZone != value)
                {
                    __timeZone = value;
                    this.Dirty = true;
                }
            }
        }
        [XmlIgnore]
        public bool IsDst
        {
            get { return __isDst; }
            set
            {
                __isDstSpecified = true;
                if (__isDst != value)
                {
                    __isDst = value;
                    this.Dirty = true;
                }
            }
        }
        /// <summary>
        /// When true, GetFreeBusyBlocksForWorkdays and GetFreeBusyDataForRange return empty
        /// collections, so the profile contributes no work-hour or recurrence blocks.
        /// </summary>
        [XmlIgnore]
        public bool IsBasic
        {
            get { return __isBasic; }
            set
            {
                __isBasicSpecified= true;
                if (__isBasic != value)
                {
                    __isBasic = value;
                    this.Dirty = true;
                }
            }
        }
        [XmlIgnore]
        public bool IsDefault
        {
            get { return __isDefault; }
            set
            {
                __isDefaultSpecified = true;
                if (__isDefault != value)
                {
                    __isDefault = value;
                    this.Dirty = true;
                }
            }
        }
        /// <summary>
        /// These properties have no XmlIgnore, so the collections serialize through them; the
        /// setters replace the reference without touching Dirty.
        /// </summary>
        public ProfileMemberCollection ProfileMembers
        {
            get { return _profileMembers; }
            set { _profileMembers = value; }
        }
        public ProfileRecurrenceCollection ProfileRecurrences
        {
            get { return _profileRecurrences; }
            set { _profileRecurrences = value; }
        }

        #endregion

        #region Local Helper Properties
        [XmlIgnore]
        public bool Deleted
        {
            get
            {
                return __deleted;
            }
            set
            {
                __deletedSpecified = true;
                if (__deleted != value)
                {
                    __deleted = value;
                    this.Dirty = true;
                }
            }
        }
        /// <summary>
        /// Unlike the other flags, this setter never raises Dirty; it only records that recurrences
        /// must be sent, and IsProfileBlocksNeedSynch reports it until CleanServerUpdate clears it.
        /// </summary>
        [XmlIgnore]
        public bool RecurrencesChanged
        {
            get
            {
                return __recurrencesChanged;
            }
            set
            {
                __recurrencesChangedSpecified = true;
                __recurrencesChanged = value;
            }
        }
        /// <summary>
        /// Minutes after midnight at which the work day begins; ClearRangeForWorkdays adds it to
        /// each work day's midnight, so 540 means 09:00.
        /// </summary>
        [XmlIgnore]
        public int WorkDayStart
        {
            get
            {
                return __workDayStart;
            }
            set
            {
                __workDayStartSpecified = true;
                if (__workDayStart != value)
                {
                    __workDayStart = value;
                    this.Dirty = true;
                }
            }
        }
        /// <summary>
        /// Minutes after midnight at which the work day ends, read the same way as WorkDayStart;
        /// 1020 means 17:00.
        /// </summary>
        [XmlIgnore]
        public int WorkDayStop
        {
            get
            {
                return __workDayStop;
            }
            set
            {
                __workDayStopSpecified = true;
                if (__workDayStop != value)
                {
                    __workDayStop = value;
                    this.Dirty = true;
                }
            }
        }
        /// <summary>
        /// Days whose work hours are freed; it must be non-null before busy blocks are built for a
        /// profile that is not basic, since ClearRangeForWorkdays calls Contains on it.
        /// </summary>
        public List<DayOfWeek> WorkDays
        {
            get
            {
                return _workDays;
            }
            set
            {
                _workDays = value;
            }
        }
        /// <summary>
        /// Sets IsDst and TimeZone from the system's default zone; both go through their setters,
        /// so they mark the profile Dirty if they change.
        /// </summary>
        public void DefualtTimeZoneInfo()
        {
            this.IsDst = FreeBusyLib.Util.Calendar.TimeZoneInfo.IsSystemDefaultDaylightSavings();
            this.TimeZone = FreeBusyLib.Util.Calendar.TimeZoneInfo.GetDefaultTimeZoneIndex();
        }
        #endregion

        #region Private variables
        /// <summary>
        /// The XML form lives in public fields because XmlSerializer writes only public members;
        /// each __xSpecified bool follows the serializer's Specified naming pattern, so its element
        /// is emitted only after the matching property setter has run.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Id", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        public int __id;
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __idSpecified;
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Name", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "string")]
        public string _name;
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "LastUpdatedDate", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "dateTime")]
        public System.DateTime __lastUpdatedDate;
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __lastUpdatedDateSpecified;
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "TimeZone", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        public int __timeZone;
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __timeZoneSpecified;
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "IsDst", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __isDst;
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __isDstSpecified;
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "IsBasic", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __isBasic;
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __isBasicSpecified;
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "IsDefault", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __isDefault;
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __isDefaultSpecified;

        /// <summary>
        /// Private, so these reach XML only through the public ProfileMembers and
        /// ProfileRecurrences properties.
        /// </summary>
        private ProfileMemberCollection _profileMembers;
        private ProfileRecurrenceCollection _profileRecurrences;


        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Deleted", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean")]
        public bool __deleted;
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __deletedSpecified;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "RecurrencesChanged", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __recurrencesChanged;
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __recurrencesChangedSpecified;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "WorkDayStart", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __workDayStart;
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __workDayStartSpecified;
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "WorkDayStop", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __workDayStop;
        [XmlIgnore]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __workDayStopSpecified;
        /// <summary>
        /// Serialized through the public WorkDays property.
        /// </summary>
        private List<DayOfWeek> _workDays;
        #endregion



        #region Local Functions

        /// <summary>
        /// Copies the other profile's state into this one; the collections are assigned by
        /// reference, so both profiles then share the same member and recurrence collections, and
        /// IsBasic and the work-day fields keep their current values.
        /// </summary>
        public void Copy(Profile profile)
        {
            this.Deleted = profile.Deleted;
            this.Name = profile.Name;
            this.Id = profile.Id;
            this.IsDefault = profile.IsDefault;
            this.LastUpdatedDate = profile.LastUpdatedDate;
            this.ProfileRecurrences = profile.ProfileRecurrences;
            this.ProfileMembers = profile.ProfileMembers;
            this.IsDst = profile.IsDst;
            this.TimeZone = profile.TimeZone;
            this.RecurrencesChanged = profile.RecurrencesChanged;

            this.NeedsServerUpdate = profile.NeedsServerUpdate;
            // Assigned last, so it replaces any Dirty flag the setters above raised and this
            // profile ends with the source's flag.
            this.Dirty = profile.Dirty;
        }
        /// <summary>
        /// Builds a separate profile: WorkDays is copied day by day and both collections through
        /// their own Clone, and a null collection becomes an empty one, so the clone's collections
        /// are never null.
        /// </summary>
        public Profile Clone()
        {
            Profile retVal = new Profile();
            retVal.Deleted = this.Deleted;
            retVal.Name = this.Name;
            retVal.Id = this.Id;
            retVal.IsBasic = this.IsBasic;
            retVal.IsDefault = this.IsDefault;
            retVal.LastUpdatedDate = this.LastUpdatedDate;
            retVal.IsDst = this.IsDst;
            retVal.TimeZone = this.TimeZone;
            retVal.WorkDayStart = this.WorkDayStart;
            retVal.WorkDayStop = this.WorkDayStop;
            // A null WorkDays stays null on the clone.
            if (this.WorkDays != null)
            {
                retVal.WorkDays = new List<DayOfWeek>();
                foreach (DayOfWeek d in this.WorkDays)
                {
                    retVal.WorkDays.Add(d);
                }
            }

            if (this.ProfileMembers != null)
            {
                retVal.ProfileMembers = this.ProfileMembers.Clone();
            }
            else
            {
                retVal.ProfileMembers = new ProfileMemberCollection();
            }
            if (this.ProfileRecurrences != null)
            {
                retVal.ProfileRecurrences = this.ProfileRecurrences.Clone();
            }
            else
            {
                retVal.ProfileRecurrences = new ProfileRecurrenceCollection();
            }
            retVal.RecurrencesChanged = this.RecurrencesChanged;
            retVal.NeedsServerUpdate = this.NeedsServerUpdate;
            // Set after all the setters, which raise Dirty on the fresh profile whenever a value
            // differs from its default, so the clone ends with this profile's flag.
            retVal.Dirty = this.Dirty;
            return retVal;
        }

        /// <summary>
        /// True when the profile itself or any recurrence or member is Dirty; stops at the first
        /// dirty item found.
        /// </summary>
        public bool IsDirty()
        {
            if (this.Dirty)
            {
                return true;
            }
            else
            {
                if (ProfileRecurrences != null)
                {
                    foreach (ProfileRecurrence r in ProfileRecurrences)
                    {
                        if (r.Dirty)
                        {
                            return true;
                        }
                    }
                }

                if (ProfileMembers != null)
                {
                    foreach (ProfileMember m in ProfileMembers)
                    {
                        if (m.Dirty)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counterpart of IsDirty: clears Dirty on every recurrence and member and then on the
        /// profile, so IsDirty returns false until something changes again.
        /// </summary>
        public void Clean()
        {
            if (ProfileRecurrences != null)
            {
                foreach (ProfileRecurrence r in ProfileRecurrences)
                {
                    r.Dirty = false;
                }
            }

            if (ProfileMembers != null)
            {
                foreach (ProfileMember m in ProfileMembers)
                {
                    m.Dirty = false;
                }
            }
            this.Dirty = false;

        }


        /// <summary>
        /// True when any of the three sync checks holds; they short-circuit in the order profile,
        /// recurrences, members.
        /// </summary>
        public bool IsNeedSynch()
        {

            if (this.IsProfileNeedSynch() || this.IsProfileBlocksNeedSynch() || this.IsProfileMembersNeedSynch())
            {
                return true;
            }
            return false;
        }

        public bool IsProfileNeedSynch()
        {
            return NeedsServerUpdate;
        }
        public bool IsProfileBlocksNeedSynch()
        {
            return RecurrencesChanged;
        }
        /// <summary>
        /// Returns true at the first member whose NeedsUpdate is true; a null or empty member
        /// collection means nothing to sync.
        /// </summary>
        public bool IsProfileMembersNeedSynch()
        {
            if (this.ProfileMembers != null)
            {
                foreach (ProfileMember m in ProfileMembers)
                {
                    if (m.NeedsUpdate())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Counterpart of IsNeedSynch: clears the profile's and every recurrence's server flag and
        /// RecurrencesChanged. A member marked IgnoreClean keeps its three change flags this time
        /// and only loses the IgnoreClean mark, so IsProfileMembersNeedSynch still reports it and
        /// the next call clears it.
        /// </summary>
        public void CleanServerUpdate()
        {
            NeedsServerUpdate = false;
            if (this.ProfileRecurrences != null)
            {
                foreach (ProfileRecurrence r in ProfileRecurrences)
                {
                    r.NeedsServerUpdate = false;
                }
            }

            if (this.ProfileMembers != null)
            {
                foreach (ProfileMember m in ProfileMembers)
                {
                    if (m.IgnoreClean)
                    {
                        m.IgnoreClean = false;
                    }
                    else
                    {
                        m.MembershipChanged = false;
                        m.RelationshipChanged = false;
                        m.NeedsServerUpdate = false;
                    }
                }
            }
            this.RecurrencesChanged = false;
        }


        /// <summary>
        /// Converts members and recurrences to local time through their collections; null
        /// collections are skipped.
        /// </summary>
        public void SetToLocalTime()
        {
            if (this.ProfileMembers != null)
            {
                this.ProfileMembers.SetToLocalTime();
            }

            if (this.ProfileRecurrences != null)
            {
                this.ProfileRecurrences.SetToLocalTime();
            }
        }

        public void SetToUniversalTime()
        {
            if (this.ProfileMembers != null)
            {
                this.ProfileMembers.SetToUniversalTime();
            }
            if (this.ProfileRecurrences != null)
            {
                this.ProfileRecurrences.SetToUniversalTime();
            }
        }

        public void SetToTimeZone(TimeZoneInfo zone)
        {
            if (this.ProfileMembers != null)
            {
                this.ProfileMembers.SetToTimeZone(zone);
            }
            if (this.ProfileRecurrences != null)
            {
                this.ProfileRecurrences.SetToTimeZone(zone);
            }
        }
        public void SetToTimeZone(TimeZoneInfo baseZone, TimeZoneInfo targetZone)
        {
            SetToTimeZone(baseZone, targetZone, true);
        }
        /// <summary>
        /// Converts from baseZone to targetZone; with includeMembers false only the recurrences
        /// move, which lets the busy-time methods below shift recurrences temporarily without
        /// touching member data.
        /// </summary>
        public void SetToTimeZone(TimeZoneInfo baseZone, TimeZoneInfo targetZone, bool includeMembers)
        {
            if (includeMembers && this.ProfileMembers != null)
            {
                this.ProfileMembers.SetToTimeZone(baseZone, targetZone);
            }
            if (this.ProfileRecurrences != null)
            {
                this.ProfileRecurrences.SetToTimeZone(baseZone, targetZone);
            }
        }


        /// <summary>
        /// Returns Name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Sets every member's FreeBusyHash to an empty string; nothing is recomputed here.
        /// </summary>
        public void ResetProfileMemberBlockHash()
        {
            if (this.ProfileMembers != null)
            {
                foreach (ProfileMember m in this.ProfileMembers)
                {
                    m.FreeBusyHash = "";
                }
            }
        }


        /// <summary>
        /// Finds the next free interval from now and returns it through start and stop. It works on
        /// a clone so member blocks stay unchanged, unions every member's blocks and caps stop at
        /// the earliest member RangeStop. The walk treats the union as busy blocks ordered by
        /// start: blocks ended before now are skipped; a block covering now moves start to its end
        /// and the next block's start becomes stop; otherwise the first later block's start becomes
        /// stop and start stays now. Example: now 10:00 with blocks 08:00–11:00 and 13:00–14:00
        /// gives start 11:00, stop 13:00.
        /// </summary>
        public void GetNextAvailableTime(ref DateTime start, ref DateTime stop)
        {
            // With no member collection, start and stop are returned unchanged.
            if (this.ProfileMembers == null)
            {
                return;
            }
            DateTime now = System.DateTime.Now;
            start = now;
            // Lowered below to the earliest RangeStop among members with blocks; that value is the
            // result when no busy block lies ahead.
            stop = DateTime.MaxValue;
            bool startFound = false;
            Profile profileClone = this.Clone();
            //--------------------------------------------------
            //Compile profile members available blocks
            FreeBusyBlockCollection blocks = new FreeBusyBlockCollection();
            foreach (ProfileMember m in profileClone.ProfileMembers)
            {
                if (m.FreeBusyBlocks != null)
                {
                    blocks = blocks.Union(m.FreeBusyBlocks.Clone());
                    if (m.RangeStop < stop)
                    {
                        stop = m.RangeStop;
                    }
                }
            }
            //-------------------------------------------------
            //Check Availablity
            foreach (FreeBusyBlock block in blocks)
            {
                if (startFound)
                {
                    stop = block.Start;
                    return;
                }
                else
                {
                    // A block ending exactly at now falls to the next branch and sets start to
                    // now.
                    if (block.Stop < now)
                    {
                        continue;
                    }
                    else if (block.Start < now)
                    {
                        start = block.Stop;
                        startFound = true;
                        continue;
                    }
                    else
                    {
                        stop = block.Start;
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Builds one user's busy times for start–stop in targetTimezone from work-day blocks,
        /// profile recurrence blocks and usersBlocks, which are treated as local-zone times.
        /// Work-day blocks are built for a week on each side of the range so that, after conversion
        /// to targetTimezone, the range is still covered before Trim cuts it back.
        /// </summary>
        public FreeBusyBlockCollection GetUsersCalendar(TimeZoneInfo targetTimezone, DateTime start, DateTime stop, FreeBusyBlockCollection usersBlocks)
        {
            FreeBusyBlockCollection retVal = new FreeBusyBlockCollection();
            // The local zone is looked up by the system's standard name, the profile zone by the
            // stored TimeZone index.
            TimeZoneInfo localTimeZone = TimeZoneInfo.GetTimeZoneInfo(System.TimeZone.CurrentTimeZone.StandardName);
            TimeZoneInfo profileTimeZone = TimeZoneInfo.GetTimeZoneInfo(TimeZone);
            TimeZoneInfo.GetTimeZoneInfo("GMT Standard Time");
            //--------------------------------------------------------------
            //Get local Default Time Zone Recurrences Blocks
            FreeBusyBlockCollection workDayBlocks = GetFreeBusyBlocksForWorkdays(start.AddDays(-7), stop.AddDays(7));
            //--------------------------------------------------------------
            //Get and set Profile Recurrences Blocks
            this.SetToTimeZone(profileTimeZone, localTimeZone, false);
            // ProfileRecurrences must be non-null here; the recurrences are shifted from the
            // profile zone to local before their blocks are generated and shifted back right
            // after, so they end in the zone they started in.
            FreeBusyBlockCollection profileRecBlocks = this.ProfileRecurrences.GetFreeBusyBlocksForRange(start, stop);
            this.SetToTimeZone(localTimeZone, profileTimeZone, false);
            //--------------------------------------------------------------
            //set timezones to local time
            workDayBlocks.SetToLocalTime();
            // Work-day blocks were built in local terms, and the recurrence blocks were generated
            // from recurrences already shifted to local, so both go from local to target.
            workDayBlocks.SetToTimeZone(localTimeZone, targetTimezone);
            profileRecBlocks.SetToTimeZone(localTimeZone, targetTimezone);
            usersBlocks.SetToTimeZone(localTimeZone, targetTimezone);
            //--------------------------------------------------------------
            //Compile everything together
            retVal = workDayBlocks.Union(profileRecBlocks).Union(usersBlocks);
            // Trim drops everything outside start–stop, including the extra week on each side,
            // before Compress runs on the result.
            retVal.Trim(start, stop);
            retVal.Compress();
            return retVal;

        }

        /// <summary>
        /// Returns work-day blocks plus recurrence blocks for the range; a basic profile yields an
        /// empty collection. Recurrences are shifted from GMT to the profile zone to generate
        /// blocks and then shifted back, and the generated blocks are converted from the profile
        /// zone to GMT before the union.
        /// </summary>
        public FreeBusyBlockCollection GetFreeBusyDataForRange(DateTime rangeStart, DateTime rangeStop)
        {
            FreeBusyBlockCollection retVal = new FreeBusyBlockCollection();
            if (!this.IsBasic)
            {
                TimeZoneInfo profileTimeZone = TimeZoneInfo.GetTimeZoneInfo(this.TimeZone);
                TimeZoneInfo GMTTimeZone = TimeZoneInfo.GetTimeZoneInfo("GMT Standard Time");
                //--------------------------------------------------------
                //Get Workday Blocks
                retVal = GetFreeBusyBlocksForWorkdays(rangeStart, rangeStop);
                //--------------------------------------------------------
                //Get Profile Recurrence Blocks
                this.SetToTimeZone(GMTTimeZone, profileTimeZone, false);
                // ProfileRecurrences must be non-null; the surrounding pair of SetToTimeZone calls
                // leaves the stored recurrences in their original zone.
                FreeBusyBlockCollection profileRecurrenceBlocks = this.ProfileRecurrences.GetFreeBusyBlocksForRange(rangeStart, rangeStop);
                this.SetToTimeZone(profileTimeZone, GMTTimeZone, false);
                profileRecurrenceBlocks.SetToTimeZone(profileTimeZone, GMTTimeZone);
                //--------------------------------------------------------
                retVal = retVal.Union(profileRecurrenceBlocks);
            }
            return retVal;
        }

        /// <summary>
        /// Two profiles match when their Ids are equal, or when both names are non-null and equal
        /// after ToLower; a null profile never matches. Example: Id 3 named "Team" and Id 7 named
        /// "TEAM" match.
        /// </summary>
        public bool IsMatch(Profile profile)
        {
            if (profile != null)
            {
                if (this.Id == profile.Id || (this.Name != null && profile.Name != null && this.Name.ToLower() == profile.Name.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Frees each work day's hours inside a busy collection. The loop starts at midnight of
        /// rangeStart's date, so a range starting at 15:00 still clears that day's hours, and it
        /// runs while the date is before rangeStop. ClearRange gets midnight plus WorkDayStart to
        /// midnight plus WorkDayStop, for example 09:00–17:00 for 540 and 1020.
        /// </summary>
        private void ClearRangeForWorkdays(FreeBusyBlockCollection retVal, DateTime rangeStart, DateTime rangeStop)
        {
            for (DateTime date = new DateTime(rangeStart.Year, rangeStart.Month, rangeStart.Day); date < rangeStop; date = date.AddDays(1))
            {
                if (this.WorkDays.Contains(date.DayOfWeek))
                {
                    //Figure out free when work day starts - day start
                    DateTime blockTime = date.AddMinutes(this.WorkDayStart);
                    //Clear when day starts through day end
                    DateTime blockTime2 = date.AddMinutes(this.WorkDayStop);
                    retVal.ClearRange(blockTime, blockTime2);
                }
            }
        }

        /// <summary>
        /// Builds the work-hour busy pattern: one block spanning the whole range, then the work
        /// hours of each work day cleared out. Example: Monday 00:00 to Wednesday 00:00, with
        /// Monday and Tuesday as work days and hours 540–1020, leaves busy time outside 09:00–17:00
        /// on both days. A basic profile returns an empty collection.
        /// </summary>
        public FreeBusyBlockCollection GetFreeBusyBlocksForWorkdays(DateTime rangeStart, DateTime rangeStop)
        {
            FreeBusyBlockCollection retVal = new FreeBusyBlockCollection();
            if (!this.IsBasic)
            {
                //Add Default to busy all day for range 
                FreeBusyBlock fbb = retVal.Add();
                fbb.Start = rangeStart;
                fbb.Stop = rangeStop;

                ClearRangeForWorkdays(retVal, rangeStart, rangeStop);
            }
            return retVal;

        }
        #endregion
    }
}

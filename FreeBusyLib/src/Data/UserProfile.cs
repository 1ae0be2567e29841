/*
 * Holds one scheduling profile: its own settings, the members and blocked times that belong to it,
 * and the dirty and server-update flags that drive saving and synchronising. Every setter except
 * BlocksChanged sets Dirty only when the value really changes, and it also sets the matching
 * Specified flag so XmlSerializer writes that element. IsDirty and IsNeedSynch look through the
 * profile and both collections. Clean and CleanServerUpdate reset those flags after a save or a
 * server sync. The availability helpers either merge the members' busy blocks or expand the
 * profile's blocks for a range, converting stored GMT times to local time and, where asked, to the
 * profile's own zone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using FreeBusyLib.Util.Calendar;
using TimeZoneInfo = FreeBusyLib.Util.Calendar.TimeZoneInfo;

namespace FreeBusyLib.Data
{
  /// <summary>
  /// Custom class to contain UserProfile information to store 
  /// in the UserProfile collection which also contains a number of ProfileMember's
  /// and ProfileBlock's.
  /// </summary>
  [Serializable()]
  public class UserProfile : BaseContainer
  {
    /// <summary>
    /// The XmlSerializer mappings sit on these public backing fields, while the matching properties
    /// are XmlIgnore. A field named as its member plus Specified tells XmlSerializer whether to
    /// write that element, so each element is emitted only after its property has been set at least
    /// once.
    /// </summary>
    [XmlElement(ElementName = "Id", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int"), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public int __id;
    [XmlIgnore, EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __idSpecified;
    [XmlElement(ElementName = "Name", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "string"), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public string _name;
    [XmlElement(ElementName = "LastUpdatedDate", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "dateTime"), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public DateTime __lastUpdatedDate;
    [XmlIgnore, EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __lastUpdatedDateSpecified;
    [XmlElement(ElementName = "TimeZone", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int"), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public int __timeZone;
    [XmlIgnore, EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __timeZoneSpecified;
    [XmlElement(ElementName = "IsDst", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean"), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __isDst;
    [XmlIgnore, EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __isDstSpecified;
    [XmlElement(ElementName = "IsDefault", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean"), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __isDefault;
    [XmlIgnore, EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __isDefaultSpecified;

    ///<summary>
    /// Property: Exposes the container used to hold the collection of ProfileMember's 
    /// for a given user profile.
    ///</summary>
    private ProfileMemberCollection _profileMembers;

    ///<summary>
    /// Property: Exposes the container used to hold the collection of ProfileBlock's 
    /// for a given user profile.
    ///</summary>
    private ProfileBlockCollection _profileBlocks;

    ///<summary>
    /// Property: Is this profile marked as deleted but not purged?
    ///</summary>
    [XmlElement(ElementName = "Deleted", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean"), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __deleted;
    [XmlIgnore, EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __deletedSpecified;

    [XmlElement(ElementName = "BlocksChanged", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean"), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __blocksChanged;
    [XmlIgnore, EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __blocksChangedSpecified;

    [XmlElement(ElementName = "WorkDayStart", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int"), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public int __workDayStart;
    [XmlIgnore, EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __workDayStartSpecified;

    [XmlElement(ElementName = "WorkDayStop", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int"), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public int __workDayStop;
    [XmlIgnore, EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public bool __workDayStopSpecified;

    private List<DayOfWeek> _workDays;

    /// <summary>
    /// Overloaded constructor which takes in a Id as an Integer to initialize 
    /// the UserProfile class.  It also initializes the containers for the ProfileMember
    /// and ProfileBlock collections.
    /// </summary>
    /// <param name="id">The unique identifier for this user profile.</param>
    public UserProfile(int id)
      : this()
    {
      // Id goes through its setter, so __idSpecified becomes true and Dirty is set unless id
      // equals the default 0.
      Id = id;
      // Only this constructor creates the collections. The parameterless one, which XmlSerializer
      // needs, leaves them null until deserialization or a setter fills them, which is why the
      // methods below check for null.
      _profileMembers = new ProfileMemberCollection();
      _profileBlocks = new ProfileBlockCollection();
    }

    ///<summary>
    /// Method: Empty constructor so its easier to debug and so visual studio doesn't
    /// have to auto create it.
    ///</summary>
    public UserProfile() { }

    ///<summary>
    /// Property: Exposes the unique index that represents a UserProfile.
    ///</summary>
    [XmlIgnore]
    public int Id
    {
      get { return __id; }
      set
      {
        // The Specified flag is set even when the value is unchanged, so assigning the current
        // value still makes the element serialize without marking the profile dirty.
        __idSpecified = true;
        if (__id != value)
        {
          __id = value;
          this.Dirty = true;
        }
      }
    }

    ///<summary>
    /// Property: Exposes the name of this given user profile.
    ///</summary>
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

    ///<summary>
    /// Property: Exposes the last date and time that this user profile was updated by the server.
    ///</summary>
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

    ///<summary>
    /// Property: Exposes the container used to hold the collection of ProfileMember's 
    /// for a given user profile.
    ///</summary>
    public ProfileMemberCollection ProfileMembers
    {
      get { return _profileMembers; }
      set { _profileMembers = value; }
    }

    ///<summary>
    /// Property: Exposes the container used to hold the collection of ProfileBlock's 
    /// for a given user profile.
    ///</summary>
    public ProfileBlockCollection ProfileBlocks
    {
      get { return _profileBlocks; }
      set { _profileBlocks = value; }
    }

    /// <summary>
    /// Property: Used to track profiles which are marked as deleted but have not 
    /// yet been purged on the server.
    /// </summary>
    [XmlIgnore]
    public bool Deleted
    {
      get { return __deleted; }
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
    /// Property: Tracks if the calendar has changed.
    /// </summary>
    [XmlIgnore]
    public bool BlocksChanged
    {
      get { return __blocksChanged; }
      set
      {
        // Unlike the other setters, this one never touches Dirty, so changing only BlocksChanged
        // does not make IsDirty report a change.
        __blocksChangedSpecified = true;
        __blocksChanged = value;
      }
    }


    [XmlIgnore]
    public int WorkDayStart
    {
      get { return __workDayStart; }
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

    [XmlIgnore]
    public int WorkDayStop
    {
      get { return __workDayStop; }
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
    /// Public and not XmlIgnore, so XmlSerializer writes the list through this property; replacing
    /// the list never sets Dirty.
    /// </summary>
    public List<DayOfWeek> WorkDays
    {
      get { return _workDays; }
      set { _workDays = value; }
    }

    /// <summary>
    /// Takes the system's default DST setting and zone index from the project TimeZoneInfo helper;
    /// going through the setters marks the profile dirty only if either value differs.
    /// </summary>
    public void DefualtTimeZoneInfo()
    {
      IsDst = TimeZoneInfo.IsSystemDefaultDaylightSavings();
      TimeZone = TimeZoneInfo.GetDefaultTimeZoneIndex();
    }

    ///<summary>
    /// Methods: Copies from one UserProfile to another.
    ///<param name="profile">The from UserProfile to be copied.</param>
    ///</summary>
    public void Copy(UserProfile profile)
    {
      // The collections are assigned by reference rather than cloned, so both profiles hold the
      // same member and block collections afterwards. Dirty is assigned last because the earlier
      // setters can set it to true.
      this.Deleted = profile.Deleted;
      this.Name = profile.Name;
      this.Id = profile.Id;
      this.IsDefault = profile.IsDefault;
      this.LastUpdatedDate = profile.LastUpdatedDate;
      this.ProfileBlocks = profile.ProfileBlocks;
      this.ProfileMembers = profile.ProfileMembers;
      this.IsDst = profile.IsDst;
      this.TimeZone = profile.TimeZone;
      this.WorkDayStart = profile.WorkDayStart;
      this.WorkDayStop = profile.WorkDayStop;
      this.WorkDays = profile.WorkDays;
      this.BlocksChanged = profile.BlocksChanged;
      this.NeedsServerUpdate = profile.NeedsServerUpdate;
      this.Dirty = profile.Dirty;
    }

    ///<summary>
    /// Methods: Creates a clone of this UserProfile
    ///</summary>
    ///<returns>Returns a new UserProfile with the same values.</returns>
    public UserProfile Clone()
    {
      // The parameterless constructor leaves the collections null; below, each one is filled from
      // the source collection's Clone, or with an empty collection when the source has none. A
      // null WorkDays list stays null.
      UserProfile ret = new UserProfile();
      ret.Deleted = this.Deleted;
      ret.Name = this.Name;
      ret.Id = this.Id;
      ret.IsDefault = this.IsDefault;
      ret.LastUpdatedDate = this.LastUpdatedDate;
      ret.IsDst = this.IsDst;
      ret.TimeZone = this.TimeZone;
      ret.WorkDayStart = this.WorkDayStart;
      ret.WorkDayStop = this.WorkDayStop;
      if (this.WorkDays != null)
        ret.WorkDays = new List<DayOfWeek>(this.WorkDays);
      if (this.ProfileMembers != null)
        ret.ProfileMembers = this.ProfileMembers.Clone();
      else
        ret.ProfileMembers = new ProfileMemberCollection();
      if (this.ProfileBlocks != null)
        ret.ProfileBlocks = this.ProfileBlocks.Clone();
      else
        ret.ProfileBlocks = new ProfileBlockCollection();
      ret.BlocksChanged = this.BlocksChanged;
      ret.NeedsServerUpdate = this.NeedsServerUpdate;
      // Dirty is copied last because the setters above set it to true whenever a value differs
      // from the fresh object's defaults, for example any non-null Name.
      ret.Dirty = this.Dirty;
      return ret;
    }

    /// <summary>
    /// Reports pending local changes: the profile's own flag first, then the first dirty block or
    /// member. Null collections count as clean.
    /// </summary>
    public bool IsDirty()
    {
      if (this.Dirty)
        return true;
      //If dirty is false lets check our collections for dirty members.
      if (ProfileBlocks != null)
        foreach (ProfileBlock pb in ProfileBlocks)
          if (pb.Dirty) return true;
      if (ProfileMembers != null)
        foreach (ProfileMember pm in ProfileMembers)
          if (pm.Dirty) return true;
      return false;
    }

    /// <summary>
    /// Clears the dirty flag on every block, every member and the profile itself; null collections
    /// are skipped.
    /// </summary>
    public void Clean()
    {
      if (ProfileBlocks != null)
        foreach(ProfileBlock pb in ProfileBlocks)
          pb.Dirty = false;
      if (ProfileMembers != null)
        foreach (ProfileMember pm in ProfileMembers)
          pm.Dirty = false;
      this.Dirty = false;
    }

    /// <summary>
    /// True when the profile, any block or any member still needs sending to the server; the check
    /// stops at the first part that is true.
    /// </summary>
    public bool IsNeedSynch()
    {
      if (this.IsProfileNeedSynch() || this.IsProfileBlocksNeedSynch() || this.IsProfileMembersNeedSynch())
        return true;
      return false;
    }

    public bool IsProfileNeedSynch()
    {
      return NeedsServerUpdate;
    }

    public bool IsProfileBlocksNeedSynch()
    {
      if (ProfileBlocks != null)
        foreach (ProfileBlock pb in ProfileBlocks)
          if (pb.NeedsServerUpdate) return true;
      return false;
    }

    /// <summary>
    /// Members are asked through NeedsUpdate() rather than through one flag, so everything that
    /// method combines counts here.
    /// </summary>
    public bool IsProfileMembersNeedSynch()
    {
      if (ProfileMembers != null)
        foreach (ProfileMember pm in ProfileMembers)
          if (pm.NeedsUpdate()) return true;
      return false;
    }

    /// <summary>
    /// Clears the server-update flags after a sync. A member with IgnoreClean set keeps its flags
    /// through one call and only has IgnoreClean reset, so the next call clears it; two calls in a
    /// row leave every member cleared.
    /// </summary>
    public void CleanServerUpdate()
    {
      NeedsServerUpdate = false;
      if (ProfileBlocks != null)
        foreach (ProfileBlock pb in ProfileBlocks)
          pb.NeedsServerUpdate = false;
      if (ProfileMembers != null)
        foreach (ProfileMember pm in ProfileMembers)
        {
          if (!pm.IgnoreClean)
          {
            // Blocks no longer track membership records, so no
            // need to check if daily or weekly blocks changed,
            // just reset the flags
            pm.MembershipChanged = false;
            pm.RelationshipChanged = false;
            pm.NeedsServerUpdate = false;
          }
          else
            pm.IgnoreClean = false;
        }
    }

    /// <summary>
    /// Requires ProfileMembers to be non-null, because the collection is used here without a check.
    /// </summary>
    public void SetToLocalTime()
    {
      this.ProfileMembers.SetToLocalTime();
    }

    public void SetToUniversalTime()
    {
      this.ProfileMembers.SetToUniversalTime();
    }

    public override string ToString()
    {
      return Name;
    }

    /// <summary>
    /// Blanks every member's FreeBusyHash; does nothing when the profile has no member collection.
    /// </summary>
    public void ResetProfileMemberBlockHash()
    {
      if (ProfileMembers != null)
      {
        foreach (ProfileMember pm in ProfileMembers)
        {
          pm.FreeBusyHash = "";
        }
      }
    }

    /// <summary>
    /// Finds the first free gap from now in the merged busy blocks of all members and returns it
    /// through start and stop; both are left untouched when there is no member collection.
    /// </summary>
    public void GetNextAvailableTime(ref DateTime start, ref DateTime stop)
    {
      if (ProfileMembers == null)
        return;

      DateTime now = DateTime.Now;
      start = now;
      stop = DateTime.MaxValue;
      bool startFound = false;

      UserProfile up = Clone();

      FreeBusyBlockCollection mergedMember = new FreeBusyBlockCollection();

      foreach (ProfileMember pm in up.ProfileMembers)
      {
        if (pm.FreeBusyBlocks != null)
        {
          mergedMember = mergedMember.Union(pm.FreeBusyBlocks.Clone());
          // stop starts at MaxValue and drops to the earliest RangeStop of any member with blocks,
          // so when no busy time lies after now the gap runs to the end of the shortest member
          // range.
          if (pm.RangeStop < stop) stop = pm.RangeStop;
        }
      }
      // Scans the merged blocks in collection order. Example with now 10:00 and busy blocks
      // 9:00–11:00 and 13:00–14:00: the first block straddles now, so start becomes 11:00 and
      // startFound is set, and the next block sets stop to 13:00. If the first block after now began
      // at 12:00 instead, start would stay at now and stop would become 12:00.
      foreach (FreeBusyBlock fb in mergedMember)
      {
        if (startFound)
        {
          stop = fb.Start;
          return;
        }
        else if (fb.Stop >= now)
        {
          // Blocks that ended before now were skipped above; a block ending exactly at now still
          // counts and moves start to its stop.
          if (fb.Start < now)
          {
            start = fb.Stop;
            startFound = true;
          }
          else
          {
            stop = fb.Start;
            return;
          }
        }
      }

      // Reached when the scan ends with startFound set or finds no block after now, so stop keeps the
      // range limit found above.
      return;
    }

    /// <summary>
    /// Builds the profile's busy blocks for start to stop in the given zone, merged with the
    /// caller's blocks.
    /// </summary>
    public FreeBusyBlockCollection GetUsersCalendar(TimeZoneInfo timeZone, DateTime start, DateTime stop, FreeBusyBlockCollection usersBlocks)
    {
      FreeBusyData freeBusy = new FreeBusyData();
      freeBusy.RangeStart = start;
      freeBusy.RangeStop = stop;
      // The range is widened by a week on each side so that blocks moved across the range edges by
      // the zone conversions below are still present when Trim cuts the result to start to stop.
      freeBusy.FreeBusyBlocks = ProfileBlocks.GetFreeBusyBlocksForRange(start.AddDays(-7), stop.AddDays(7));

      // Adjust from DB from 24 hour time to 12:00 AM Start time.
      TimeZoneInfo localTimeZone = TimeZoneInfo.GetTimeZoneInfo(System.TimeZone.CurrentTimeZone.StandardName);
      TimeZoneInfo universalTimeZone = TimeZoneInfo.GetTimeZoneInfo("GMT Standard Time");
      // Stored blocks are converted from GMT to the machine's local zone before the Union, so both
      // sets are in local time when they merge.
      freeBusy.AdjustTime(universalTimeZone, localTimeZone, false);
      freeBusy.FreeBusyBlocks.Compress();

      // The merge happens before any conversion to the target zone, so the profile's blocks and
      // the caller's blocks shift together.
      freeBusy.FreeBusyBlocks = freeBusy.FreeBusyBlocks.Union(usersBlocks);

      // Adjust from CurrentTimeZone to the Specified Timezon stored for this profile
      if (timeZone.Index != localTimeZone.Index)
        freeBusy.AdjustTime(localTimeZone, timeZone, true);

      // Trim and compress range from the FreeBusy Blocks.
      freeBusy.FreeBusyBlocks.Trim(start, stop);
      freeBusy.FreeBusyBlocks.Compress();

      return freeBusy.FreeBusyBlocks;
    }

    /// <summary>
    /// Same GMT-to-local expansion as GetUsersCalendar, but it uses only the profile's own blocks
    /// and has no target-zone step.
    /// </summary>
    public FreeBusyBlockCollection GetUserProfileBlocks( DateTime start, DateTime stop, FreeBusyBlockCollection usersBlocks)
    {
      FreeBusyData freeBusy = new FreeBusyData();
      freeBusy.RangeStart = start;
      freeBusy.RangeStop = stop;
      freeBusy.FreeBusyBlocks = ProfileBlocks.GetFreeBusyBlocksForRange(start.AddDays(-7), stop.AddDays(7));

      // Adjust from DB from 24 hour time to 12:00 AM Start time.
      TimeZoneInfo localTimeZone = TimeZoneInfo.GetTimeZoneInfo(System.TimeZone.CurrentTimeZone.StandardName);
      TimeZoneInfo universalTimeZone = TimeZoneInfo.GetTimeZoneInfo("GMT Standard Time");
      freeBusy.AdjustTime(universalTimeZone, localTimeZone, false);
      freeBusy.FreeBusyBlocks.Compress();

      // Trim and compress range from the FreeBusy Blocks.
      freeBusy.FreeBusyBlocks.Trim(start, stop);
      freeBusy.FreeBusyBlocks.Compress();

      return freeBusy.FreeBusyBlocks;
    }

    /// <summary>
    /// Returns the stored blocks for the range with no zone conversion, so their times stay as
    /// stored.
    /// </summary>
    public FreeBusyBlockCollection GetUserProfileBlocksNonAdjusted(DateTime start, DateTime stop, FreeBusyBlockCollection usersBlocks)
    {
      FreeBusyData freeBusy = new FreeBusyData();
      freeBusy.RangeStart = start;
      freeBusy.RangeStop = stop;
      freeBusy.FreeBusyBlocks = ProfileBlocks.GetFreeBusyBlocksForRange(start, stop.AddDays(7));

      freeBusy.FreeBusyBlocks.Compress();

      // Trim and compress range from the FreeBusy Blocks.
      freeBusy.FreeBusyBlocks.Trim(start, stop);
      freeBusy.FreeBusyBlocks.Compress();

      return freeBusy.FreeBusyBlocks;
    }
  }
}

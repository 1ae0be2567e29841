/*
 * Holds one calendar's free/busy blocks over a date range, together with a snapshot date and two
 * hashes, one for server data and one for local provider data, used to tell whether the blocks
 * changed. XmlSerializer writes the public double-underscore fields, and the property setters turn
 * on their paired ...Specified flags. The properties themselves are XmlIgnore'd and mark the
 * inherited Dirty flag when a value really changes. Beyond storage, the class builds a default
 * snapshot window, converts all times between UTC, local and named zones, clamps the range, shifts
 * blocks between viewer zones, and finds the next free slot from now.
 */
using System;
using System.Xml.Serialization;
using FreeBusyLib.Util.Calendar;
using System.ComponentModel;

namespace FreeBusyLib.Data
{
    [Serializable()]
    public class FreeBusyData : BaseContainer
    {

        #region Fields

        /// <summary>
        /// Serialized form of Id; by XmlSerializer's Specified convention it is written only when
        /// __idSpecified is true.
        /// </summary>
        [XmlElement(ElementName = "Id", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public System.Int32 __id;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __idSpecified;

        /// <summary>
        /// The hash fields have no Specified flag; as non-nullable strings they are left out of the
        /// XML when null.
        /// </summary>
        [XmlElement( ElementName = "FreeBusyHash", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "string" )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public System.String _freeBusyHash;

        [XmlElement( ElementName = "FreeBusyHashLocal", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "string" )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public System.String _freeBusyHashLocal;

        [XmlElement( ElementName = "RangeStart", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "dateTime" )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public System.DateTime __rangeStart;

        [XmlIgnore()]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public bool __rangeStartSpecified;

        [XmlElement( ElementName = "RangeStop", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "dateTime" )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public System.DateTime __rangeStop;

        [XmlIgnore()]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public bool __rangeStopSpecified;

        /// <summary>
        /// Not serialized through a field: the public FreeBusyBlocks property, which has no
        /// XmlIgnore, carries the blocks in the XML.
        /// </summary>
        private FreeBusyBlockCollection _freeBusyBlocks;

        [XmlElement( ElementName = "DoNotRenderEmptyData", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean" )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public System.Boolean __doNotRenderEmptyData;

        [XmlIgnore()]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public bool __doNotRenderEmptyDataSpecified;

        /// <summary>
        /// Written when __snapshotDateSpecified is true; the SnapshotDate setter sets that flag but
        /// never marks Dirty.
        /// </summary>
        [XmlElement(ElementName = "SnapshotDate", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "dateTime")]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public System.DateTime __snapshotDate;

        [XmlIgnore()]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public bool __snapshotDateSpecified;

        #endregion

        #region Construction

        public FreeBusyData()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting Id always marks it specified, even when the value is the same, but marks Dirty
        /// only on a change.
        /// </summary>
        [XmlIgnore]
        public System.Int32 Id
        {
            get { return __id; }
            set 
            {
                __idSpecified = true;
                if (__id != value)
                {
                    __id = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// A hash value that represents the contents of this data.
        /// If the hash of this data differs from the hash of the target (server or local), then it
        /// should be updated.
        /// Contains no value if this information has not come from the server, be it user information 
        /// or attendee information.  Not relevant for 3rd party calendars.
        /// </summary>
        [XmlIgnore]
        public string FreeBusyHash
        {
            get{return _freeBusyHash;}
            // Marks Dirty only when the hash actually changes; assigning the same value leaves
            // Dirty as it was.
            set
            {
                if (_freeBusyHash != value)
                {
                    _freeBusyHash = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// A hash value that represents the contents of this data.
        /// If the hash of this data differs from the hash of the target (server or local), then it
        /// should be updated.
        /// Contains no value if this information has not come from the user's 3rd party provider.
        /// </summary>
        [XmlIgnore]
        public string FreeBusyHashLocal
        {
            get { return _freeBusyHashLocal; }
            set
            {
                if (_freeBusyHashLocal != value)
                {
                    _freeBusyHashLocal = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Get or set the date in which this free/busy information pertains.
        /// This date indicates the earliest date of the data that is stored here.
        /// </summary>
        [XmlIgnore]
        public System.DateTime RangeStart
        {
            get { return __rangeStart; }
            set 
            {
                __rangeStartSpecified = true;
                if (__rangeStart != value)
                {
                    __rangeStart = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Get or set the date in which this free/busy information pertains.
        /// This date indicates the last date of the data that is stored here.
        /// </summary>
        [XmlIgnore]
        public System.DateTime RangeStop
        {
            get { return __rangeStop; }
            set 
            {
                __rangeStopSpecified = true;
                if (__rangeStop != value)
                {
                    __rangeStop = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// A collection of blocks of time that pertain to this date
        /// </summary>
        public FreeBusyBlockCollection FreeBusyBlocks
        {
            get{return _freeBusyBlocks;}
            // Replacing the block collection leaves Dirty unchanged.
            set{_freeBusyBlocks = value;}
        }

        /// <summary>
        /// Get or set the flag that indicates if the object wants empty data to be
        /// rendered or not.  This is usually useful for the free/busy webservice.
        /// </summary>
        [XmlIgnore]
        public bool DoNotRenderEmptyData
        {
            get{return __doNotRenderEmptyData;}
            // Only records the flag and marks it specified; changing it does not mark Dirty.
            set 
            {
                __doNotRenderEmptyDataSpecified = true;
                __doNotRenderEmptyData = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Called to create the proper free busy data from the appropriate start and stop times
        /// </summary>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        public FreeBusyData(DateTime start, DateTime stop)
        {
            // The range is set through the properties, so a new instance has both range fields
            // specified and starts dirty unless both ends equal DateTime.MinValue.
            SnapshotDate = DateTime.Now;
            RangeStart = start;
            RangeStop = stop;
        }

        /// <summary>
        /// Get or set the snapshot date of this data.  This is the date in which this information was taken.
        /// </summary>
        [XmlIgnore]
        public DateTime SnapshotDate
        {
            get{return __snapshotDate;}
            set
            {
                __snapshotDateSpecified = true;
                __snapshotDate = value;
            }
        }

        /// <summary>
        /// Called when adding a free busy block for a specific time range
        /// </summary>
        /// <param name="block"></param>
        public void AddFreeBusyBlock(FreeBusyBlock block)
        {
            // The collection is created on the first add, so a fresh instance keeps FreeBusyBlocks
            // null until a block is added.
            if(FreeBusyBlocks == null)
            {
                _freeBusyBlocks = new FreeBusyBlockCollection();
            }
            FreeBusyBlocks.Add(block);
        }

        /// <summary>
        /// Called when adding a free busy block for a specific time range
        /// </summary>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        public void AddFreeBusyBlock(System.DateTime start, System.DateTime stop)
        {
            if (FreeBusyBlocks == null)
            {
                _freeBusyBlocks = new FreeBusyBlockCollection();
            }
            FreeBusyBlocks.Add(new FreeBusyBlock(start, stop));
        }

        /// <summary>
        /// Sets a nine-week window that starts on the Sunday on or before the date a week ago.
        /// Example: on a Wednesday, seven days back is the previous Wednesday; walking back from
        /// there reaches the Sunday three days earlier, ten days ago, and the stop is midnight 63
        /// days after that Sunday.
        /// </summary>
        public void DefaultStartStopTimes()
        {
            RangeStart = GetStartTimeForSnapshot();
            RangeStop = GetStopTimeForSnapshot(RangeStart);
        }

        /// <summary>
        /// Called to get the start time for a snapshot.  This will usually be a calendar week back
        /// </summary>
        /// <returns></returns>
        private DateTime GetStartTimeForSnapshot()
        {
            // Today has no time part, so the start is always a midnight.
            return(GetLastSundayFrom(System.DateTime.Today.AddDays(-7)));
        }

        /// <summary>
        /// Get the last sunday that occurred in the specified time
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private DateTime GetLastSundayFrom(DateTime date)
        {
            DateTime result = date;
            // Returns the date itself when it is already a Sunday; otherwise it steps back at most
            // six days.
            while(result.DayOfWeek != DayOfWeek.Sunday)
            {
                result = result.AddDays(-1);
            }
            return(result);
        }

        /// <summary>
        /// Called to get the stop time for a snapshot.  This is nine weeks after the start
        /// </summary>
        /// <param name="start"></param>
        /// <returns></returns>
        private DateTime GetStopTimeForSnapshot(DateTime start)
        {
            // 9*7 is 63 days; Date drops any time part of the start.
            return(start.AddDays(9*7).Date);
        }

        /// <summary>
        /// DateTime.ToLocalTime treats Unspecified values as UTC and returns Local ones unchanged,
        /// so the result depends on each value's Kind. When present, the blocks are converted by
        /// their collection.
        /// </summary>
        public void SetToLocalTime()
        {
            RangeStart = RangeStart.ToLocalTime();
            RangeStop = RangeStop.ToLocalTime();
            if(FreeBusyBlocks != null)
            {
                FreeBusyBlocks.SetToLocalTime();
            }
        }
        
        /// <summary>
        /// Mirrors SetToLocalTime: ToUniversalTime treats Unspecified values as local time.
        /// </summary>
        public void SetToUniversalTime()
        {
            RangeStart = RangeStart.ToUniversalTime();
            RangeStop = RangeStop.ToUniversalTime();
            if(FreeBusyBlocks != null)
            {
                FreeBusyBlocks.SetToUniversalTime();
            }
        }

        /// <summary>
        /// Treats the range as UTC and converts it into the given zone; the blocks are converted
        /// the same way by their collection.
        /// </summary>
        public void SetToTimeZone(Util.Calendar.TimeZoneInfo zone)
        {
            RangeStart = Util.Calendar.TimeZoneInfo.ConvertUtcToTimeZone(RangeStart, zone);
            RangeStop = Util.Calendar.TimeZoneInfo.ConvertUtcToTimeZone(RangeStop, zone);
            if (FreeBusyBlocks != null)
            {
                FreeBusyBlocks.SetToTimeZone(zone);
            }
        }

        /// <summary>
        /// Converts from baseZone to targetZone instead of from UTC.
        /// </summary>
        public void SetToTimeZone(Util.Calendar.TimeZoneInfo baseZone, Util.Calendar.TimeZoneInfo targetZone)
        {
            RangeStart = Util.Calendar.TimeZoneInfo.ConvertTimeZoneToTimeZone(RangeStart, baseZone, targetZone);
            RangeStop = Util.Calendar.TimeZoneInfo.ConvertTimeZoneToTimeZone(RangeStop, baseZone, targetZone);
            if (FreeBusyBlocks != null)
            {
                FreeBusyBlocks.SetToTimeZone(baseZone, targetZone);
            }
        }

        /// <summary>
        /// Clamps the range into the bounds from start to stop, and collapses the range if that
        /// leaves it reversed; the blocks are not touched. Example: a range of 08:00 to 18:00 with
        /// bounds 09:00 to 12:00 becomes 09:00 to 12:00. With bounds 19:00 to 20:00, the start
        /// moves to 19:00, the 18:00 stop now precedes it, and the stop is raised to 19:00.
        /// </summary>
        public void NormalizeRange(DateTime start, DateTime stop)
        {
            if (RangeStart < start)
            {
                RangeStart = start;
            }
            if (RangeStop > stop)
            {
                RangeStop = stop;
            }
            if (RangeStop < RangeStart)
            {
                RangeStop = RangeStart;
            }
        }

        /// <summary>
        /// Copies through the property setters, which mark the clone dirty, so Dirty and
        /// NeedsServerUpdate are copied last to give the clone the source's flags. The blocks are
        /// copied with their collection's own Clone, and a null collection stays null.
        /// </summary>
        public FreeBusyData Clone()
        {
            FreeBusyData result = new FreeBusyData();
            result.Id = this.Id;
            result.SnapshotDate = this.SnapshotDate;
            result.FreeBusyHash = this.FreeBusyHash;
            result.FreeBusyHashLocal = this.FreeBusyHashLocal;
            result.DoNotRenderEmptyData = this.DoNotRenderEmptyData;
            result.RangeStart = this.RangeStart;
            result.RangeStop = this.RangeStop;
            if (this.FreeBusyBlocks != null)
            {
                result.FreeBusyBlocks = this.FreeBusyBlocks.Clone();
            }
            result.Dirty = this.Dirty;
            result.NeedsServerUpdate = this.NeedsServerUpdate;

            return( result );
        }

        /// <summary>
        /// Shifts each block's start and stop by the minute offset between the two zones at that
        /// instant, so the two ends can move by different amounts across a daylight-saving change.
        /// </summary>
        public void AdjustTime(
            Util.Calendar.TimeZoneInfo systemInfo,
            Util.Calendar.TimeZoneInfo controlInfo,
            bool adjustDaylightSavings)
        {
            if (FreeBusyBlocks != null)
            {
                foreach (FreeBusyBlock item in this.FreeBusyBlocks)
                {
                    int startOffset = GetBlockViewerTimeOffset(systemInfo, controlInfo, adjustDaylightSavings, item.Start);
                    int stopOffset = GetBlockViewerTimeOffset(systemInfo, controlInfo, adjustDaylightSavings, item.Stop);
                    // MinValue and MaxValue are left as they are, since adding an offset to them
                    // could fall outside the DateTime range.
                    if (item.Start != DateTime.MinValue && item.Start != DateTime.MaxValue)
                    {
                        item.Start = item.Start.AddMinutes(startOffset);
                    }
                    if (item.Stop != DateTime.MinValue && item.Stop != DateTime.MaxValue)
                    {
                        item.Stop = item.Stop.AddMinutes(stopOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Returns localBias minus systemBias in minutes. When daylight saving is not to be
        /// adjusted and the control zone is in daylight time at that instant, it adds the control
        /// zone's DaylightBias minutes. Example: a systemBias of 60 and a localBias of 120 minutes
        /// give -(60 - 120) = 60. If adjustDaylightSavings is false and the control zone is in
        /// daylight time with a DaylightBias of -60, the result is 0.
        /// </summary>
        public static int GetBlockViewerTimeOffset(
            Util.Calendar.TimeZoneInfo systemInfo,
            Util.Calendar.TimeZoneInfo controlInfo,
            bool adjustDaylightSavings,
            DateTime time)
        {
            // Both offsets and both daylight flags are looked up for the same UTC instant;
            // ToUniversalTime treats an Unspecified time as local.
            DateTime utc = time.ToUniversalTime();
            TimeSpan systemBias = Util.Calendar.TimeZoneInfo.GetUtcOffsetFromLocal(utc, systemInfo);
            TimeSpan localBias = Util.Calendar.TimeZoneInfo.GetUtcOffsetFromLocal(utc, controlInfo);
            bool systemUsingDst = Util.Calendar.TimeZoneInfo.GetIsDalightSavingsFromUtc(utc, systemInfo);
            bool localUsingDst = Util.Calendar.TimeZoneInfo.GetIsDalightSavingsFromUtc(utc, controlInfo);
            int daylightAdjustment = 0;
            if (!adjustDaylightSavings)
            {
                if (localUsingDst) {daylightAdjustment += (int)controlInfo.DaylightBias.TotalMinutes;}
            }
            return((int)(-(systemBias.TotalMinutes - localBias.TotalMinutes)) + daylightAdjustment);
        }

        /// <summary>
        /// Fills start and stop with the first free window from now, walking blocks taken to be in
        /// start order; if the range is reversed, the ref arguments are left untouched. Example:
        /// with now at 10:00 and blocks 09:00 to 10:30 and 11:00 to 12:00, the window is 10:30 to
        /// 11:00. With a single block 13:00 to 14:00, it is 10:00 to 13:00. With no later block,
        /// the stop stays RangeStop.
        /// </summary>
        public void GetNextAvailableTime(ref DateTime start, ref DateTime stop)
        {
            if (RangeStop < RangeStart)
            {
                return;
            }
            var now = DateTime.Now;
            start = now;
            stop = RangeStop;
            bool wasBack2Back = false;
            if (FreeBusyBlocks != null)
            {
                foreach(FreeBusyBlock fb in FreeBusyBlocks)
                {
                    // After a block that covers now, the next block's start closes the window,
                    // whatever its value.
                    if (wasBack2Back)
                    {
                        // A block starting by the end of the busy run extends the run.
                        if (fb.Start <= start)
                        {
                            if (fb.Stop > start) { start = fb.Stop; }
                            continue;
                        }
                        stop = fb.Start;
                        return;
                    }
                    // Blocks that ended before now cannot affect the window.
                    if (fb.Stop < now)
                    {
                        continue;
                    }
                    if (fb.Start < now)
                    {
                        start = fb.Stop;
                        wasBack2Back = true;
                    }
                    else
                    {
                        stop = fb.Start;
                        return;
                    }
                }
            }
        }


        #endregion
    }
}

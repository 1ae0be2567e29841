/*
 * Holds one time span as a start and a stop DateTime. Helpers convert both ends together between
 * local, universal and named time zones, copy the span, and order spans by start time so a list of
 * them can be sorted.
 */
using System;

namespace FreeBusyLib.Data
{
	[Serializable]
	public class FreeBusyBlock : IComparable
	{
		public FreeBusyBlock() {}
        public FreeBusyBlock(DateTime start, DateTime stop)
		{
			_start = start;
			_stop = stop;
		}

		public DateTime Start
		{
			get {return _start;}
			set {_start = value;}
		}

		public DateTime Stop
		{
			get {return _stop;}
			set {_stop = value;}
		}

		public void SetToLocalTime()
		{
			Start = Start.ToLocalTime();
			Stop = Stop.ToLocalTime();
		}

		public void SetToUniversalTime()
		{
			Start = Start.ToUniversalTime();
			Stop = Stop.ToUniversalTime();
		}

		/// <summary>
		/// Treats both ends as UTC before converting them into the given zone.
		/// </summary>
		public void SetToTimeZone(FreeBusyLib.Util.Calendar.TimeZoneInfo zone) {
			Start = FreeBusyLib.Util.Calendar.TimeZoneInfo.ConvertUtcToTimeZone(Start, zone);
			Stop = FreeBusyLib.Util.Calendar.TimeZoneInfo.ConvertUtcToTimeZone(Stop, zone);
		}

		public void SetToTimeZone(FreeBusyLib.Util.Calendar.TimeZoneInfo baseZone, FreeBusyLib.Util.Calendar.TimeZoneInfo targetZone) {
			Start = FreeBusyLib.Util.Calendar.TimeZoneInfo.ConvertTimeZoneToTimeZone(Start, baseZone, targetZone);
			Stop = FreeBusyLib.Util.Calendar.TimeZoneInfo.ConvertTimeZoneToTimeZone(Stop, baseZone, targetZone);
		}
		
		public FreeBusyBlock Clone() {
			FreeBusyBlock block = new FreeBusyBlock();
			block.Start = this.Start;
			block.Stop = this.Stop;
			return block;
		}

		/// <summary>
		/// Shows only the time of day, so spans on different dates can print alike.
		/// </summary>
		public override string ToString()
		{
			return Start.ToLongTimeString() + " --> " + Stop.ToLongTimeString();		
		}
		#region privates
		DateTime _start;
		DateTime _stop;
		#endregion
		#region IComparable Members

		/// <summary>
		/// Orders by Start alone, so two spans with equal starts compare as 0 whatever their Stop;
		/// any argument that is not a FreeBusyBlock, null included, throws.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is FreeBusyBlock) {
				FreeBusyBlock busyBlock = obj as FreeBusyBlock;
				return Start.CompareTo(busyBlock.Start);
			}
			else {
				throw new ArgumentException("obj is not a FreeBusyBlock");
			}
		}

		#endregion
	}
}

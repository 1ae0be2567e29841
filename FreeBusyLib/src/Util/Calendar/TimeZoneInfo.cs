/*
 * Holds a list of time zone records, each with a base bias, a daylight bias and
 * month/week/day-of-week transition rules, and converts wall-clock times between a zone and UTC.
 * The list comes from the built-in array in the static field, and a registry reader can build the
 * same records from the values under the Windows time zones key. Every conversion calls
 * GetDaylightTime, which uses GetRelativeDate to turn a zone's rule into concrete dates for the
 * year of the time given. A FromLocal or FromUtc check then decides whether daylight time applies,
 * and the offset is the negated Bias, less DaylightBias when it does. Zone-to-zone conversion goes
 * source to UTC to destination, and separate helpers read the machine's automatic daylight setting
 * and test how its own clock treats March 2007 in US zones.
 */
using System;
using System.Globalization;
using System.Collections;
using Microsoft.Win32;

namespace FreeBusyLib.Util.Calendar
{
	/// <summary>
	/// Instances are immutable once built and come only from the private constructors, either the
	/// built-in table or GetTimeZonesFromRegistry. All lookups and conversions are static and take
	/// the zone as an argument.
	/// </summary>
	public class TimeZoneInfo
	{
		private string m_displayName;
		private string m_standardName;
		private string m_daylightName;

		private int m_index;
		private bool m_supportsDst;
	
		/// <summary>
		/// Minutes to add to local standard time to reach UTC, so zones west of UTC are positive:
		/// Pacific holds 8 hours and Paris holds -1 hour.
		/// </summary>
		private TimeSpan m_bias;
		/// <summary>
		/// Added to Bias while daylight time is in force; most rows hold -1 hour, so Pacific goes
		/// from 8 to 7 hours.
		/// </summary>
		private TimeSpan m_daylightBias;

		/// <summary>
		/// Only the time part is used. The date is always 1 January of year 1, so its Ticks equal
		/// the time within the day, and GetDaylightTime adds them to a transition date.
		/// </summary>
		private DateTime m_standardTransitionTimeOfDay;
		private int m_standardTransitionMonth;
		/// <summary>
		/// 1 to 4 picks the nth matching weekday of the month, and 5 picks the last one (see
		/// GetRelativeDate).
		/// </summary>
		private int m_standardTransitionWeek;
		private int m_standardTransitionDayOfWeek;

		private DateTime m_daylightTransitionTimeOfDay;
		private int m_daylightTransitionMonth;
		private int m_daylightTransitionWeek;
		private int m_daylightTransitionDayOfWeek;

		/// <summary>
		/// Loads lazily, but the static field is already set to the built-in table, so the getter
		/// returns that table; the registry is read only if the field is null.
		/// </summary>
		public static TimeZoneInfo[] TimeZones
		{
			get
			{
				if( _timeZones == null )
				{
					_timeZones = GetTimeZonesFromRegistry();
				}
				return _timeZones;
			}
		}

		private TimeZoneInfo()
		{
		}

		/// <summary>
		/// Used by the built-in table. After the transition time of day, each rule takes month,
		/// week, then day of week, which differs from the month, day-of-week, week order read from
		/// the registry.
		/// </summary>
		private TimeZoneInfo(string  displayName, 
							 string  standardName, 
							 string  daylightName, 
							 int     index, 
							 bool    supportsDst, 
							 TimeSpan bias, 
							 TimeSpan daylightBias, 
							 DateTime standardTransitionTimeOfDay, 
							 int standardTransitionMonth, 
							 int standardTransitionWeek, 
							 int     standardTransitionDayOfWeek, 
							 DateTime daylightTransitionTimeOfDay, 
							 int      daylightTransitionMonth, 
							 int      daylightTransitionWeek,
							 int      daylightTransitionDayOfWeek
			)
		{
			m_displayName  = displayName;
			m_standardName = standardName;
			m_daylightName = daylightName;
			m_index        = index;

			m_supportsDst = supportsDst;

			m_bias = bias;
			m_daylightBias = daylightBias;

			m_standardTransitionTimeOfDay = standardTransitionTimeOfDay;
			m_standardTransitionMonth     = standardTransitionMonth;
			m_standardTransitionWeek      = standardTransitionWeek;
			m_standardTransitionDayOfWeek = standardTransitionDayOfWeek;

			m_daylightTransitionTimeOfDay = daylightTransitionTimeOfDay;
			m_daylightTransitionMonth     = daylightTransitionMonth;
			m_daylightTransitionWeek      = daylightTransitionWeek;
			m_daylightTransitionDayOfWeek = daylightTransitionDayOfWeek;
		}

		public override string ToString()
		{
			return this.DisplayName;
		}

		public string DisplayName
		{
			get { return m_displayName; }
		}

		public string StandardName
		{
			get { return m_standardName; }
		}
		/// <summary>
		/// Strips the "(GMT...) " prefix: "(GMT) Greenwich Mean Time : Dublin, ..." has ')' at 4,
		/// so Substring(6) gives "Greenwich Mean Time : Dublin, ...".
		/// </summary>
		public string DisplayNameClean
		{
			get { 
			    try
			    {
				// When ')' is the last character, IndexOf + 2 lies past the end and Substring
				// throws; the catch, which also covers a null name, returns the full display name
				// instead.
				return m_displayName.Substring(m_displayName.IndexOf(")")+2);
			    } 
			    catch
			    {
				return DisplayName;
			    }
			}
		}
		/// <summary>
		/// Returns the text inside the leading brackets: "(GMT-08:00) Pacific..." has ')' at 10, so
		/// Substring(1, 9) gives "GMT-08:00", and "(GMT) ..." gives "GMT".
		/// </summary>
		public string TimeZoneOffset
		{
			get { 
			    try
			    {
				// Without a ')', IndexOf is -1, the length becomes -2 and Substring throws, so the
				// catch returns the whole display name.
				return m_displayName.Substring(1, m_displayName.IndexOf(")")-1);
			    } 
			    catch
			    {
				return DisplayName;
			    }
			}
		}

		public string DaylightName
		{
			get { return m_daylightName; }
		}

		public int Index
		{
			get { return m_index; }
		}

		/// <summary>
		/// False for rows whose transition month is 0. The conversion methods check it first
		/// because GetRelativeDate cannot build a date in month 0.
		/// </summary>
		public bool SupportsDaylightSavings
		{
			get { return m_supportsDst; }
		}

		public TimeSpan Bias
		{
			get { return m_bias; }
		}

		public TimeSpan DaylightBias
		{
			get { return m_daylightBias; }
		}

		public DateTime StandardTransitionTimeOfDay
		{
			get { return m_standardTransitionTimeOfDay; }
		}

		public int StandardTransitionMonth
		{
			get { return m_standardTransitionMonth; }
		}

		public int StandardTransitionWeek
		{
			get { return m_standardTransitionWeek; }
		}

		public int StandardTransitionDayOfWeek
		{
			get { return m_standardTransitionDayOfWeek; }
		}

		public DateTime DaylightTransitionTimeOfDay
		{
			get { return m_daylightTransitionTimeOfDay; }
		}

		public int DaylightTransitionMonth
		{
			get { return m_daylightTransitionMonth; }
		}

		public int DaylightTransitionWeek
		{
			get { return m_daylightTransitionWeek; }
		}

		public int DaylightTransitionDayOfWeek
		{
			get { return m_daylightTransitionDayOfWeek; }
		}

		/// <summary>
		/// Matches the machine's current standard zone name exactly, case included, against
		/// StandardName (or its offset, see GetTimeZoneInfo). It returns -1 when nothing matches, and no entry in the built-in table
		/// uses -1.
		/// </summary>
		public static int GetDefaultTimeZoneIndex()
		{
			TimeZoneInfo info = GetTimeZoneInfo(TimeZone.CurrentTimeZone.StandardName);
			if( info != null )
			{
				return info.Index;
			}

            return -1;
		}

		/// <summary>
		/// Linear search with ordinal, case-sensitive comparison. It returns the first match, or
		/// null when none matches or when standardName is null and no entry has a null name.
		/// The machine's own zone, which Mono names by its tz name ("UTC"), falls back to the first
		/// entry with the machine's standard offset and daylight saving.
		/// </summary>
		public static TimeZoneInfo GetTimeZoneInfo(string standardName)
		{
			foreach(TimeZoneInfo info in TimeZones)
			{
				if( string.Equals(info.StandardName, standardName) )
				{
					return info;
				}
			}
			if( standardName == TimeZone.CurrentTimeZone.StandardName )
			{
				foreach(TimeZoneInfo info in TimeZones)
				{
					if( info.Bias.Negate() == System.TimeZoneInfo.Local.BaseUtcOffset && info.SupportsDaylightSavings == System.TimeZoneInfo.Local.SupportsDaylightSavingTime )
					{
						return info;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Linear search over TimeZones that returns the first entry with that Index, or null; IsUs
		/// relies on the null for an index of -1.
		/// </summary>
		public static TimeZoneInfo GetTimeZoneInfo(int index)
		{
			foreach(TimeZoneInfo info in TimeZones)
			{
				if( info.Index == index )
				{
					return info;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns false only when DisableAutoDaylightTimeSet is present and holds the integer 1. A
		/// missing value, a missing key (rk is null and the dereference throws) or a non-int value
		/// that fails the cast all end at the empty catch and give true.
		/// </summary>
		public static bool IsSystemDefaultDaylightSavings()
		{
			string key = @"SYSTEM\CurrentControlSet\Control\TimeZoneInformation";
			try
			{
			using( RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key) )
			{
				object obj = rk.GetValue("DisableAutoDaylightTimeSet");
				if( obj != null )
				{
					int disable = (int)obj;
					if( 1 == disable )
					{
						return false;
					}
				}
			}
				}
			catch
			{
			}
			return true;
		}

		/// <summary>
		/// Builds one record per subkey of the time zones key and returns them sorted by Index.
		/// Nothing here catches exceptions, so a missing key, or a subkey without Index or TZI,
		/// throws out of the method.
		/// </summary>
		public static TimeZoneInfo[] GetTimeZonesFromRegistry()
		{
			ArrayList infos = new ArrayList();
			string key = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Time Zones";

			using( RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key) )
			{
				string[] subKeys = rk.GetSubKeyNames();
				for(int i = 0, length = subKeys.Length; i < length; ++i)
				{
					using( RegistryKey subKey = rk.OpenSubKey(subKeys[i]) )
					{

						TimeZoneInfo info = new TimeZoneInfo();

						info.m_displayName = (string)subKey.GetValue("Display");
						info.m_daylightName = (string)subKey.GetValue("Dlt");
						info.m_standardName = (string)subKey.GetValue("Std");
						// Unboxing a missing value (null) to int throws, so every subkey must
						// carry a DWORD Index.
						info.m_index = (int)subKey.GetValue("Index");

						byte[] tzi = (byte[])subKey.GetValue("TZI");

						// Reads 32-bit values at offsets 0 and 8 as minutes; TimeSpan(0, 480, 0)
						// normalises to 8 hours.
						info.m_bias = new TimeSpan(0, BitConverter.ToInt32(tzi, 0), 0);
						info.m_daylightBias = new TimeSpan(0, BitConverter.ToInt32(tzi, 8), 0);

						// Each rule is read as 16-bit fields in the order month, day of week,
						// week, then hour, minute, second and millisecond.
						info.m_standardTransitionMonth     = BitConverter.ToInt16(tzi, 14);
						info.m_standardTransitionDayOfWeek = BitConverter.ToInt16(tzi, 16);
						info.m_standardTransitionWeek      = BitConverter.ToInt16(tzi, 18);
						// Builds a time of day on 1 January of year 1, the same shape the built-in
						// table uses. An out-of-range hour or minute from the registry throws
						// here.
						info.m_standardTransitionTimeOfDay = new DateTime(1, 1, 1, BitConverter.ToInt16(tzi, 20), BitConverter.ToInt16(tzi, 22), BitConverter.ToInt16(tzi, 24), BitConverter.ToInt16(tzi, 26));

						info.m_daylightTransitionMonth     = BitConverter.ToInt16(tzi, 30);
						info.m_daylightTransitionDayOfWeek = BitConverter.ToInt16(tzi, 32);
						info.m_daylightTransitionWeek      = BitConverter.ToInt16(tzi, 34);
						info.m_daylightTransitionTimeOfDay = new DateTime(1, 1, 1, BitConverter.ToInt16(tzi, 36), BitConverter.ToInt16(tzi, 38), BitConverter.ToInt16(tzi, 40), BitConverter.ToInt16(tzi, 42));

						// A zone is treated as having daylight time exactly when a standard
						// transition month is set, so both rules must be filled in or both left
						// zero.
						info.m_supportsDst = info.m_standardTransitionMonth != 0;

					
						infos.Add(info);
					}
				}
			}

			TimeZoneInfo[] ret = new TimeZoneInfo[infos.Count];
			int[] indices = new int[infos.Count];

			for(int i = 0; i < infos.Count; ++i)
			{
				TimeZoneInfo info = (TimeZoneInfo)infos[i];
				ret[i] = info;
				indices[i] = info.Index;
			}

			// Sorts the records by their Index values as keys. Array.Sort is not stable, so
			// records that share an Index can come out in any order.
			Array.Sort(indices, ret);

			return ret;
		}

		/// <summary>
		/// Returns the date of the nth targetDayOfWeek (0 is Sunday) in the month, or the last one
		/// when numberOfSundays is above 4. March 2007, Sunday, week 2: March 1 is a Thursday (4),
		/// so ret = 0 - 4 + 7 = 3, plus 7 = 10, which gives March 11.
		/// </summary>
		private static DateTime GetRelativeDate(int year, int month, int targetDayOfWeek, int numberOfSundays)
		{
			DateTime value;
			// For weeks 1 to 4, ret is at most 6 + 21 = 27, so the result stays in the month even
			// in February.
			if( numberOfSundays <= 4 )
			{
				value = new DateTime(year, month, 1);

				int first = (int)value.DayOfWeek;

				int ret = targetDayOfWeek - first;
				if (ret < 0)
				{
					ret += 7;
				}
				// For a week of 0 this makes ret negative, and the ret > 0 check below then leaves
				// the date on the 1st.
				ret += 7 * (numberOfSundays - 1);

				if (ret > 0)
				{
					value = value.AddDays(ret);
				}

			}
			else
			{
				// Counts back from the last day of the month. October 2007, Sunday: the 31st is a
				// Wednesday (3), so ret = 3 and the result is October 28.
				int days = DateTime.DaysInMonth(year, month);
				value = new DateTime(year, month, days);

				int last = (int)value.DayOfWeek;

				int ret = last - targetDayOfWeek;
				if (ret < 0)
				{
					ret += 7;
				}
				
				if( ret > 0 )
				{
					value = value.AddDays(-ret);
				}
			}

			return value;
		}

		/// <summary>
		/// Builds that year's start and end moments in the zone's local wall-clock time,
		/// standard-rule and daylight-rule transitions included, with DaylightBias as the delta.
		/// Callers must check SupportsDaylightSavings first, because a month of 0 makes
		/// GetRelativeDate throw.
		/// </summary>
		private static DaylightTime GetDaylightTime(int year, TimeZoneInfo zone)
		{
			TimeSpan delta = zone.DaylightBias;

			DateTime start = GetRelativeDate(year, zone.DaylightTransitionMonth, zone.DaylightTransitionDayOfWeek, zone.DaylightTransitionWeek);
			// Adds the time of day held in the transition time's ticks, so 2:00 on March 11
			// becomes March 11 02:00.
			start = start.AddTicks(zone.DaylightTransitionTimeOfDay.Ticks);

			DateTime end = GetRelativeDate(year, zone.StandardTransitionMonth, zone.StandardTransitionDayOfWeek, zone.StandardTransitionWeek);
			end = end.AddTicks(zone.StandardTransitionTimeOfDay.Ticks);

			return new DaylightTime(start, end, delta);
		}

		/// <summary>
		/// Decides whether a local wall-clock time falls in daylight time for the year of that
		/// time, returning false at once for zones without a rule.
		/// </summary>
		public static bool GetIsDalightSavingsFromLocal(DateTime time, TimeZoneInfo zone)
		{
			if( !zone.SupportsDaylightSavings )
			{
				return false;
			}

			DaylightTime daylight = GetDaylightTime(time.Year, zone);

			// Subtracting a negative DaylightBias moves the start one hour later (02:00 to 03:00),
			// so local times in the skipped hour count as standard time.
			DateTime start = daylight.Start - zone.DaylightBias;
			// The end stays at the local transition time, so the repeated hour before it (01:00 to
			// 02:00 in the US rows) counts as daylight time.
			DateTime end = daylight.End;

			bool isDst = false;
			// A start after the end means daylight time spans the new year, as in the Sydney row
			// (October to March). There daylight time is any time after the start or before the
			// end: January 15 is before the March end, so it counts.
			if( start > end )
			{
				if( time >= start || time < end )
				{
					isDst = true;
				}
			}
			else
			{
				if( time >= start && time < end )
				{
					isDst = true;
				}
			}

			return isDst;
		}

		/// <summary>
		/// Same test for a UTC time: it moves both transitions onto the UTC timeline and compares,
		/// using the year of the UTC value.
		/// </summary>
		public static bool GetIsDalightSavingsFromUtc(DateTime time, TimeZoneInfo zone)
		{
			if( !zone.SupportsDaylightSavings )
			{
				return false;
			}

			// Bias is positive west of UTC, so the UTC offset is its negation: Pacific gives -8
			// hours.
			TimeSpan utcOffset = -zone.Bias;

			DaylightTime daylight = GetDaylightTime(time.Year, zone);

			// Start is local standard time, so start + Bias gives UTC: Pacific March 11 02:00
			// becomes 10:00 UTC.
			DateTime start = daylight.Start - utcOffset;
			// The end is read on the daylight-time clock, so both biases apply: Pacific November 4
			// 02:00 + 8 - 1 hours gives 09:00 UTC.
			DateTime end = daylight.End - utcOffset + zone.DaylightBias;

			bool isDst = false;
			// Same wrap-around handling as the local version, for rules whose daylight period
			// crosses the new year.
			if( start > end )
			{
				isDst = (time < end || time >= start);
			}
			else
			{
				isDst = (time >= start && time < end);
			}

			return isDst;
		}

		/// <summary>
		/// Offset to add to UTC to get local time for a local input. Pacific in July gives -8 -
		/// (-1) = -7 hours, and in January -8 hours.
		/// </summary>
		public static TimeSpan GetUtcOffsetFromLocal(DateTime time, TimeZoneInfo zone)
		{
			TimeSpan utcOffset = -zone.Bias;

			bool isDaylight = GetIsDalightSavingsFromLocal(time, zone);

			// With a DaylightBias of -1 hour this raises the offset by an hour; the Windhoek row,
			// whose daylight bias is +1 hour, instead lowers it.
			utcOffset -= isDaylight ? zone.DaylightBias : TimeSpan.Zero;

			return utcOffset;
		}

		public static TimeSpan GetUtcOffsetFromUtc(DateTime time, TimeZoneInfo zone)
		{
			TimeSpan utcOffset = -zone.Bias;

			bool isDaylight = GetIsDalightSavingsFromUtc(time, zone);

			utcOffset -= isDaylight ? zone.DaylightBias : TimeSpan.Zero;

			return utcOffset;
		}

		/// <summary>
		/// Subtracts the offset found from the local time: July 10:00 Pacific minus -7 hours gives
		/// 17:00.
		/// </summary>
		public static DateTime ConvertTimeZoneToUtc(DateTime time, TimeZoneInfo zone)
		{
			TimeSpan utcOffset = GetUtcOffsetFromLocal(time, zone);

			// Builds the result from raw ticks, so its Kind is Unspecified whatever the input's
			// Kind. A result outside the DateTime range throws.
			DateTime ret = new DateTime(time.Ticks - utcOffset.Ticks);

			return ret;
		}

		/// <summary>
		/// Adds the offset found from the UTC time itself: 17:00 UTC in July plus -7 hours gives
		/// 10:00 Pacific.
		/// </summary>
		public static DateTime ConvertUtcToTimeZone(DateTime time, TimeZoneInfo zone)
		{
			TimeSpan utcOffset = GetUtcOffsetFromUtc(time, zone);

			DateTime ret = new DateTime(time.Ticks + utcOffset.Ticks);

			return ret;
		}

		/// <summary>
		/// Goes through UTC, so each zone's daylight rule is applied on its own side: January 09:00
		/// Eastern becomes 14:00 UTC, then 06:00 Pacific.
		/// </summary>
		public static DateTime ConvertTimeZoneToTimeZone(DateTime time, TimeZoneInfo zoneSource, TimeZoneInfo zoneDestination)
		{
			DateTime utc = ConvertTimeZoneToUtc(time, zoneSource);
			DateTime ret = ConvertUtcToTimeZone(utc, zoneDestination);

			return ret;
		}

		public static DateTime DstOffsetBugStart = new DateTime(2007, 3, 11);
		public static DateTime DstOffsetBugEnd = new DateTime(2007, 3, 31);

		/// <summary>
		/// Will return a 0 if we have the problem, 60 if we do not .
		/// </summary>
		/// <returns></returns>
		public static int GetDstOffsetBugMinutes()
		{
			// Only the US and Canada zones listed in IsUs are tested; every other zone gets 0.
			if( !IsUs() )
				return 0;
			// Both times are read as local machine time by ToUniversalTime, so the result depends
			// on the machine's own zone rules, not on this class's table.
			DateTime afterStart=new DateTime(2007,1,1,12,0,0);
			DateTime beforeStart=new DateTime(2007,3,15,12,0,0);
			DateTime afterStartGmt = afterStart.ToUniversalTime();
			DateTime beforeStartGmt = beforeStart.ToUniversalTime();
			// Suppose the zone is five hours behind UTC in standard time and the clock applies
			// daylight time on March 15, 2007. Then January 1 gives 17:00 UTC and March 15 gives
			// 16:00 UTC, so diff is 1; if March 15 is standard time too, both give 17:00 and diff
			// is 0.
			int diff=afterStartGmt.Hour-beforeStartGmt.Hour;
			// A diff of 1 gives 0; any other diff, including 0, gives 60.
			if( diff == 1 )
			{
				//will cause an error, where we need this function
				return 0;
			}else
			{
				//will not cause an error, where we do not need this function
				return 60;
			}
			
		}

		/// <summary>
		/// Returns true if we are in the United States
		/// </summary>
		/// <returns></returns>
		public static bool IsUs()
		{
			// A current zone not found by name gives -1, which matches no entry, so the lookup
			// returns null and the method returns false.
			TimeZoneInfo zone = GetTimeZoneInfo(TimeZoneInfo.GetDefaultTimeZoneIndex());		
			if( zone == null )
				return false;

			// Compares against the Index values of the built-in table rows; the trailing comments
			// give each row's display name.
			if( zone.Index == 3 || //(GMT-09.00) Alaska
			    zone.Index == 4 || //(GMT-08.00) Pacific Time (US & Canada)
			    zone.Index == 10 || //(GMT-07.00) Mountain Time (US & Canada)
			    zone.Index == 20 || //(GMT-06.00) Central Time (US & Canada)
			    zone.Index == 35 || //(GMT-05.00) Eastern Time (US & Canada)
			    zone.Index == 50 ) //(GMT-04.00) Atlantic Time (Canada)
			    return true;
			return false;
		
		}

		/// <summary>
		/// Each row passes, in constructor order, display, standard and daylight names, Index, the
		/// daylight flag, Bias, DaylightBias, and then each rule's time of day, month, week and day
		/// of week (standard first, then daylight). Rows are not sorted by Index, since the
		/// negative indices come last. Lookups are linear, so this order matters only when two rows
		/// match.
		/// </summary>
		private static TimeZoneInfo[] _timeZones = new TimeZoneInfo[]
		{
			new TimeZoneInfo("(GMT-12:00) International Date Line West", "Dateline Standard Time", "Dateline Daylight Time", 0, false, new TimeSpan(12, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT-11:00) Midway Island, Samoa", "Samoa Standard Time", "Samoa Daylight Time", 1, false, new TimeSpan(11, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT-10:00) Hawaii", "Hawaiian Standard Time", "Hawaiian Daylight Time", 2, false, new TimeSpan(10, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT-09:00) Alaska", "Alaskan Standard Time", "Alaskan Daylight Time", 3, true, new TimeSpan(9, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 11, 1, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 2, 0),
			new TimeZoneInfo("(GMT-08:00) Pacific Time (US & Canada)", "Pacific Standard Time", "Pacific Daylight Time", 4, true, new TimeSpan(8, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 11, 1, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 2, 0),
			new TimeZoneInfo("(GMT-07:00) Mountain Time (US & Canada)", "Mountain Standard Time", "Mountain Daylight Time", 10, true, new TimeSpan(7, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 11, 1, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 2, 0),
			new TimeZoneInfo("(GMT-07:00) Chihuahua, La Paz, Mazatlan - Old", "Mexico Standard Time 2", "Mexico Daylight Time 2", 13, true, new TimeSpan(7, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 4, 1, 0),
			new TimeZoneInfo("(GMT-07:00) Arizona", "US Mountain Standard Time", "US Mountain Daylight Time", 15, false, new TimeSpan(7, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT-06:00) Central Time (US & Canada)", "Central Standard Time", "Central Daylight Time", 20, true, new TimeSpan(6, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 11, 1, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 2, 0),
			new TimeZoneInfo("(GMT-06:00) Saskatchewan", "Canada Central Standard Time", "Canada Central Daylight Time", 25, false, new TimeSpan(6, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT-06:00) Guadalajara, Mexico City, Monterrey - Old", "Mexico Standard Time", "Mexico Daylight Time", 30, true, new TimeSpan(6, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 4, 1, 0),
			new TimeZoneInfo("(GMT-06:00) Central America", "Central America Standard Time", "Central America Daylight Time", 33, false, new TimeSpan(6, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT-05:00) Eastern Time (US & Canada)", "Eastern Standard Time", "Eastern Daylight Time", 35, true, new TimeSpan(5, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 11, 1, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 2, 0),
			new TimeZoneInfo("(GMT-05:00) Indiana (East)", "US Eastern Standard Time", "US Eastern Daylight Time", 40, false, new TimeSpan(5, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT-05:00) Bogota, Lima, Quito, Rio Branco", "SA Pacific Standard Time", "SA Pacific Daylight Time", 45, false, new TimeSpan(5, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT-04:00) Atlantic Time (Canada)", "Atlantic Standard Time", "Atlantic Daylight Time", 50, true, new TimeSpan(4, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 11, 1, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 2, 0),
			new TimeZoneInfo("(GMT-04:00) Caracas, La Paz", "SA Western Standard Time", "SA Western Daylight Time", 55, false, new TimeSpan(4, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT-04:00) Santiago", "Pacific SA Standard Time", "Pacific SA Daylight Time", 56, true, new TimeSpan(4, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 23, 59, 59, 999), 3, 2, 6, new DateTime(1, 1, 1, 23, 59, 59, 999), 10, 2, 6),
			new TimeZoneInfo("(GMT-03:30) Newfoundland", "Newfoundland Standard Time", "Newfoundland Daylight Time", 60, true, new TimeSpan(3, 30, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 4, 1, 0),
			new TimeZoneInfo("(GMT-03:00) Brasilia", "E. South America Standard Time", "E. South America Daylight Time", 65, true, new TimeSpan(3, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 2, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 11, 1, 0),
			new TimeZoneInfo("(GMT-03:00) Buenos Aires, Georgetown", "SA Eastern Standard Time", "SA Eastern Daylight Time", 70, false, new TimeSpan(3, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT-03:00) Greenland", "Greenland Standard Time", "Greenland Daylight Time", 73, true, new TimeSpan(3, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 4, 1, 0),
			new TimeZoneInfo("(GMT-02:00) Mid-Atlantic", "Mid-Atlantic Standard Time", "Mid-Atlantic Daylight Time", 75, true, new TimeSpan(2, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 9, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT-01:00) Azores", "Azores Standard Time", "Azores Daylight Time", 80, true, new TimeSpan(1, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT-01:00) Cape Verde Is.", "Cape Verde Standard Time", "Cape Verde Daylight Time", 83, false, new TimeSpan(1, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT) Greenwich Mean Time : Dublin, Edinburgh, Lisbon, London", "GMT Standard Time", "GMT Daylight Time", 85, true, TimeSpan.Zero, new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 1, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT) Casablanca, Monrovia, Reykjavik", "Greenwich Standard Time", "Greenwich Daylight Time", 90, false, TimeSpan.Zero, new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+01:00) Belgrade, Bratislava, Budapest, Ljubljana, Prague", "Central Europe Standard Time", "Central Europe Daylight Time", 95, true, new TimeSpan(-1, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+01:00) Sarajevo, Skopje, Warsaw, Zagreb", "Central European Standard Time", "Central European Daylight Time", 100, true, new TimeSpan(-1, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+01:00) Brussels, Copenhagen, Madrid, Paris", "Romance Standard Time", "Romance Daylight Time", 105, true, new TimeSpan(-1, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+01:00) Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna", "W. Europe Standard Time", "W. Europe Daylight Time", 110, true, new TimeSpan(-1, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+01:00) West Central Africa", "W. Central Africa Standard Time", "W. Central Africa Daylight Time", 113, false, new TimeSpan(-1, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+02:00) Minsk", "E. Europe Standard Time", "E. Europe Daylight Time", 115, true, new TimeSpan(-2, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+02:00) Cairo", "Egypt Standard Time", "Egypt Daylight Time", 120, true, new TimeSpan(-2, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 23, 59, 59), 9, 5, 4, new DateTime(1, 1, 1, 23, 59, 59), 4, 5, 4),
			new TimeZoneInfo("(GMT+02:00) Helsinki, Kyiv, Riga, Sofia, Tallinn, Vilnius", "FLE Standard Time", "FLE Daylight Time", 125, true, new TimeSpan(-2, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 4, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 3, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+02:00) Athens, Bucharest, Istanbul", "GTB Standard Time", "GTB Daylight Time", 130, true, new TimeSpan(-2, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 4, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 3, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+02:00) Jerusalem", "Jerusalem Standard Time", "Jerusalem Daylight Time", 135, true, new TimeSpan(-2, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 9, 3, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 5),
			new TimeZoneInfo("(GMT+02:00) Harare, Pretoria", "South Africa Standard Time", "South Africa Daylight Time", 140, false, new TimeSpan(-2, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+03:00) Moscow, St. Petersburg, Volgograd", "Russian Standard Time", "Russian Daylight Time", 145, true, new TimeSpan(-3, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+03:00) Kuwait, Riyadh", "Arab Standard Time", "Arab Daylight Time", 150, false, new TimeSpan(-3, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+03:00) Nairobi", "E. Africa Standard Time", "E. Africa Daylight Time", 155, false, new TimeSpan(-3, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+03:00) Baghdad", "Arabic Standard Time", "Arabic Daylight Time", 158, true, new TimeSpan(-3, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 4, 0, 0), 10, 1, 0, new DateTime(1, 1, 1, 3, 0, 0), 4, 1, 0),
			new TimeZoneInfo("(GMT+03:30) Tehran", "Iran Standard Time", "Iran Daylight Time", 160, true, new TimeSpan(-3, -30, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 9, 4, 2, new DateTime(1, 1, 1, 2, 0, 0), 3, 1, 0),
			new TimeZoneInfo("(GMT+04:00) Abu Dhabi, Muscat", "Arabian Standard Time", "Arabian Daylight Time", 165, false, new TimeSpan(-4, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+04:00) Yerevan", "Caucasus Standard Time", "Caucasus Daylight Time", 170, true, new TimeSpan(-4, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+04:30) Kabul", "Afghanistan Standard Time", "Afghanistan Daylight Time", 175, false, new TimeSpan(-4, -30, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+05:00) Ekaterinburg", "Ekaterinburg Standard Time", "Ekaterinburg Daylight Time", 180, true, new TimeSpan(-5, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+05:00) Islamabad, Karachi, Tashkent", "West Asia Standard Time", "West Asia Daylight Time", 185, false, new TimeSpan(-5, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+05:30) Chennai, Kolkata, Mumbai, New Delhi", "India Standard Time", "India Daylight Time", 190, false, new TimeSpan(-5, -30, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+05:45) Kathmandu", "Nepal Standard Time", "Nepal Daylight Time", 193, false, new TimeSpan(-5, -45, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+06:00) Astana, Dhaka", "Central Asia Standard Time", "Central Asia Daylight Time", 195, false, new TimeSpan(-6, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+05:30) Sri Jayawardenepura", "Sri Lanka Standard Time", "Sri Lanka Daylight Time", 200, false, new TimeSpan(-5, -30, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+06:00) Almaty, Novosibirsk", "N. Central Asia Standard Time", "N. Central Asia Daylight Time", 201, true, new TimeSpan(-6, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+06:30) Yangon (Rangoon)", "Myanmar Standard Time", "Myanmar Daylight Time", 203, false, new TimeSpan(-6, -30, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+07:00) Bangkok, Hanoi, Jakarta", "SE Asia Standard Time", "SE Asia Daylight Time", 205, false, new TimeSpan(-7, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+07:00) Krasnoyarsk", "North Asia Standard Time", "North Asia Daylight Time", 207, true, new TimeSpan(-7, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+08:00) Beijing, Chongqing, Hong Kong, Urumqi", "China Standard Time", "China Daylight Time", 210, false, new TimeSpan(-8, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+08:00) Kuala Lumpur, Singapore", "Malay Peninsula Standard Time", "Malay Peninsula Daylight Time", 215, false, new TimeSpan(-8, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+08:00) Taipei", "Taipei Standard Time", "Taipei Daylight Time", 220, false, new TimeSpan(-8, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+08:00) Perth", "W. Australia Standard Time", "W. Australia Daylight Time", 225, true, new TimeSpan(-8, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 12, 1, 0),
			new TimeZoneInfo("(GMT+08:00) Irkutsk, Ulaan Bataar", "North Asia East Standard Time", "North Asia East Daylight Time", 227, true, new TimeSpan(-8, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+09:00) Seoul", "Korea Standard Time", "Korea Daylight Time", 230, false, new TimeSpan(-9, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+09:00) Osaka, Sapporo, Tokyo", "Tokyo Standard Time", "Tokyo Daylight Time", 235, false, new TimeSpan(-9, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+09:00) Yakutsk", "Yakutsk Standard Time", "Yakutsk Daylight Time", 240, true, new TimeSpan(-9, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+09:30) Darwin", "AUS Central Standard Time", "AUS Central Daylight Time", 245, false, new TimeSpan(-9, -30, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+09:30) Adelaide", "Cen. Australia Standard Time", "Cen. Australia Daylight Time", 250, true, new TimeSpan(-9, -30, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 3, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 10, 5, 0),
			new TimeZoneInfo("(GMT+10:00) Canberra, Melbourne, Sydney", "AUS Eastern Standard Time", "AUS Eastern Daylight Time", 255, true, new TimeSpan(-10, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 3, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 10, 5, 0),
			new TimeZoneInfo("(GMT+10:00) Brisbane", "E. Australia Standard Time", "E. Australia Daylight Time", 260, false, new TimeSpan(-10, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+10:00) Hobart", "Tasmania Standard Time", "Tasmania Daylight Time", 265, true, new TimeSpan(-10, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 3, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 10, 1, 0),
			new TimeZoneInfo("(GMT+10:00) Vladivostok", "Vladivostok Standard Time", "Vladivostok Daylight Time", 270, true, new TimeSpan(-10, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+10:00) Guam, Port Moresby", "West Pacific Standard Time", "West Pacific Daylight Time", 275, false, new TimeSpan(-10, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+11:00) Magadan, Solomon Is., New Caledonia", "Central Pacific Standard Time", "Central Pacific Daylight Time", 280, false, new TimeSpan(-11, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+12:00) Fiji, Kamchatka, Marshall Is.", "Fiji Standard Time", "Fiji Daylight Time", 285, false, new TimeSpan(-12, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+12:00) Auckland, Wellington", "New Zealand Standard Time", "New Zealand Daylight Time", 290, true, new TimeSpan(-12, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 3, 0, 0), 3, 3, 0, new DateTime(1, 1, 1, 2, 0, 0), 10, 1, 0),
			new TimeZoneInfo("(GMT+13:00) Nuku'alofa", "Tonga Standard Time", "Tonga Daylight Time", 300, false, new TimeSpan(-13, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT+04:00) Baku", "Azerbaijan Standard Time", "Azerbaijan Daylight Time", -2147483584, true, new TimeSpan(-4, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 5, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 4, 0, 0), 3, 5, 0),
			new TimeZoneInfo("(GMT+02:00) Beirut", "Middle East Standard Time", "Middle East Daylight Time", -2147483583, true, new TimeSpan(-2, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 23, 59, 59, 999), 10, 5, 6, new DateTime(1, 1, 1), 3, 5, 0),
			new TimeZoneInfo("(GMT+02:00) Amman", "Jordan Standard Time", "Jordan Daylight Time", -2147483582, true, new TimeSpan(-2, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 1, 0, 0), 9, 5, 5, new DateTime(1, 1, 1), 3, 5, 4),
			new TimeZoneInfo("(GMT-06:00) Guadalajara, Mexico City, Monterrey - New", "Central Standard Time (Mexico)", "Central Daylight Time (Mexico)", -2147483581, true, new TimeSpan(6, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 4, 1, 0),
			new TimeZoneInfo("(GMT-07:00) Chihuahua, La Paz, Mazatlan - New", "Mountain Standard Time (Mexico)", "Mountain Daylight Time (Mexico)", -2147483580, true, new TimeSpan(7, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 4, 1, 0),
			new TimeZoneInfo("(GMT-08:00) Tijuana, Baja California", "Pacific Standard Time (Mexico)", "Pacific Daylight Time (Mexico)", -2147483579, true, new TimeSpan(8, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 10, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 4, 1, 0),
			new TimeZoneInfo("(GMT+02:00) Windhoek", "Namibia Standard Time", "Namibia Daylight Time", -2147483578, true, new TimeSpan(-2, 0, 0), new TimeSpan(1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 4, 1, 0, new DateTime(1, 1, 1, 2, 0, 0), 9, 1, 0),
			new TimeZoneInfo("(GMT+03:00) Tbilisi", "Georgian Standard Time", "Georgian Daylight Time", -2147483577, false, new TimeSpan(-3, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1), 0, 0, 0, new DateTime(1, 1, 1), 0, 0, 0),
			new TimeZoneInfo("(GMT-04:00) Manaus", "Central Brazilian Standard Time", "Central Brazilian Daylight Time", -2147483576, true, new TimeSpan(4, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 2, 5, 0, new DateTime(1, 1, 1, 2, 0, 0), 11, 1, 0),
			new TimeZoneInfo("(GMT-03:00) Montevideo", "Montevideo Standard Time", "Montevideo Daylight Time", -2147483575, true, new TimeSpan(3, 0, 0), new TimeSpan(-1, 0, 0), new DateTime(1, 1, 1, 2, 0, 0), 3, 2, 0, new DateTime(1, 1, 1, 2, 0, 0), 10, 1, 0)
		};
	}
}

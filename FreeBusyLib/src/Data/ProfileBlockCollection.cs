/*
 * Stores weekly profile blocks, each with a day-of-week type and a Start and Stop counted in
 * minutes after midnight, and turns them into a FreeBusyBlockCollection for a date range.
 * GetFreeBusyBlocksForRange seeds one block that covers the whole range. Then, for every block and
 * every day that block applies to, it cuts that day's window out through ClearRange. Two separate
 * flags are tracked across the items: Dirty for local changes and NeedsServerUpdate for changes
 * still to be sent.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace FreeBusyLib.Data
{
	/// <summary>
	/// Summary description for ProfileBlockCollection.
	/// </summary>
	[Serializable()]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public class ProfileBlockCollection : ArrayList
	{
		#region Methods
		public ProfileBlock Add(ProfileBlock newProfileBlock)
		{
			// The object cast picks the ArrayList overload, so this method does not call itself.
			this.Add((object) newProfileBlock);
			// Only Add and Insert mark an item dirty. Remove and the indexer setter change no
			// flags, so IsDirty does not report removals or replacements.
			newProfileBlock.Dirty = true;
			return newProfileBlock;
		}
		public ProfileBlock Add()
		{
			return this.Add(new ProfileBlock());
		}
		public void Insert(int index, ProfileBlock newProfileBlock)
		{
			base.Insert(index,newProfileBlock);
			newProfileBlock.Dirty = true;
		}
		public void Remove(ProfileBlock removeProfileBlock)
		{
			base.Remove(removeProfileBlock);
		}
		public ProfileBlock this [int index]
		{
			get
			{
				return (ProfileBlock) base[index];
			}
			set
			{
				base[index] = value;
			}
		}
		public ProfileBlockCollection Clone()
		{
			// Each item is cloned, so changes to the copy's blocks do not reach the originals.
			ProfileBlockCollection retVal = new ProfileBlockCollection();
			foreach(ProfileBlock item in this)
				retVal.Add(item.Clone());
			return retVal;
		}

		public FreeBusyBlockCollection GetFreeBusyBlocksForRange(DateTime rangeStart, DateTime rangeStop)
		{
			FreeBusyBlockCollection retVal = new FreeBusyBlockCollection();
			FreeBusyBlock addFreeBusyBlock = retVal.Add();
			addFreeBusyBlock.Start = rangeStart;
			addFreeBusyBlock.Stop = rangeStop;
			foreach(ProfileBlock item in this)
				ClearRangeForProfileBlock(retVal,item, rangeStart, rangeStop);

			return retVal;
		}

		private void ClearRangeForProfileBlock(FreeBusyBlockCollection retVal, ProfileBlock item, DateTime rangeStart, DateTime rangeStop)
		{
			// Starts at midnight of the day before the first day and ends with the day after
			// rangeStop's, so a window whose minutes run below zero or past 1440 from a day just
			// outside the range still clears its part inside the range.
			for(DateTime checkDay = new DateTime(rangeStart.Year,rangeStart.Month,rangeStart.Day).AddDays(-1); checkDay < rangeStop.AddDays(1); checkDay = checkDay.AddDays(1))
			{
				bool foundWeek = false;
				// Week matches every day, WeekDays matches Monday to Friday and WeekEnd matches
				// Saturday and Sunday, alongside each single named day.
				switch(checkDay.DayOfWeek)
				{
					case DayOfWeek.Monday :
						if(item.ProfileDayOfWeekType == ProfileDayOfWeekType.Monday || item.ProfileDayOfWeekType == ProfileDayOfWeekType.Week || item.ProfileDayOfWeekType == ProfileDayOfWeekType.WeekDays)
							foundWeek = true;
						break;
					case DayOfWeek.Tuesday :
						if(item.ProfileDayOfWeekType == ProfileDayOfWeekType.Tuesday || item.ProfileDayOfWeekType == ProfileDayOfWeekType.Week || item.ProfileDayOfWeekType == ProfileDayOfWeekType.WeekDays)
							foundWeek = true;
						break;
					case DayOfWeek.Wednesday :
						if(item.ProfileDayOfWeekType == ProfileDayOfWeekType.Wednesday || item.ProfileDayOfWeekType == ProfileDayOfWeekType.Week || item.ProfileDayOfWeekType == ProfileDayOfWeekType.WeekDays)
							foundWeek = true;
						break;
					case DayOfWeek.Thursday :
						if(item.ProfileDayOfWeekType == ProfileDayOfWeekType.Thursday || item.ProfileDayOfWeekType == ProfileDayOfWeekType.Week || item.ProfileDayOfWeekType == ProfileDayOfWeekType.WeekDays)
							foundWeek = true;
						break;
					case DayOfWeek.Friday :
						if(item.ProfileDayOfWeekType == ProfileDayOfWeekType.Friday || item.ProfileDayOfWeekType == ProfileDayOfWeekType.Week || item.ProfileDayOfWeekType == ProfileDayOfWeekType.WeekDays)
							foundWeek = true;
						break;
					case DayOfWeek.Saturday :
						if(item.ProfileDayOfWeekType == ProfileDayOfWeekType.Saturday || item.ProfileDayOfWeekType == ProfileDayOfWeekType.Week || item.ProfileDayOfWeekType == ProfileDayOfWeekType.WeekEnd)
							foundWeek = true;
						break;
					case DayOfWeek.Sunday :
						if(item.ProfileDayOfWeekType == ProfileDayOfWeekType.Sunday || item.ProfileDayOfWeekType == ProfileDayOfWeekType.Week || item.ProfileDayOfWeekType == ProfileDayOfWeekType.WeekEnd)
							foundWeek = true;
						break;
				}
				if(foundWeek == true)
				{
					// A Start of 540 and a Stop of 1020 on a Monday give 09:00 to 17:00 that
					// Monday; values past 1440 run into the next day.
					DateTime startTime = checkDay.AddMinutes(item.Start);
					DateTime stopTime = checkDay.AddMinutes(item.Stop);
					retVal.ClearRange(startTime, stopTime);
				}
			}
		}

		public bool IsDirty()
		{
			bool retVal = false;
			foreach(ProfileBlock item in this)
			{
				if(item.Dirty)
				{
					retVal = true;
					break;
				}
			}
			return retVal;
		}

		public void Clean()
		{
			foreach(ProfileBlock item in this)
				item.Dirty = false;
		}

		public bool ServerNeedsUpdate()
		{
			bool retVal = false;
			foreach(ProfileBlock item in this)
			{
				if(item.NeedsServerUpdate)
				{
					retVal = true;
					break;
				}
			}
			return retVal;	
		}

		public void CleanServerUpdate()
		{
			foreach(ProfileBlock item in this)
				item.NeedsServerUpdate = false;
		}

		public void ApplyProfileBlockOffset(int offset)
		{
			foreach(ProfileBlock item in this)
			{
				// No clamping is done. Shifting 540–1020 by -60 gives 480–960, and a value pushed
				// below zero or past 1440 lands on the previous or next day when the range is
				// built.
				item.Start = item.Start + offset;
				item.Stop = item.Stop + offset;
			}
		}

		#endregion
	}
}

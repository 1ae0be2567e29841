/*
 * Holds several people's calendars in one list and answers questions across all of them. Calendars
 * flagged Deleted stay in the list but are skipped when blocks are merged, ranges are widened and
 * valid calendars are counted. Two separate sets of flags are read and reset: Dirty for the
 * database save, and NeedsServerUpdate with the name and type change flags for the web service.
 * GetNextAvailableTime builds merged data through GetFreeBusyData, which calls GetFreeBusyBlocks,
 * then hands the search to FreeBusyData.
 */
using System;
using System.Collections;
using FreeBusyLib.Data;
using FreeBusyLib.Service;

namespace FreeBusyLib.Data
{
	/// <summary>
	/// Summary description for UserCalendarCollection.
	/// </summary>
	[Serializable(), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]	
	public class UserCalendarCollection : ArrayList
	{
		#region Public Methods
	
		/// <summary>
		/// Returns the calendar it was given so a caller can add it and keep using it in one
		/// expression.
		/// </summary>
		public UserCalendar Add(UserCalendar e) 
		{ 
			base.Add(e); 
			return e;
		}
		
		public UserCalendar Add()
		{ 
			return this.Add(new UserCalendar());
		}

		public void Insert(int index, UserCalendar e) 
		{ 
			base.Insert (index, e);
		}

		public void Remove(UserCalendar e) 
		{ 			
			base.Remove(e); 
		}

		public new UserCalendar this[int index]
		{
			get
			{
				// The cast throws InvalidCastException if an element that is not a UserCalendar
				// was stored through the inherited object-typed ArrayList members.
				return (UserCalendar)base[index];
			}
			set
			{
				base[index] = value;
			}
		}
		
		#endregion

		/// <summary>
		/// Find a user calendar from its id.  
		/// The UserCalendar.Id is the profile's UserCalendarPasswordHistory.  This is because
		/// each profile can have 0-1 UserCalendarPassword History records, and UserCalendarPassword 
		/// History has a UserCalendar records for each account/calendar that it owns.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public UserCalendar Find(int id)
		{
			// Linear search in list order; with duplicate ids the first match wins, and a deleted
			// calendar is still returned.
			foreach (UserCalendar uc in this)
			{
				if (uc.Id == id)
				{
					return uc;
				}
			}
			// if we got this far the user calendar is not in this collection
			return null;
		}
		
		/// <summary>
		/// Return true if the Dirty flag is set.
		/// </summary>
		/// <returns></returns>
		public bool IsDirty()
		{
			foreach (UserCalendar uc in this)
			{
				if (uc.Dirty)
				{
					return true;
				}
			}
			// if we got this far then nothing has changed
			return false;
		}
		
		/// <summary>
		/// Clean the dirty flags.  Performed by the custodian after updating the database.
		/// </summary>
		public void Clean()
		{
			// Only Dirty is cleared; the server-update flags wait for CleanServerUpdate.
			foreach (UserCalendar uc in this)
			{
				uc.Dirty = false;
			}
		}
		
		/// <summary>
		/// Return true if the NeedsServerUpdate flag is set.
		/// </summary>
		/// <returns></returns>
		public bool NeedsServerUpdate()
		{
			foreach (UserCalendar uc in this)
			{
				if (uc.NeedsServerUpdate)
				{
					return true;
				}
			}
			// if we got this far then nothing has changed
			return false;
		}
		
		/// <summary>
		/// Cleans the various NeedServerUpdate flags for each calendar that is contained in this
		/// collectin. Performed by the custodian after updating the web service.
		/// </summary>
		public void CleanServerUpdate()
		{
			// All three flags are reset together so no pending name or type change outlives the
			// web service update.
			foreach (UserCalendar uc in this)
			{
				uc.NeedsServerUpdate = false;
				uc.CalendarNameChanged = false;
				uc.CalendarTypeChanged = false;
			}
		}
		
		/// <summary>
		/// Returns a new FreeBusyData object for all UserCalendars in this collection.  The start
		/// and stop is determined from all the intersection or minimum and maximum date ranges for 
		/// each UserCalendar.
		/// </summary>
		/// <returns></returns>
		public FreeBusyData GetFreeBusyData()
		{
			FreeBusyData fbd = new FreeBusyData();
			fbd.FreeBusyBlocks = GetFreeBusyBlocks();
			// Start begins at now and stop one day before it, so start only moves earlier than now
			// and stop only later, giving the earliest start and latest stop. Example: now is day
			// 10; calendars covering days 1–20 and 5–31 give days 1 to 31, while one calendar
			// covering days 15–20 gives day 10 to day 20. With no non-deleted calendars the stop
			// stays a day before the start.
			fbd.RangeStart = DateTime.Now;
			fbd.RangeStop = DateTime.Now.AddDays(-1);
			foreach (UserCalendar userCalendar in this)
			{
				// don't add deleted calendars
				if (!userCalendar.Deleted)
				{
					if (userCalendar.RangeStart < fbd.RangeStart)
					{
						fbd.RangeStart = userCalendar.RangeStart;
					}
					if (userCalendar.RangeStop > fbd.RangeStop)
					{
						fbd.RangeStop = userCalendar.RangeStop;
					}
				}
			}
			return fbd;
		}
		
		/// <summary>
		/// Returns a union of all free busy blocks that are in all the user calendars.
		/// </summary>
		/// <returns></returns>
		public FreeBusyBlockCollection GetFreeBusyBlocks()
		{
			FreeBusyBlockCollection fbbc = new FreeBusyBlockCollection();
			foreach (UserCalendar userCalendar in this)
			{
				// do not add anything if deleted
				if (!userCalendar.Deleted && userCalendar.FreeBusyBlocks != null)
				{
					// Union returns a new collection that replaces the running result; calendars
					// with null blocks are skipped like deleted ones.
					fbbc = fbbc.Union(userCalendar.FreeBusyBlocks.Clone());
				}
			}
			return fbbc;
		}
		
		/// <summary>
		/// Returns a union of all free busy blocks that are in all the user calendars, but only returns
		/// free busy blocks that fall within the start and stop.
		/// </summary>
		/// <returns></returns>
		public FreeBusyBlockCollection GetFreeBusyBlocks(DateTime start, DateTime stop)
		{
			FreeBusyBlockCollection fbbc = this.GetFreeBusyBlocks();
			FreeBusyBlockCollection fbbc2 = new FreeBusyBlockCollection();			
			foreach (FreeBusyBlock fbb in fbbc)
			{
				// Overlap test with inclusive ends keeps blocks that only touch the range: a
				// 9:00–10:00 block with start 10:00 and stop 11:00 passes, since 9:00 <= 11:00 and
				// 10:00 >= 10:00.
				if (fbb.Start <= stop && fbb.Stop >= start)
				{
					fbbc2.Add(fbb);
				}
			}
			return fbbc2;
		}
		
		/// <summary>
		/// Calls SetToLocalTime on each collection in this collectin.
		/// </summary>
		public void SetToLocalTime()
		{
			foreach (UserCalendar uc in this)
			{
				uc.SetToLocalTime();
			}
		}

		/// <summary>
		/// Calls SetToUniversalTime on each calendar in this collection.
		/// </summary>
		public void SetToUniversalTime()
		{
			foreach (UserCalendar uc in this)
			{
				uc.SetToUniversalTime();
			}
		}
		
		/// <summary>
		/// Converts the UserCalendarCollection to an array 
		/// </summary>
		/// <returns></returns>
		public UserCalendar[] ToArray()
		{
			UserCalendar[] res = new UserCalendar[this.Count];			
			int i = 0;
			foreach (UserCalendar uc in this)
			{
				res[i++] = uc;
			}			
			return res;
		}
				
		/// <summary>
		/// Get the next available time, starting at the input "start" and stopping at the input "stop".
		/// If "start" is not available adds the duration of start and stop to the time and returns
		/// the next available time.
		/// </summary>
		public void GetNextAvailableTime(ref DateTime start, ref DateTime stop)
		{		
			// Start and stop are read as the wanted slot and overwritten with the slot found; the
			// merged data is rebuilt on every call.
			FreeBusyData fbd = this.GetFreeBusyData();			
			fbd.GetNextAvailableTime(ref start, ref stop);
		}
		
		#region Properties
		/// <summary>
		/// The number of user calendars that are not deleted.
		/// </summary>
		public int ValidCalendarCount
		{
			get
			{
				int count = 0;
				foreach(UserCalendar userCalendar in this)
				{
					if (!userCalendar.Deleted)
					{
						count++;
					}
				}
				return count; 
			}
		}
		#endregion

		/// <summary>
		/// Determines whether or not we need to save the data when exiting the application
		/// </summary>
		/// <returns></returns>
		public bool SaveNecessary()
		{
            foreach (UserCalendar uc in this)
            {
                // Stops at the first calendar that needs a save; an empty collection returns
                // false.
                if (uc.SaveNecessary()) return true; 
            }
			return false;
		}
    }
}

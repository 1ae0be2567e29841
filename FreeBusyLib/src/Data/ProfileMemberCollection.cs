/*
 * Wraps ArrayList as a collection typed to ProfileMember, with a typed add, insert, remove and
 * indexer, a per-member clone, and bulk operations over two per-member flags, Dirty and
 * NeedsServerUpdate, and over the members' time zone. Every bulk method simply visits each member
 * in list order.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace FreeBusyLib.Data
{
    [Serializable, EditorBrowsable( EditorBrowsableState.Advanced )]
    public class ProfileMemberCollection : System.Collections.ArrayList
    {
        #region Methods

        /// <summary>
        /// Returns the added member so callers can fill it in after adding it.
        /// </summary>
        public ProfileMember Add(ProfileMember o)
        {
            base.Add(o);
            return(o);
        }

        /// <summary>
        /// Adds a default member and returns it.
        /// </summary>
        public ProfileMember Add()
        {
            return(Add(new ProfileMember()));
        }

        public void Insert(Int32 index, ProfileMember o)
        {
            base.Insert(index, o);
        }

        public void Remove(ProfileMember o)
        {
            base.Remove(o);
        }

        /// <summary>
        /// The cast throws InvalidCastException if something other than a ProfileMember was stored
        /// through the untyped ArrayList members.
        /// </summary>
        public new ProfileMember this[int index]
        {    
            get { return((ProfileMember)base[index]); }
            set { base[index] = value; }
        }

        /// <summary>
        /// Each member is copied by its own Clone, so the new list holds none of this list's member
        /// objects.
        /// </summary>
        public ProfileMemberCollection Clone()
        {
            ProfileMemberCollection clone = new ProfileMemberCollection();
            foreach (ProfileMember member in this)
            {
                clone.Add(member.Clone());
            }
            return (clone);
        }

        /// <summary>
        /// Stops at the first dirty member; an empty collection is never dirty.
        /// </summary>
        public bool IsDirty()
        {
            foreach (ProfileMember item in this)
            {
                if(item.Dirty)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears only Dirty; NeedsServerUpdate has its own reset in CleanServerUpdate.
        /// </summary>
        public void Clean()
        {
            foreach (ProfileMember item in this)
            {
                item.Dirty = false;
            }
        }

        /// <summary>
        /// Stops at the first member that needs a server update; returns false when the collection
        /// is empty.
        /// </summary>
        public bool ServerNeedsUpdate()
        {
            foreach (ProfileMember item in this)
            {
                if (item.NeedsServerUpdate)
                {
                    return true;
                }
            }
            return false;
        }

        public void CleanServerUpdate()
        {
            foreach (ProfileMember item in this)
            {
                item.NeedsServerUpdate = false;
            }
        }

        public void SetToLocalTime()
        {
            foreach (ProfileMember item in this)
            {
                item.SetToLocalTime();
            }
        }

        public void SetToUniversalTime()
        {
            foreach (ProfileMember item in this)
            {
                item.SetToUniversalTime();
            }
        }

        /// <summary>
        /// This single-zone form passes one zone to each member; the other overload passes a source
        /// zone and a target zone.
        /// </summary>
        public void SetToTimeZone(Util.Calendar.TimeZoneInfo zone)
        {
            foreach (ProfileMember item in this)
            {
                item.SetToTimeZone(zone);
            }
        }

        public void SetToTimeZone(Util.Calendar.TimeZoneInfo baseZone, Util.Calendar.TimeZoneInfo targetZone)
        {
            foreach (ProfileMember item in this)
            {
                item.SetToTimeZone(baseZone, targetZone);
            }
        }

        #endregion
    }
}

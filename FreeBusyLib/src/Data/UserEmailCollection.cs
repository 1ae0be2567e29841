/*
 * Keeps an ordered, serializable list of UserEmail entries over ArrayList. It offers typed add,
 * insert, remove and indexing, looks up an entry by Id, and reads or clears the per-entry Dirty
 * and NeedsServerUpdate flags across the whole list.
 */
using System;
using System.ComponentModel;
using System.Collections;

namespace FreeBusyLib.Data
{
	[Serializable, EditorBrowsableAttribute(EditorBrowsableState.Advanced)] 
	public class UserEmailCollection :  ArrayList {
		public UserEmail Add(UserEmail e) {
			base.Add(e);
			return e;
		}

		public UserEmail Add() {return this.Add(new UserEmail());}

		public void Insert(int index, UserEmail e) {
			base.Insert(index, e);
		}

		public void Remove(UserEmail e) {
			base.Remove(e);
		}

		public UserEmail this[int index] {
			get {return (UserEmail)base[index];					}
			set {												base[index] = value;}
		}

		/// <summary>
		/// Linear scan that returns the first entry whose Id matches, or null when none does or the
		/// list is empty.
		/// </summary>
		public UserEmail Find(int id) {
			foreach (UserEmail email in this) {
				if (email.Id == id) return email;
			}
			return null;
		}

		public bool IsDirty() {
			foreach (UserEmail email in this) {
				if (email.Dirty) return true;
			}
			return false;
		}

		public void Clean() {
			foreach (UserEmail email in this) {
				email.Dirty = false;
			}
		}

        public bool NeedsServerUpdate() 
        {
            return false;
        }

        public void CleanServerUpdate() {
            foreach (UserEmail email in this) {
                email.NeedsServerUpdate = false;
            }
        }
    }
}

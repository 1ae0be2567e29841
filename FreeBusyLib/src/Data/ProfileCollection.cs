/*
 * The user's contact groups: a typed list of Profile over ArrayList, the live twin of
 * UserProfileCollection and built the same way. It passes change-tracking and time conversion on
 * to each group, finds a member by the friend and user e-mail pair across all groups, and always
 * yields a default group, creating and appending one when none exists. New client ids are negative
 * and lie below every existing id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FreeBusyLib.Service;
using FreeBusyLib.UI;

namespace FreeBusyLib.Data
{
    [Serializable()]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ProfileCollection : ArrayList
    {
        /// <summary>
        /// Returns the same object so the caller can keep using it after adding.
        /// </summary>
        public Profile Add(Profile e)
        {
            base.Add(e);
            return e;
        }

        public void Remove(Profile e)
        {
            base.Remove(e);
        }

        public new Profile this[int index]
        {
            get { return (Profile)base[index]; }
            set { base[index] = value; }
        }

        public ProfileMember GetProfileMember(string friendEmail, string userEmail)
        {
            // A null for either email returns null before any scan.
            if (friendEmail == null || userEmail == null)
            {
                return null;
            }

            try
            {
                foreach (Profile profile in ToArray())
                {
                    foreach (ProfileMember friend in profile.ProfileMembers.ToArray())
                    {
                        if (friend.FriendEmailAddress.ToLower() == friendEmail.ToLower()
                            && friend.UserEmailAddress.ToLower() == userEmail.ToLower())
                        {
                            return friend;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new ExceptionLogger(ex);
            }
            return null;
        }

        public Profile GetDefualtProfile()
        {
            foreach (Profile profile in ToArray())
            {
                if (profile.IsDefault == true)
                {
                    return profile;
                }
            }
            // No default was found, so one is built with id 0 and the default time zone. It is
            // basic and works all week around the clock (0 to 1440 minutes), the Profile form of
            // the legacy default's single Week block, so it reads as always available.
            Profile returnProfile = new Profile(0);
            returnProfile.IsDefault = true;
            returnProfile.Name = Constants.DEFALUT_PROFILE_NAME;
            returnProfile.DefualtTimeZoneInfo();
            returnProfile.IsBasic = true;
            returnProfile.WorkDays = new List<DayOfWeek>((DayOfWeek[])Enum.GetValues(typeof(DayOfWeek)));
            returnProfile.WorkDayStart = 0;
            returnProfile.WorkDayStop = 1440;

            // Appended so later calls find this profile instead of building another.
            Add(returnProfile);

            return returnProfile;
        }

        public int NextClientGroupId()
        {
            // Starts at -1 and drops to one below any id at or below the running value, so ids
            // 3, -1 and -4 give -5 in any order.
            int nextId = -1;
            foreach (Profile profile in ToArray())
            {
                if (profile.Id <= nextId)
                {
                    nextId = profile.Id - 1;
                }
            }
            return nextId;
        }

        public new Profile[] ToArray()
        {
            Profile[] arrayProfile = new Profile[this.Count];
            int i = 0;
            foreach (Profile profile in this)
            {
                arrayProfile[i++] = profile;
            }
            return arrayProfile;
        }

        public bool IsDirty()
        {
            foreach (Profile profile in this)
            {
                if (profile.IsDirty())
                {
                    return true;
                }
            }
            return false;
        }

        public bool NeedsServerUpdate()
        {
            foreach (Profile profile in this)
            {
                if (profile.IsNeedSynch())
                {
                    return true;
                }
            }
            return false;
        }

        public void Clean()
        {
            foreach (Profile profile in this)
            {
                profile.Clean();
            }
        }

        public void CleanServerUpdate()
        {
            foreach (Profile profile in this)
            {
                profile.CleanServerUpdate();
            }
        }

        public void SetToLocalTime()
        {
            foreach (Profile profile in this)
            {
                profile.SetToLocalTime();
            }
        }

        public void SetToUniversalTime()
        {
            foreach (Profile profile in this)
            {
                profile.SetToUniversalTime();
            }
        }
    }
}

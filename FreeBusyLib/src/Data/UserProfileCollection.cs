/*
 * A typed wrapper over an untyped list that holds the user's weekly availability profiles and
 * passes change-tracking and time-conversion calls on to each profile. Lookups scan linearly: by
 * id, by the friend and user email pair across all members, or for the default profile. When no
 * default exists, the default is created and appended, so callers always get one. New client ids
 * are negative and lie below every existing negative id.
 */
using System;
using System.Collections;
using FreeBusyLib.Service;
using FreeBusyLib.UI;

namespace FreeBusyLib.Data
{
    [Serializable()]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class UserProfileCollection : ArrayList
    {
        /// <summary>
        /// Returns the same object so the caller can keep using it after adding.
        /// </summary>
        public UserProfile Add(UserProfile e)
        {
            base.Add(e);
            return e;
        }

        public UserProfile Add()
        {
            return Add(new UserProfile());
        }

        public void Insert(int index, UserProfile e)
        {
            base.Insert(index, e);
        }

        public void Remove(UserProfile e)
        {
            base.Remove(e);
        }

        public UserProfile this[int index] { 
            get { 
                // The cast throws InvalidCastException if a non-profile object was placed in the
                // list through the base list's methods.
                return (UserProfile)base[index]; 
            } 
            set { 
                base[index] = value;
            }
        }

        public UserProfile Find(int id)
        {
            // The first match wins, and null means no profile has that id.
            foreach (UserProfile profile in this)
            {
                if (profile.Id == id)
                {
                    return profile;
                }
            }
            return null;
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

                foreach (UserProfile profile in ToArray())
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

        public UserProfile GetDefualtProfile()
        {
            UserProfile returnProfile = null;

            foreach (UserProfile profile in ToArray())
            {
                if (profile.IsDefault == true)
                {
                    return profile;
                }
            }
            // No default was found, so one is built with id 0, the default time zone and a single
            // block.
            returnProfile = new UserProfile(0);
            returnProfile.IsDefault = true;
            returnProfile.Name = Constants.DEFALUT_PROFILE_NAME;
            returnProfile.DefualtTimeZoneInfo();

            ProfileBlock profileBlock = new ProfileBlock();
            // One Week block spanning 0 to 1440, the number of minutes in a day, so the profile
            // reads as always available.
            profileBlock.ProfileDayOfWeekType = ProfileDayOfWeekType.Week;
            profileBlock.Start = 0;
            profileBlock.Stop = profileBlock.Start + 1440;

            returnProfile.ProfileBlocks.Add(profileBlock);

            // Appended so later calls find this profile instead of building another.
            Add(returnProfile);
            
            return returnProfile;
        }

        public int NextClientUserProfileId()
        {
            // Starts at -1 and drops to one below any id at or below the running value. For
            // example, ids 3, -1 and -4 give -5 in any order. With no negative ids, the result
            // stays -1.
            int nextId = -1;
            foreach (UserProfile profile in ToArray())
            {
                if (profile.Id <= nextId)
                {
                    nextId = profile.Id - 1;
                }
            }
            return nextId;
        }

        public UserProfile[] ToArray()
        {
            UserProfile[] arrayProfile = new UserProfile[this.Count];
            int i = 0;
            foreach (UserProfile profile in this)
            {
                arrayProfile[i++] = profile;
            }
            return arrayProfile;
        }

        public bool IsDirty()
        {
            // Returns true as soon as any profile reports local changes.
            foreach (UserProfile profile in this)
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
            // Returns true as soon as any profile reports that it needs a server update.
            foreach (UserProfile profile in this)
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
            // Clearing is per profile, so each profile decides what its own clean state means.
            foreach (UserProfile profile in this)
            {
                profile.Clean();
            }
        }

        public void CleanServerUpdate()
        {
            foreach (UserProfile profile in this)
            {
                profile.CleanServerUpdate();
            }
        }

        public void SetToLocalTime()
        {
            // Converts every profile in place. Calling this twice, or mixing it with
            // SetToUniversalTime out of order, repeats the conversion on each profile.
            foreach (UserProfile profile in this)
            {
                profile.SetToLocalTime();
            }
        }

        public void SetToUniversalTime()
        {
            foreach (UserProfile profile in this)
            {
                profile.SetToUniversalTime();
            }
        }
    }
}

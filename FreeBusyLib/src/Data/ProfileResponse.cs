/*
 * Holds a profile reply from the scheduling service: the user profiles, the service's last
 * relationship, profile and calendar change dates, the next-call and request intervals, and a
 * status code. The time conversion methods act only on UserProfiles; the response's own date
 * fields keep whatever time basis they were set with.
 */
namespace FreeBusyLib.Data
{
    public class ProfileResponse : IServiceResponse
    {
        private UserProfileCollection _userProfiles;
        private System.DateTime _lastRelationshipUpdatedDate;
        private System.DateTime _lastUserProfileUpdatedDate;
        private System.DateTime _lastCalendarChange;
        /// <summary>
        /// Set from the reply; nothing in this class reads either interval or enforces a unit or
        /// range for it.
        /// </summary>
        private int _nextCallInterval;
        private int _requestInterval;
        private ServiceStatusCode _status;

        #region Construction

        public ProfileResponse()
        {
        }

        #endregion

        #region Properties

        public UserProfileCollection UserProfiles
        {
            get{return _userProfiles;}
            set{_userProfiles = value;}
        }

        public System.DateTime LastRelationshipUpdatedDate
        {
            get{return _lastRelationshipUpdatedDate;}
            set{_lastRelationshipUpdatedDate = value;}
        }

        public System.DateTime LastUserProfileUpdatedDate
        {
            get{return _lastUserProfileUpdatedDate;}
            set{_lastUserProfileUpdatedDate = value;}
        }

        public System.DateTime LastCalendarChange
        {
            get{return _lastCalendarChange;}
            set{_lastCalendarChange = value;}
        }

        public int NextCallInterval
        {
            get{return _nextCallInterval;}
            set{_nextCallInterval = value;}
        }

        public int RequestInterval
        {
            get{return _requestInterval;}
            set{_requestInterval = value;}
        }

        public ServiceStatusCode Status
        {
            get{return _status;}
            set{_status = value;}
        }

        #endregion

        #region Methods

        /// <summary>
        /// Requires UserProfiles to be set; the conversion is done by the collection.
        /// </summary>
        public void SetToLocalTime()
        {
            UserProfiles.SetToLocalTime();
        }

        public void SetToUniversalTime()
        {
            UserProfiles.SetToUniversalTime();
        }

        #endregion
    }
}

/*
 * Holds the reply to a contact synchronization request: the profiles, the last relationship, group
 * and calendar change times, two interval values and a status code. Its only behavior is
 * converting the profile times between local and universal time. It has the public parameterless
 * constructor and read/write properties that XmlSerializer needs.
 */
using System;
using System.Xml.Serialization;

namespace FreeBusyLib.Data
{
    /// <summary>
    /// Defines the Response object returned from a Contact Service synchronization request
    /// </summary>	
    public class ContactResponse : IServiceResponse
    {
        #region constructor

        // Constructors (1) 

        public ContactResponse()
        {
        }


        #endregion constructor


        #region declares

        // Fields (7) 

        private ProfileCollection _profiles;

        /// <summary>
        /// These dates stay DateTime.MinValue until set.
        /// </summary>
        private DateTime _lastRelationshipUpdatedDate;
        private DateTime _lastGroupUpdatedDate;
        private DateTime _lastCalendarChange;

        /// <summary>
        /// Both intervals default to 0 until the response is filled.
        /// </summary>
        private int _nextCallInterval;
        private int _requestInterval;

        private ServiceStatusCode _status;

        #endregion declares


        #region getter/setter methods

        // PublicProperties (7) 

        public ProfileCollection Profiles
        {
            // Profiles is null until assigned, and the conversion methods below then throw.
            get { return _profiles; }
            set { _profiles = value; }
        }


        public DateTime LastRelationshipUpdatedDate
        {
            get { return _lastRelationshipUpdatedDate; }
            set { _lastRelationshipUpdatedDate = value; }
        }


        public DateTime LastGroupUpdatedDate
        {
            get { return _lastGroupUpdatedDate; }
            set { _lastGroupUpdatedDate = value; }
        }


        public DateTime LastCalendarChange
        {
            get { return _lastCalendarChange; }
            set { _lastCalendarChange = value; }
        }


        public int NextCallInterval
        {
            get { return _nextCallInterval; }
            set { _nextCallInterval = value; }
        }


        public int RequestInterval
        {
            get { return _requestInterval; }
            set { _requestInterval = value; }
        }


        public ServiceStatusCode Status
        {
            get { return _status; }
            set { _status = value; }
        }


        #endregion getter/setter methods


        #region general methods

        // Public Methods (2) 

        public void SetToLocalTime()
        {
            // Converts only the profiles; the date fields of this response are not changed.
            Profiles.SetToLocalTime();
        }


        public void SetToUniversalTime()
        {
            Profiles.SetToUniversalTime();
        }


        #endregion general methods
    }
}

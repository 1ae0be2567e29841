/*
 * The reply to UpdateService.CheckHeartbeat: the server's version and the account's service level
 * and paid-through date, the times the server last saw a change in relationships, groups,
 * calendars and e-mail addresses (DateTime.MinValue = unset), and the IServiceResponse members.
 */
using System;

namespace FreeBusyLib.Data
{
    /// <summary>
    /// Every property is a plain get and set over its own field with no checks or conversion, so
    /// each value is exactly what the caller or deserializer last stored.
    /// </summary>
    public class HeartbeatResponse : IServiceResponse
    {
        private float _serviceVersion;
        private ServiceLevel _serviceLevel;
        private DateTime _servicePaidThrough;
        private DateTime _lastRelationshipUpdatedDate;
        private DateTime _lastGroupUpdatedDate;
        private DateTime _lastCalendarChange;
        private DateTime _lastUserEmailUpdatedDate;
        private Int32 _requestInterval;
        private ServiceStatusCode _status;

        /// <summary>
        /// Sets nothing, so each field keeps its default until assigned: 0 for the version and the
        /// interval, DateTime.MinValue for every date.
        /// </summary>
        public HeartbeatResponse()
        {
        }

        public float ServiceVersion
        {
            get { return _serviceVersion; }
            set { _serviceVersion = value; }
        }

        public ServiceLevel ServiceLevel
        {
            get { return _serviceLevel; }
            set { _serviceLevel = value; }
        }

        /// <summary>
        /// Stored as given; the DateTime Kind is not changed here, so any local or universal time
        /// conversion is up to the caller.
        /// </summary>
        public DateTime ServicePaidThrough
        {
            get { return _servicePaidThrough; }
            set { _servicePaidThrough = value; }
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

        public DateTime LastUserEmailUpdatedDate
        {
            get { return _lastUserEmailUpdatedDate; }
            set { _lastUserEmailUpdatedDate = value; }
        }

        #region IServiceResponse Members

        /// <summary>
        /// Implements IServiceResponse, so code that handles any response can read the wait
        /// interval without knowing it holds a heartbeat.
        /// </summary>
        public Int32 RequestInterval
        {
            get { return _requestInterval; }
            set { _requestInterval = value; }
        }

        /// <summary>
        /// Also part of IServiceResponse, so a caller can check the outcome before reading the
        /// heartbeat's other values.
        /// </summary>
        public ServiceStatusCode Status
        {
            get { return _status; }
            set { _status = value; }
        }

        #endregion
    }
}

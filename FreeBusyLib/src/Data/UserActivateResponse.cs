/*
 * Carries the result of an account activation call: the granted ServiceLevel, a request interval
 * and a status code, exposed as plain get/set pairs for the IServiceResponse members with no
 * checks. The parameterless constructor leaves every field at its default, so an unfilled response
 * reads 0 for each enum and for the interval.
 */
using System;

namespace FreeBusyLib.Data
{
    public class UserActivateResponse : IServiceResponse
    {
        private ServiceLevel _serviceLevel;
        private Int32 _requestInterval;
        private ServiceStatusCode _status;

        public UserActivateResponse()
        {
            
        }


        #region IServiceResponse Members

        public ServiceLevel ServiceLevel
        {
            get
            {
                return _serviceLevel;
            }
            set
            {
                _serviceLevel = value ;
            }
        }

        public Int32 RequestInterval
        {
            get
            {
                return _requestInterval;
            }
            set
            {
                _requestInterval = value;
            }
        }

        public ServiceStatusCode Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        #endregion
    }
}

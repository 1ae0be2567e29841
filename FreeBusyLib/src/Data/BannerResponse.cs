/*
 * The reply to UpdateService.GetBanner: the banner text and the IServiceResponse members.
 */
using System;

namespace FreeBusyLib.Data
{
    /// <summary>
    /// Holds a banner reply as plain settable data. The message text, request interval and status
    /// each sit in a private field with no checks. The parameterless constructor leaves them at
    /// null, zero and the enum's zero value.
    /// </summary>
    public class BannerResponse : IServiceResponse
    {
        private string _message;
        private Int32 _requestInterval;
        private ServiceStatusCode _status;

        public BannerResponse()
        {
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        #region IServiceResponse Members

        /// <summary>
        /// Kept as given. No unit or range is enforced here, so zero or negative values pass
        /// through unchanged.
        /// </summary>
        public Int32 RequestInterval
        {
            get { return _requestInterval; }
            set { _requestInterval = value; }
        }

        public ServiceStatusCode Status
        {
            get { return _status; }
            set { _status = value; }
        }

        #endregion
    }
}

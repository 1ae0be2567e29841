/*
 * Stand-in for the Google GData client library (namespace Google.GData.Client), written from its one
 * caller, CalendarProviderGoogle. The caller only imports the namespace; the one type here is the
 * error a failed feed request throws, carrying the WebException as its InnerException so that the
 * caller can read the HTTP failure text ("(404) Not Found", "Unable to connect").
 */
using System;

namespace Google.GData.Client
{
    [Serializable]
    public class GDataRequestException : Exception
    {
        public GDataRequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

/*
 * Stand-in for the Google GData client library (namespace Google.GData.Extensions): the gd:when
 * element of an event, with its start and end in local time.
 */
using System;

namespace Google.GData.Extensions
{
    public class When
    {
        private DateTime _startTime;
        private DateTime _endTime;

        public When(DateTime startTime, DateTime endTime)
        {
            _startTime = startTime;
            _endTime = endTime;
        }

        public DateTime StartTime
        {
            get { return _startTime; }
        }

        public DateTime EndTime
        {
            get { return _endTime; }
        }
    }
}

/*
 * Records a caught exception for the diagnostics report: constructing a logger adds the exception,
 * with the time, to the static Exceptions list, which DiagnosticForm prints. The worker, deleter
 * and COM threads log at the same time, so the list is locked, and only the newest 100 are kept.
 */
using System;
using System.Collections.Generic;
using FreeBusyLib.Data;

namespace FreeBusyLib.Service
{
    public class ExceptionLogger
    {
        private const int MAX_EXCEPTIONS = 100;
        private static List<LoggedException> _exceptions = new List<LoggedException>();

        public ExceptionLogger(Exception ex)
        {
            lock (_exceptions)
            {
                _exceptions.Add(new LoggedException(ex));
                if (_exceptions.Count > MAX_EXCEPTIONS)
                {
                    _exceptions.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// A copy taken under the lock, so a reader never sees the list change under it.
        /// </summary>
        public static List<LoggedException> Exceptions
        {
            get
            {
                lock (_exceptions)
                {
                    return new List<LoggedException>(_exceptions);
                }
            }
        }
    }
}

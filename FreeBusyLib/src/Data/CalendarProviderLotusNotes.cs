/*
 * Reads busy times from the calendar of a Lotus Notes mail file, on a server or in a local
 * replica, and caches them as free/busy data. GetFreeBusyData reloads through LotusNotesReader
 * only when the cache is empty or older than the caller's minute limit; the reader walks the mail
 * file's calendar view over the default snapshot range. Test opens a given mail file and turns a
 * failure into a user message.
 */
using System;
using FreeBusyLib.Service;

namespace FreeBusyLib.Data
{
    [Serializable]
    public class CalendarProviderLotusNotes : CalendarProvider
    {
        public CalendarProviderLotusNotes()
        {
        }

        /// <summary>
        /// Copies only the settings; the clone has no cache, so its first GetFreeBusyData loads.
        /// </summary>
        public override CalendarProvider Clone()
        {
            CalendarProviderLotusNotes retVal = new CalendarProviderLotusNotes();
            retVal._server = _server;
            retVal._database = _database;
            retVal._localReplica = _localReplica;
            return retVal;
        }

        public DateTime LastUpdate
        {
            get
            {
                // A stored time in the future, such as after the clock is set back, reads as
                // MinValue, so the cache counts as expired.
                if (_lastUpdated > DateTime.Now)
                    return DateTime.MinValue;
                return _lastUpdated;
            }
            set { _lastUpdated = value; }
        }

        public string Server
        {
            get { return _server; }
            set
            {
                if (_server != value)
                {
                    _server = value;
                    this.Dirty = true;
                }
            }
        }

        public string Database
        {
            get { return _database; }
            set
            {
                if (_database != value)
                {
                    _database = value;
                    this.Dirty = true;
                }
            }
        }

        public bool LocalReplica
        {
            get { return _localReplica; }
            set
            {
                if (_localReplica != value)
                {
                    _localReplica = value;
                    this.Dirty = true;
                }
            }
        }

        public override bool CanPublish()
        {
            return true;
        }

        public override FreeBusyData GetFreeBusyData(int cacheMinutes)
        {
            if (_dataCache == null || LastUpdate.AddMinutes(cacheMinutes) <= DateTime.Now)
            {
                FreeBusyData data = LoadNotesData();
                if (data != null)
                    _dataCache = data;
                // LastUpdate advances even when the load failed, so the previous cache is
                // returned until the next expiry.
                LastUpdate = DateTime.Now;
            }
            return _dataCache;
        }

        /// <summary>
        /// A local replica is opened with an empty server name.
        /// </summary>
        private FreeBusyData LoadNotesData()
        {
            try
            {
                FreeBusyData fbd = new FreeBusyData();
                fbd.SnapshotDate = DateTime.Now;
                fbd.DefaultStartStopTimes();
                string server = _localReplica ? "" : _server;
                LotusNotesReader reader = new LotusNotesReader(server, _database, server, _database);
                try
                {
                    fbd.FreeBusyBlocks = reader.GetAppointments(fbd.RangeStart, fbd.RangeStop);
                }
                finally
                {
                    reader.Release();
                }
                // An unopened mail file gives no blocks at all.
                return fbd.FreeBusyBlocks == null ? null : fbd;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return null;
            }
        }

        /// <summary>
        /// Returns null when the mail file opens, and a user message otherwise. It uses only the
        /// arguments, not the stored settings.
        /// </summary>
        public string Test(string server, string database)
        {
            LotusNotesReader reader;
            try
            {
                reader = new LotusNotesReader(server.Trim(), database.Trim(), server.Trim(), database.Trim());
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return "Unable to start Lotus Notes. Please ensure that Lotus Notes is installed and try again.";
            }
            try
            {
                if (!reader.IsOpen(reader.GetDatabase(server.Trim(), database.Trim(), false)))
                    return "Unable to open the mail file " + database.Trim() + ". Please ensure that your Mail Server and Mail File are correct and try again.";
                return null;
            }
            finally
            {
                reader.Release();
            }
        }

        /// <summary>
        /// MinValue plus any cache time lies in the past, so the next GetFreeBusyData call reloads.
        /// </summary>
        public override void ResetCacheTime()
        {
            LastUpdate = DateTime.MinValue;
        }

        string _server;
        string _database;
        bool _localReplica;
        DateTime _lastUpdated;
        FreeBusyData _dataCache;
    }
}

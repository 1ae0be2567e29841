/*
 * Runs a polling loop that, while a user is valid, checks the scheduling service's health and
 * pushes calendar, e-mail and profile changes, then handles waiting meeting requests and
 * rejections; with no valid user it only refreshes free/busy data from the local calendar
 * providers. All timing lives in the shared UserSettings: each step's Next...Time value gates it,
 * and the step stamps its Last...Time value when it runs. The provider's Pending and Processing
 * flags keep a step from overlapping one already in progress. Every pass ends by saving local
 * storage if it changed and then sleeping five seconds. Kill stops the loop after the current
 * pass, and IsWorking lets callers detect a loop that has stalled.
 */
using System;
using System.Threading;

namespace FreeBusyLib.Service
{
    public class ZalbeZaWorkerThread
    {
        /// <summary>
        /// Receives every service call the worker makes; the worker itself only decides when each
        /// call is due.
        /// </summary>
        private AttendeeUpdate _attendeeUpdater;
        private FreeBusyUserDataProvider _userDataProvider = null;
        /// <summary>
        /// Cleared by Kill and read at the top of each pass, so the loop finishes the pass it is in
        /// before it exits.
        /// </summary>
        private bool _run = false;
        /// <summary>
        /// Stamped at the start of every pass; IsWorking compares it with the clock.
        /// </summary>
        private DateTime _lastWork;
        /// <summary>
        /// Starts at MinValue so the first offline refresh happens on the first pass without a
        /// valid user.
        /// </summary>
        private DateTime _lastOfflineCalendarSynch = DateTime.MinValue;

        #region Construction

        /// <summary>
        /// Stamps _lastWork so that IsWorking reports true from construction until the loop has had
        /// two minutes to start.
        /// </summary>
        public ZalbeZaWorkerThread(FreeBusyUserDataProvider userDataProvider, AttendeeUpdate attendeeUpdater)
        {
            _lastWork = DateTime.Now;
            _run = true;
            _userDataProvider = userDataProvider;
            _attendeeUpdater = attendeeUpdater;
        }

        #endregion

        #region Methods

        public void Kill()
        {
            _run = false;
        }

        /// <summary>
        /// Runs on the caller's thread until Kill is called, so it is meant to be the start method
        /// of a dedicated thread.
        /// </summary>
        public void ThreadStart()
        {
            while (_run)
            {
                try
                {
                    _lastWork = DateTime.Now;
                    if(_userDataProvider.UserDataStore.ValidUser)
                    {
                        // The upload steps run only if the heartbeat succeeded or was not yet due,
                        // and the provider still reports the service up; Heartbeat sets that flag
                        // itself whenever it calls out.
                        if (Heartbeat() && _userDataProvider.IsZalbeZaServiceUp)
                        {
                            SynchUserCalendars();
                            SynchUserEmail();
                            SynchProfile();
                        }
                        // Requests and rejections are handled on every pass for a valid user, even
                        // when the service is down or the heartbeat failed.
                        Remind();
                        ProcessRejections();
                    }
                    else
                    {
                        SynchOfflineCalendars();
                    }
                    Save();
                    // An Interrupt on this thread wakes the sleep early; the exception is
                    // swallowed, so the loop goes straight to its next pass and rechecks _run.
                    Thread.Sleep(TimeSpan.FromSeconds(5));
                }
                catch(ThreadInterruptedException)
                {
                    // do nothing
                }
                catch(Exception e)
                {
                    // Any other failure is logged and the loop keeps running; Save is skipped for
                    // that pass, but the sleep is not, so a step that keeps failing is not retried
                    // at once.
                    new ExceptionLogger(e);
                    try { Thread.Sleep(TimeSpan.FromSeconds(5)); } catch (ThreadInterruptedException) { }
                }
            }
            // Final save once Kill has ended the loop, so changes made in the last pass are kept.
            Save();
        }

        #endregion

        #region Properties

        public bool IsWorking
        {
            // True while the last pass began under two minutes ago, so a pass stuck in a service
            // call for longer reads as not working. Example: with the last pass at 10:00:00, a
            // check at 10:01:59 gives true, and one at 10:02:00 gives false because TotalMinutes
            // of 2 is not less than 2.
            get { return (DateTime.Now - _lastWork).TotalMinutes < 2; }
        }

        #endregion

        #region Implementation

        private void Save()
        {
            try
            {
                // Writes only when something is dirty, so the five-second loop does not rewrite
                // storage on every pass; failures are logged and do not stop the loop.
                if (_userDataProvider.LocalDataStorage.IsDirty())
                {
                    _userDataProvider.LocalDataStorage.Save();
                }
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
        }

        /// <summary>
        /// Returns whether the uploads may proceed. If no heartbeat is due yet, it returns true
        /// without contacting the service. When one is due, it asks the service and stores the
        /// answer in IsZalbeZaServiceUp. Any exception is logged and yields false.
        /// </summary>
        private bool Heartbeat()
        {
            bool heartBeat = false;
            try
            {
                var userSettings = _userDataProvider.UserDataStore.UserSettings;
                var now = DateTime.Now;
                if(userSettings.NextHeartbeatTime <= now)
                {
                    // Stamped before the call, so the attempt is recorded even when the call
                    // throws.
                    userSettings.LastHeartbeatTime = now;
                    heartBeat = _attendeeUpdater.Heartbeat();
                    _userDataProvider.IsZalbeZaServiceUp = heartBeat;
                }
                else
                {
                    heartBeat = true;
                }
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
            return heartBeat;
        }

        /// <summary>
        /// Decides whether the profile upload runs. It never runs while one is pending, and always
        /// runs once the required-update time has passed. Otherwise it runs only when the regular
        /// synch time has passed and either the two relationship dates differ or the group
        /// collection needs a server update.
        /// </summary>
        private bool CanSynchProfile(Data.UserSettings settings)
        {
            var now = DateTime.Now;
            if(_userDataProvider.ProfileUpdatePending)
            {
                return false;
            }
            if (settings.NextRequiredProfileUpdateTime <= now)
            {
                return true;
            }
            if (settings.NextSynchProfileTime <= now)
            {
                if (settings.MostRecentRelationshipUpdatedDate != settings.LastRelationshipUpdatedDate || _userDataProvider.UserDataStore.GroupCollection.NeedsServerUpdate())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Due only when the synch time has passed and either the two calendar update dates differ
        /// or the collection needs a server update; time alone is not enough.
        /// </summary>
        private bool CanSynchCalendars(Data.UserSettings settings)
        {
            var now = DateTime.Now;
            if(settings.NextSynchUserCalendarTime <= now)
            {
                if (settings.MostRecentUserCalendarUpdatedDate != settings.LastUserCalendarUpdatedDate || _userDataProvider.UserDataStore.UserCalendarCollection.NeedsServerUpdate())
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Purely time-based: the local provider refresh has no change check.
        /// </summary>
        private bool CanSynchLocalCalendars(Data.UserSettings settings)
        {
            var now = DateTime.Now;
            if (settings.NextSynchLocalUserCalendarTime <= now)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks processing only around the upload; the finally clears the flag on every path,
        /// including when nothing was due or the call threw.
        /// </summary>
        private void SynchProfile()
        {
            try
            {
                var settings = _userDataProvider.UserDataStore.UserSettings;
                if (CanSynchProfile(settings))
                {
                    _userDataProvider.ProfileUpdateProcessing = true;
                    settings.LastSynchProfileTime = DateTime.Now;
                    _attendeeUpdater.UpdateProfile();
                }
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
            finally
            {
                _userDataProvider.ProfileUpdateProcessing = false;
            }
        }

        /// <summary>
        /// A pending calendar update skips both the local refresh and the upload for this pass. The
        /// local refresh runs first, and CanSynchCalendars then reads the settings as they stand
        /// after it. Both steps stamp the same time taken before either runs.
        /// </summary>
        private void SynchUserCalendars()
        {
            try
            {
                if (_userDataProvider.CalendarUpdatePending)
                {
                    return;
                }
                var settings = _userDataProvider.UserDataStore.UserSettings;
                var now = DateTime.Now;

                if (CanSynchLocalCalendars(settings))
                {
                    settings.LastSynchLocalUserCalendarTime = now;
                    _attendeeUpdater.UpdateLocalUserCalendars();
                }
                if (CanSynchCalendars(settings))
                {
                    _userDataProvider.CalendarUpdateProcessing = true;
                    settings.LastSynchUserCalendarTime = now;
                    _attendeeUpdater.UpdateUserCalendars();
                }
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
            finally
            {
                // Reached even on the pending early return, so the processing flag is always
                // cleared.
                _userDataProvider.CalendarUpdateProcessing = false;
            }
        }

        /// <summary>
        /// Refreshes free/busy from each local provider at most once per CalendarUpdateDuration
        /// minutes, and updates a calendar only when its hash changed. Example: with a duration of
        /// 15 and the last run at 10:00, the next run happens on the first pass after 10:15.
        /// Exceptions are not caught here and reach the loop's handler, which leaves
        /// _lastOfflineCalendarSynch unchanged so the refresh is retried on the next pass.
        /// </summary>
        private void SynchOfflineCalendars()
        {
            // A last-run time in the future, as when the clock was moved back, is reset; otherwise
            // the refresh would wait until the clock caught up.
            if (_lastOfflineCalendarSynch > DateTime.Now)
            {
                _lastOfflineCalendarSynch = DateTime.MinValue;
            }
            if (_lastOfflineCalendarSynch.AddMinutes(_userDataProvider.UserDataStore.UserSettings.CalendarUpdateDuration) < DateTime.Now)
            {
                foreach (Data.UserCalendar cal in _userDataProvider.UserDataStore.UserCalendarCollection.ToArray())
                {
                    // Deleted calendars and providers that cannot publish are skipped.
                    if (!cal.Deleted && cal.Provider.CanPublish())
                    {
                        Data.FreeBusyData fb = cal.Provider.GetFreeBusyData(_userDataProvider.UserDataStore.UserSettings.CalendarUpdateDuration);
                        // A provider with no data yet is skipped, so the other calendars are still read.
                        if (fb == null) continue;
                        // Set to today's date at midnight before the hash is computed, so every
                        // run on the same day gives it the same value.
                        fb.SnapshotDate = DateTime.Today;
                        var hash = FreeBusyHash.GetHash(fb);
                        // Only a changed hash replaces the stored blocks and signals an update, so
                        // unchanged calendars cause no further work.
                        if (cal.FreeBusyHashLocal != hash)
                        {
                            cal.FreeBusyBlocks = fb.FreeBusyBlocks;
                            cal.FreeBusyHashLocal = hash;
                            _attendeeUpdater.DoUserCalendarUpdated();
                        }
                    }
                }
                _lastOfflineCalendarSynch = DateTime.Now;
            }
        }

        /// <summary>
        /// Sets the processing flag for the whole check, not only for the upload. The upload runs
        /// when it is due and the most-recent and last e-mail update dates differ. The finally
        /// clears the flag on every path, including the pending return.
        /// </summary>
        private void SynchUserEmail()
        {
            try
            {
                if (_userDataProvider.EmailUpdatePending)
                {
                    return;
                }
                _userDataProvider.EmailUpdateProcessing = true;
                var settings = _userDataProvider.UserDataStore.UserSettings;
                var now = DateTime.Now;
                if (settings.NextSynchUserEmailTime <= now)
                {
                    if (settings.MostRecentUserEmailUpdatedDate != settings.LastUserEmailUpdatedDate)
                    {
                        settings.LastSynchUserEmailTime = now;
                        _attendeeUpdater.UpdateUserEmail();
                    }
                }
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
            finally
            {
                _userDataProvider.EmailUpdateProcessing = false;
            }
        }

        /// <summary>
        /// Asks whether a meeting request is waiting and, if so, hands it to the updater; errors
        /// are logged so that rejections are still processed afterwards.
        /// </summary>
        private void Remind()
        {
            try
            {
                if (_attendeeUpdater.AttendeeRequestWaiting())
                {
                    _attendeeUpdater.DoAttendeeRequested();
                }
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
        }

        /// <summary>
        /// Follows the same pattern as Remind, for rejected requests.
        /// </summary>
        private void ProcessRejections()
        {
            try
            {
                if (_attendeeUpdater.AttendeeRejectWaiting())
                {
                    _attendeeUpdater.DoAttendeeRequestRejected();
                }
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
        }


        #endregion
    }
}

/*
 * Holds the application's shared runtime state: local storage, the user data store, the attendee
 * updater and the registration object. It also owns the main form and one background worker
 * thread. StartProcessing must run before anything else, because it builds the stores, wires the
 * attendee-request handler, creates the request form and then starts the worker.
 * RestartProcessingIfNeeded replaces a missing or stopped worker, and EndProcessing or ExitApp
 * stop it. Each Processing/Pending flag pair is written by other code, and the WaitOn methods spin
 * on the calling thread, pumping messages until the matching Processing flag clears.
 */
using System;
using System.Windows.Forms;

using FreeBusyLib.Data;
using FreeBusyLib.Service;
using FreeBusyLib.UI.Forms;

using System.Threading;

namespace FreeBusyLib.Service
{
    /// <summary>
    /// Subclasses supply GetAttendeeResponse. Every other member assumes StartProcessing has
    /// already filled the stores and created the worker.
    /// </summary>
    public abstract class FreeBusyUserDataProvider
    {
        #region Fields

        /// <summary>
        /// Stays null until ShowApp first runs. ExitApp does nothing while this is null.
        /// </summary>
        private GisForm _mainForm = null;

        protected Thread _workerThread = null;
        protected ZalbeZaWorkerThread _worker = null;

        /// <summary>
        /// These are static, so every instance shares them. Each StartProcessing call replaces them
        /// for all instances.
        /// </summary>
        protected static AttendeeUpdate _attendeeUpdater;
        protected static UserRegistration _userRegistration;

        protected UserDataStore _userDataStore;
        protected LocalDataStorage _lds;

        protected AttendeeAdditionRequestForm _attendeeAdditionRequestForm;

        /// <summary>
        /// Plain fields with no locking. They are written elsewhere and polled by the WaitOn loops.
        /// </summary>
        private bool _profileUpdateProcessing;
        private bool _profileUpdatePending;
        private bool _calendarUpdateProcessing;
        private bool _calendarUpdatePending;
        private bool _emailUpdateProcessing;
        private bool _emailUpdatePending;
        private bool _isZalbeZaServiceUp;

        #endregion

        #region abstract methods

        public abstract FreeBusyData GetAttendeeResponse();

        #endregion

        /// <summary>
        /// The first call creates the form with this provider and shows it. Later calls restore a
        /// minimized form and bring it to the front instead of creating another.
        /// </summary>
        public void ShowApp()
        {
            if (_mainForm == null)
            {
                _mainForm = new GisForm(this);
                _mainForm.Show();
            }
            else
            {
                _mainForm.WindowState = FormWindowState.Normal;
                _mainForm.Activate();
                _mainForm.Show();
            }
        }

        /// <summary>
        /// Stops the worker and exits the message loop only once a form exists. Otherwise the call
        /// does nothing and the worker keeps running.
        /// </summary>
        public void ExitApp()
        {
            if (_mainForm != null)
            {
                EndProcessing();
                Application.Exit();
            }
        }

        #region Wait Process Code
        public bool ProfileUpdateProcessing
        {
            get { return _profileUpdateProcessing; }
            set { _profileUpdateProcessing = value; }
        }

        public bool ProfileUpdatePending
        {
            get { return _profileUpdatePending; }
            set { _profileUpdatePending = value; }
        }

        /// <summary>
        /// Returns at once if the flag is false. Otherwise it loops, and DoEvents lets queued
        /// UI-thread work run and clear the flag. A null ctrl is allowed here, and the saved cursor
        /// is put back afterwards.
        /// </summary>
        public void WaitOnProfileUpdateProcess(Control ctrl)
        {
            Cursor tmpCursor = null;
            if (ctrl != null)
                tmpCursor = ctrl.Cursor;

            while (ProfileUpdateProcessing)
            {
                if (ctrl != null)
                    ctrl.Cursor = Cursors.WaitCursor;
                Application.DoEvents();
            }

            if (ctrl != null)
                ctrl.Cursor = tmpCursor;
        }

        public bool CalendarUpdateProcessing
        {
            get { return _calendarUpdateProcessing; }
            set { _calendarUpdateProcessing = value; }
        }

        public bool CalendarUpdatePending
        {
            get { return _calendarUpdatePending; }
            set { _calendarUpdatePending = value; }
        }

        /// <summary>
        /// Same loop as the profile wait, but ctrl is used without a null check, so it must not be
        /// null.
        /// </summary>
        public void WaitOnCalendarUpdateProcess(Control ctrl)
        {
            Cursor tmpCursor = ctrl.Cursor;
            while (CalendarUpdateProcessing)
            {
                ctrl.Cursor = Cursors.WaitCursor;
                Application.DoEvents();
            }

            ctrl.Cursor = tmpCursor;
        }

        public bool EmailUpdateProcessing
        {
            get { return _emailUpdateProcessing; }
            set { _emailUpdateProcessing = value; }
        }

        public bool EmailUpdatePending
        {
            get { return _emailUpdatePending; }
            set { _emailUpdatePending = value; }
        }

        /// <summary>
        /// Same loop as the calendar wait: ctrl must not be null, and the original cursor is
        /// restored when the flag clears.
        /// </summary>
        public void WaitOnEmailUpdateProcess(Control ctrl)
        {
            Cursor tmpCursor = ctrl.Cursor;
            while (EmailUpdateProcessing)
            {
                ctrl.Cursor = Cursors.WaitCursor;
                Application.DoEvents();
            }

            ctrl.Cursor = tmpCursor;
        }
        #endregion

        public ZalbeZaWorkerThread ZalbeZaWorkerThread
        {
            get { return _worker; }
        }

        public UserRegistration UserRegistration
        {
            get { return _userRegistration; }
        }

        public AttendeeUpdate AttendeeUpdater
        {
            get { return _attendeeUpdater; }
        }

        public LocalDataStorage LocalDataStorage
        {
            get { return _lds; }
        }

        public UserDataStore UserDataStore
        {
            get { return _userDataStore; }
        }

        public User GetUser()
        {
            return this._userDataStore.User;
        }

        /// <summary>
        /// Clears the user data before asking the updater to reset its own data. Both objects exist
        /// only after StartProcessing.
        /// </summary>
        public void Reset()
        {
            UserDataStore.Reset();
            AttendeeUpdater.DoDataReset();
        }

        /// <summary>
        /// The order matters. The data store comes from local storage, and the updater and
        /// registration are built from it. The request form must exist before the worker starts,
        /// because AttendeeRequested dereferences it.
        /// </summary>
        protected void StartProcessing(string dataFilePath, string dataFileName)
        {
            _lds = new LocalDataStorage(dataFilePath, dataFileName);
            _userDataStore = _lds.DataStore;


            _attendeeUpdater = AttendeeUpdate.CreateAttendeeUpdate(this);
            _userRegistration = UserRegistration.CreateUserRegistration(_userDataStore.User);
            // The handler is attached to the newly created updater, so events from any earlier
            // updater no longer reach it.
            _attendeeUpdater.AttendeeRequested +=
            new AttendeeRequestedEventHandler(AttendeeRequested);

            _attendeeAdditionRequestForm = new AttendeeAdditionRequestForm(this);

            _worker = new ZalbeZaWorkerThread(this, _attendeeUpdater);
            // The thread is created with default settings, so it is a foreground thread.
            _workerThread = new Thread(new ThreadStart(_worker.ThreadStart));
            _workerThread.Start();
        }

        /// <summary>
        /// Restarts when the worker object is null or reports IsWorking false. A running worker is
        /// left alone. Each logger is constructed only for its logging and the instance is not
        /// kept.
        /// </summary>
        public void RestartProcessingIfNeeded()
        {
            if (_worker == null)
            {
                new ExceptionLogger(new Exception("Restarting Worker: thread was found null"));
                RestartProcessing();
            }
            else if (_worker.IsWorking == false)
            {
                new ExceptionLogger(new Exception("Restarting Worker: thread was found dead"));
                RestartProcessing();
            }
        }

        /// <summary>
        /// Stopping and starting use separate try blocks, so a failure while stopping the old
        /// worker still lets a new one start. Interrupt wakes the old thread if it is blocked in a
        /// sleep, wait or join. The new worker reuses the existing static updater.
        /// </summary>
        public void RestartProcessing()
        {
            try
            {
                if (_worker != null)
                {
                    _worker.Kill();
                    _workerThread.Interrupt();
                    _worker = null;
                }
            }
            catch (Exception e) { new ExceptionLogger(e); }

            try
            {
                _worker = new ZalbeZaWorkerThread(this, _attendeeUpdater);
                _workerThread = new Thread(new ThreadStart(_worker.ThreadStart));
                _workerThread.Start();
            }
            catch (Exception e) { new ExceptionLogger(e); }
        }

        /// <summary>
        /// Has no null checks, so StartProcessing must have run first.
        /// </summary>
        public void EndProcessing()
        {
            this._worker.Kill();
            _workerThread.Interrupt();
        }

        public bool IsConnected
        {
            get
            {
                // Reports only whether any network interface is up; reaching the service is
                // tracked separately by IsZalbeZaServiceUp.
                return System.Net.NetworkInformation.
                  NetworkInterface.GetIsNetworkAvailable();
            }
        }

        public bool IsZalbeZaServiceUp
        {
            get { return _isZalbeZaServiceUp; }
            set { _isZalbeZaServiceUp = value; }
        }

        /// <summary>
        /// Requests that arrive while the form is visible are dropped, so dialogs don't stack. From
        /// another thread, BeginInvoke queues ShowDialog on the form's thread without waiting. On
        /// the form's own thread the request goes through MainForm, which must then be non-null.
        /// </summary>
        void AttendeeRequested(object sender, AttendeeEventArgs e)
        {
            if (this._attendeeAdditionRequestForm.Visible == false)
            {
                if (this._attendeeAdditionRequestForm.InvokeRequired)
                {
                    _attendeeAdditionRequestForm.BeginInvoke(
                      new AttendeeEventInvoker(
                      _attendeeAdditionRequestForm.ShowDialog));
                }
                else
                {
                    MainForm.ShowInviteRequest(_attendeeAdditionRequestForm);
                }
            }
        }

        public GisForm MainForm
        {
            get { return _mainForm; }
            set { _mainForm = value; }
        }

        /// <summary>
        /// Matches the ShowDialog signature so the call can be handed to BeginInvoke.
        /// </summary>
        private delegate DialogResult AttendeeEventInvoker();

    }

}

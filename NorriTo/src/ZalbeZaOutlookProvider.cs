/*
 * Finds every calendar folder in the user's Outlook stores and, for each one, starts a background
 * Worker that builds free/busy data for the snapshot's date range and saves it. All of this runs
 * during construction. Init first points Outlook's internet free/busy Read URL at a local folder.
 * WriteOutlookData then loads the calendar list once and caches it in _outlookData. Later calls,
 * such as from the item event handlers, reuse that cached list and only refresh the free/busy
 * data. Folder COM objects are released once they have been searched, and Dispose releases the
 * Outlook objects this class holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using FreeBusyLib.Data;
using System.IO;
using FreeBusyLib.Service;
using System.Threading;
using System.Collections;
using System.Runtime.InteropServices;


namespace NorriTo
{
    public partial class ZalbeZaOutlookProvider : IDisposable
    {
        #region Private Data
        private _Application _applicationObject = null;
        private NameSpace _mapiNameSpace = null;
        /// <summary>
        /// Cache for ZalbeZaAppPath; stays null until the registry key is found.
        /// </summary>
        private string _zalbeZaAppPath = null;

        private Hashtable _eventHash = new Hashtable();
        public List<Items> _calendars = new List<Items>();
        private OutlookData _outlookData = null;
        private bool is_disposed = false;
        #endregion

        #region Public Properties
        /// <summary>
        /// The registry value is read once and then cached. If the key is missing, the result stays
        /// null and the lookup runs again on the next get. If only the value is missing, the result
        /// is an empty string.
        /// </summary>
        public string ZalbeZaAppPath
        {
            get
            {
                if (_zalbeZaAppPath == null)
                {
                    RegistryKey rkUserPath = Registry.CurrentUser.OpenSubKey("Software\\ZalbeZa", false);

                    if (rkUserPath != null)
                    {
                        _zalbeZaAppPath = rkUserPath.GetValue("InstallationLocation",
                            string.Empty).ToString();
                        rkUserPath.Close();
                    }
                }
                return _zalbeZaAppPath;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Any failure from Process.Start, including a null or empty path, is replaced by one
        /// generic exception. AddinModule catches it and shows a message.
        /// </summary>
        public void ShowApp()
        {
            try
            {
                System.Diagnostics.Process.Start(ZalbeZaAppPath);
            }
            catch
            {
                throw new Exception("ZalbeZa is not able to start.  Please re-install ZalbeZa.");
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Init runs before the constructor returns, so building the provider writes the registry
        /// and starts one worker thread per calendar found.
        /// </summary>
        public ZalbeZaOutlookProvider(_Application applicationObject)
        {
            _applicationObject = applicationObject;
            _mapiNameSpace = _applicationObject.GetNamespace("MAPI");

            Init();
        }


        /// <summary>
        /// Runs only if Dispose was never called; Dispose(false) only sets the flag and releases no
        /// COM objects.
        /// </summary>
        ~ZalbeZaOutlookProvider()
        {

            Dispose(false);
        }

        #endregion

        #region Initialization
        /// <summary>
        /// The registry location is written before any free/busy data is produced.
        /// </summary>
        private void Init()
        {
            SetFreeBusyRegistryLocation();
            WriteOutlookData();
        }
        /// <summary>
        /// The calendar list is built only on the first call. Later calls refresh free/busy data
        /// for those same calendars, so calendar folders added afterward are not picked up. An
        /// interrupted thread ends the call without logging; other errors are logged.
        /// </summary>
        private void WriteOutlookData()
        {
            try
            {
                if (_outlookData == null)
                {
                    _outlookData = new OutlookData();
                    _outlookData.Calendars = LoadCalendars();
                }

                foreach (OutlookCalendar ocal in _outlookData.Calendars)
                {
                    LoadFreeBusyData(_outlookData, ocal);
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception ex)
            {
                new ExceptionLogger(ex);
            }
            catch
            {
                new ExceptionLogger(new Exception("unknown"));
            }
        }
        #endregion

        /// <summary>
        /// Walks each top-level store. If one store fails, the error is logged and the search moves
        /// to the next. The result may be partial or empty, but it is never null.
        /// </summary>
        public OutlookCalendarCollection LoadCalendars()
        {
            OutlookCalendarCollection calendars = new OutlookCalendarCollection();
            try
            {
                foreach (MAPIFolder mapiFolder in _mapiNameSpace.Folders)
                {
                    try
                    {
                        try
                        {
                            FindCalendars(mapiFolder, ref calendars);
                        }
                        catch (Exception ex)
                        {
                            new ExceptionLogger(ex);
                        }
                        catch
                        {
                            new ExceptionLogger(new Exception("Unknown Exception Iterating MAPI Folders in LoadCalendars()"));
                        }
                    }
                    finally
                    {
                        // Each store folder is released in the finally block, whether or not the
                        // search below it succeeded.
                        if (mapiFolder != null)
                        {
                            try
                            {
                                Marshal.ReleaseComObject(mapiFolder);
                            }
                            catch
                            {
                                new ExceptionLogger(new Exception("Exception Releasing COM Object in LoadCalendars()"));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new ExceptionLogger(ex);
            }
            catch
            {
                new ExceptionLogger(new Exception("Unknown Exception Type in LoadCalendars()"));
            }
            return calendars;
        }

        /// <summary>
        /// Depth-first recursion over subfolders. A folder is searched for nested calendars even
        /// when it is itself a calendar, so calendars inside calendars are also collected. Each
        /// subfolder is released after its whole subtree has been visited.
        /// </summary>
        private void FindCalendars(MAPIFolder mapiFolder, ref OutlookCalendarCollection col)
        {
            try
            {
                foreach (MAPIFolder f in mapiFolder.Folders)
                {
                    try
                    {
                        try
                        {
                            if (f.DefaultItemType == OlItemType.olAppointmentItem)
                            {
                                col.Add(AddCalendar(f));
                            }
                            FindCalendars(f, ref col);
                        }
                        catch (Exception ex)
                        {
                            new ExceptionLogger(ex);
                        }
                        catch
                        {
                            new ExceptionLogger(new Exception("Unknown Exception Iterating MAPI Folders in FindCalendars()"));
                        }
                    }
                    finally
                    {
                        if (f != null)
                        {
                            try
                            {
                                Marshal.ReleaseComObject(f);
                            }
                            catch
                            {
                                new ExceptionLogger(new Exception("Exception Releasing COM Object in FindCalendars()"));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new ExceptionLogger(ex);
            }
            catch
            {
                new ExceptionLogger(new Exception("Unknown Exception Type in FindCalendars()"));
            }
        }

        #region Event Handlers
        /// <summary>
        /// Each add, change or remove refreshes free/busy data for every cached calendar, not only
        /// the one that changed.
        /// </summary>
        void Items_ItemRemove()
        {
            WriteOutlookData();
        }
        void Items_ItemChange(object Item)
        {
            WriteOutlookData();
        }
        void Items_ItemAdd(object Item)
        {
            WriteOutlookData();
        }
        #endregion

        #region Free/Busy Registry Location
        private void SetFreeBusyRegistryLocation()
        {
            // Keeps the first two characters of the version, so "16.0…" gives "16" and the key
            // path uses Office\16.0.
            string version = _applicationObject.Version.Substring(0, 2);
            string keyName = string.Format("Software\\Microsoft\\Office\\{0}.0\\Outlook\\Options\\Calendar\\Internet Free/Busy", version);

            // CreateSubKey opens the key if it exists and creates it otherwise.
            RegistryKey adminKey = Registry.CurrentUser.CreateSubKey(keyName);
            string environmentPathPart = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string dirName = Path.Combine(environmentPathPart, "ZalbeZa3");
            // %NAME% and %SERVER% stay literal in the registry value and are filled in by Outlook
            // for each looked-up address.
            string fileName = Path.Combine(dirName, "%NAME%@%SERVER%.vfb");
            adminKey.SetValue("Read URL", fileName);
            // A value of 0 turns off Outlook's sign-up prompt for internet free/busy.
            adminKey.SetValue("ShowSignupAlert", 0);
            adminKey.Close();
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Only an explicit Dispose call releases the calendar Items, the application and the MAPI
        /// namespace, and disposes OutlookData. The flag is set on every path, so a second call
        /// does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.is_disposed)
            {
                if (disposing)
                {
                    // free-up resources
                    foreach ( Items it in _calendars.ToArray())
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(it);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this._applicationObject);
                    this._applicationObject = null;
                    if (this._mapiNameSpace != null)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this._mapiNameSpace);
                        this._mapiNameSpace = null;
                    }
                    this._outlookData.Dispose();
                    this._outlookData = null;


                }
            }
            this.is_disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// This FreeBusyData is used only for its date range; the Worker builds its own snapshot.
        /// The method returns as soon as the thread has started and does not wait for it, so
        /// workers for several calendars may run at the same time.
        /// </summary>
        public void LoadFreeBusyData(OutlookData data, OutlookCalendar cal)
        {
            FreeBusyData fbd = new FreeBusyData();
            fbd.FreeBusyBlocks = new FreeBusyBlockCollection();
            Items items = null;
            try
            {
                fbd.SnapshotDate = DateTime.Now;
                fbd.DefaultStartStopTimes();
                // The dates use the month name, a two-digit day and a four-digit year. The range
                // covers from midnight on RangeStart through 11:59 PM on RangeStop, which misses
                // appointments starting in that day's last minute.
                string filter = "[End] >= '" + fbd.RangeStart.ToString("MMMM dd, yyyy") + " 12:00 AM' and [Start] <= '" + fbd.RangeStop.ToString("MMMM dd, yyyy") + " 11:59 PM'";
                items = _mapiNameSpace.GetFolderFromID(cal.EntryId, cal.StoreId).Items;
                // Outlook expands recurring appointments only when the collection is sorted by
                // Start before IncludeRecurrences is set, so this order matters.
                items.Sort("[Start]", false);
                items.IncludeRecurrences = true;
                // Restrict returns a new collection, which is why it is sorted again on the next
                // line.
                items = items.Restrict(filter);
                items.Sort("[Start]", false);
                Worker worker = new Worker(data,cal,items);
                Thread thread = new Thread(new ThreadStart(worker.ProcessAppts));
                thread.Start();             
            }
            catch (Exception ex)
            {
                new ExceptionLogger(ex);
            }
        }
    }
}

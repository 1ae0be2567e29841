/*
 * Opens a groupware session over COM and reads two databases through it: a calendar view that
 * becomes FreeBusyBlock entries, and a contacts view that becomes a ContactCollection. The
 * constructor attaches to an already active session when one exists and otherwise creates one, and
 * Release frees only a session it created. Every call into the session, databases, views and
 * documents goes through late-bound InvokeMember wrappers that hand exceptions to ExceptionLogger
 * and return null, false, an empty string or -1 instead of throwing. GetAppointments sets _blocks
 * and the range fields that AddBlock reads while the calendar documents are walked, so calls on
 * one instance must not overlap.
 */
using System;
using FreeBusyLib.Data;
using System.Collections;
using System.Security.Cryptography;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Infragistics.Win.UltraWinExplorerBar;
using FreeBusyLib.Util;
using TimeZoneInfo = FreeBusyLib.Util.Calendar.TimeZoneInfo;

namespace FreeBusyLib.Service
{
    /// <summary>
    /// LotusNotesReader class.
    /// </summary>
    public class LotusNotesReader
    {
        private const string STR_ERROR = "Error";
        private const string ERR_NOT_OPEN_DB = "Cann't open database {0} on {1}!";
        /// <summary>
        /// Notes executable name.
        /// </summary>
        private const string NOTES_APPLICATION = "Notes.NotesSession";
        /// <summary>
        /// Notes View Name for Contact.
        /// </summary>
        private const string VIEW_CONTACTS = "People";
        private const string VIEW_CALENDAR = "($Calendar)";

        /// <summary>
        /// Member names passed to InvokeMember are resolved by name at run time on the COM objects,
        /// so a misspelt name never fails at compile time and only shows up as a logged exception
        /// and a null, false or -1 result.
        /// </summary>
        private const string PROPERTY_ADDRESS_BOOKS = "AddressBooks";
        private const string METHOD_GET_DATABASE = "GetDatabase";
        private const string METHOD_INITIALIZE = "Initialize";
        private const string PROPERTY_VIEWS = "Views";
        private const string PROPERTY_IS_OPEN = "IsOpen";
        private const string METHOD_GET_VIEW = "GetView";
        private const string PROPERTY_IS_CALENDAR = "IsCalendar";
        private const string PROPERTY_VIEW_NAME = "Name";
        private const string METHOD_GET_FIRST_DOCUMENT = "GetFirstDocument";
        private const string METHOD_GET_NEXT_DOCUMENT = "GetNextDocument";
        private const string METHOD_FT_SEARCH= "FTSearch";
        private const string METHOD_HAS_ITEM = "HasItem";
        private const string METHOD_GET_ITEM_VALUE = "GetItemValue";
        
        // calendar
        private const string FIELD_START_DATE = "StartDate";
        /// <summary>
        /// Item names read from each calendar document; GetItemValue hands back arrays, and for
        /// dates, times, type and priority only the first element is used.
        /// </summary>
        private const string FIELD_START_TIME = "StartTime";
        private const string FIELD_END_DATE = "EndDate";
        private const string FIELD_END_TIME = "EndTime";
        private const string FIELD_REPEAT_INSTANCE_DATES = "RepeatInstanceDates";
        private const string FIELD_REPEAT_DATES = "RepeatDates";
        private const string FIELD_APPOINTMENT_TYPE = "AppointmentType";
        private const string FIELD_ORIGINAL_START_DATE = "OriginalStartDate";
        private const string FIELD_ORIGINAL_END_DATE = "OriginalEndDate";
        private const string FIELD_APPT_UNID = "ApptUNID";
        private const string FIELD_REF = "$Ref";
        private const string FIELD_RESCHEDULE_WHICH = "RescheduleWhich";
        private const string FIELD_BUSY_PRIORITY = "$BusyPriority";

        // contacts
        private const string FIELD_FIRST_NAME = "FirstName";
        /// <summary>
        /// Each of these items is optional on a contact document; GetContacts reads one only when
        /// HasItem reports it, and joins multi-valued items with spaces.
        /// </summary>
        private const string FIELD_LAST_NAME = "LastName";
        private const string FIELD_COMPANY_NAME = "CompanyName";
        private const string FIELD_MAIL_ADDRESS = "MailAddress";
        
        /// <summary>
        /// True when the session was taken from an already active instance; Release relies on it to
        /// leave such a session alone.
        /// </summary>
        private bool b_RunNotes;
        /// <summary>
        /// Session that every database, view and document call starts from; the wrappers test it
        /// for null and then return null rather than calling into it.
        /// </summary>
        private object inst_NotesSession;
        /// <summary>
        /// DateTime intervals list.
        /// </summary>
        private FreeBusyBlockCollection _blocks;
        /// <summary>
        /// Bounds set by GetAppointments and read by AddBlock, which keeps only blocks overlapping
        /// them with both ends inclusive.
        /// </summary>
        private DateTime _rangeStart;
        private DateTime _rangeStop;

        /// <summary>
        /// True when any process with this name exists; the constructor does not use it and asks
        /// the COM runtime through IsRunNotes instead.
        /// </summary>
        public static bool IsNotesRunning()
        {
            System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName("nlnotes" );
            if (procs != null && procs.Length > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Server and database file names handed unchanged to GetDatabase, one pair for
        /// appointments and one for contacts.
        /// </summary>
        private string serverAppointments = "";
        private string dbAppointments = "";
        private string serverContacts = "";
        private string dbContacts = "";

        /// <summary>
        /// Computed once per instance; AddBlock adds this many minutes to blocks whose start day
        /// falls in the TimeZoneInfo.DstOffsetBugStart to DstOffsetBugEnd window.
        /// </summary>
        int _bugOffsetMinutes = TimeZoneInfo.GetDstOffsetBugMinutes();

        /// <summary>
        /// Constructor class.
        /// </summary>
        public LotusNotesReader(string s_serverAppointments, string s_dbAppointments, string s_serverContacts, string s_dbContacts)
        {
            // The ProgID is looked up among active COM objects first; only when that lookup fails
            // is a new session created, so construction throws when neither works.
            serverAppointments = s_serverAppointments;
            dbAppointments = s_dbAppointments;
            serverContacts = s_serverContacts;
            dbContacts = s_dbContacts;
            // lotus notes
            b_RunNotes = IsRunNotes(NOTES_APPLICATION);
            inst_NotesSession = GetNotesSessionObject(NOTES_APPLICATION, b_RunNotes);
        }

        public void Release()
        {
            // A session obtained from an already active instance is left untouched; only a session
            // this object created is released, and GetTotalMemory(true) then forces a full garbage
            // collection. Call it once, after the last read. A managed stand-in is not released.
            if (!b_RunNotes && Marshal.IsComObject(inst_NotesSession))
            {
                Marshal.ReleaseComObject( inst_NotesSession );
                GC.GetTotalMemory(true);
            }

        }

        /// <summary>
        /// Builds the appointments list.
        /// </summary>
        /// <returns>FreeBusyBlockCollection</returns>
        public FreeBusyBlockCollection GetAppointments(DateTime rangeStart, DateTime rangeStop)
        {
            // Resets the shared result and bounds so AddBlock filters against this call's range
            // and appends to a fresh collection.
            _blocks = new FreeBusyBlockCollection();
            _rangeStart = rangeStart;
            _rangeStop = rangeStop;
            ArrayList arrayList = new ArrayList();
            arrayList.Clear();
            object notesDatabase = GetDatabase(serverAppointments, dbAppointments, false);
            // An unopened database returns null, not an empty collection; a missing calendar view
            // instead yields an empty collection, because the search and the document walk both
            // return early on a null view.
            if (!IsOpen(notesDatabase))
                return null;
            object notesView = ln_GetView(notesDatabase, VIEW_CALENDAR);
            GetRangesFromView(notesView, arrayList, rangeStart, rangeStop);
            return _blocks;
        }

        /// <summary>
        /// Builds the contact list.
        /// </summary>
        public ContactCollection GetContacts()
        {
            // Unlike GetAppointments, an unopened database or a missing view yields an empty
            // collection rather than null.
            ContactCollection contacts = new ContactCollection();
            object notesDatabase = GetDatabase(serverContacts, dbContacts, false);
            if (IsOpen(notesDatabase))
            {
                object notesView = ln_GetView(notesDatabase, VIEW_CONTACTS);
                if (notesView == null)
                {
                    return contacts;
                }
                object values = null;
                // Walks every document in the view; the loop ends when GetNextDocument gives null,
                // which the wrapper also returns on error, so an error mid-walk ends the list at
                // that point.
                object notesDoc = ln_GetFirstDocument(notesView);
                while (notesDoc != null)
                {
                    Contact contact = new Contact();
                    // FirstName
                    values = null;
                    if (ln_HasItem(notesDoc, FIELD_FIRST_NAME))
                    {
                        values = ln_GetItemValue(notesDoc, FIELD_FIRST_NAME);
                    }
                    if (values != null)
                    {
                        // Multi-valued items collapse to one string, e.g. a two-entry FirstName
                        // array becomes both entries separated by one space.
                        contact.FirstName = GetStringFromArray((Array)values);
                    }
                    // LastName
                    values = null;
                    if (ln_HasItem(notesDoc, FIELD_LAST_NAME))
                    {
                        values = ln_GetItemValue(notesDoc, FIELD_LAST_NAME);
                    }
                    if (values != null)
                    {
                        contact.LastName = GetStringFromArray((Array)values);
                    }
                    // CompanyName
                    values = null;
                    if (ln_HasItem(notesDoc, FIELD_COMPANY_NAME))
                    {
                        values = ln_GetItemValue(notesDoc, FIELD_COMPANY_NAME);
                    }
                    if (values != null)
                    {
                        contact.BusinessName = GetStringFromArray((Array)values);
                    }
                    // MailAddress
                    values = null;
                    if (ln_HasItem(notesDoc, FIELD_MAIL_ADDRESS))
                    {
                        values = ln_GetItemValue(notesDoc, FIELD_MAIL_ADDRESS);
                    }
                    if (values != null)
                    {
                        contact.Email = GetStringFromArray((Array)values);
                    }
                    // is contact empty ?
                    if (
                        contact.FirstName.Trim() != "" ||
                        contact.LastName.Trim() != "" ||
                        contact.BusinessName.Trim() != "" ||
                        contact.Email.Trim() != ""
                        )
                    {
                        contacts.Add(contact);
                    }
                    notesDoc = ln_GetNextDocument(notesView, notesDoc);
                }
            }
            return contacts;
        }
        /// <summary>
        /// Fills DateTime ranges collection.
        /// </summary>
        /// <param name="o_View">Notes View COM object</param>
        private void GetRangesFromView(object o_View, ArrayList lst_Ranges, DateTime rangeStart, DateTime rangeStop)
        {
            // Matches documents whose StartDate is on or before the range end and whose EndDate is
            // on or after the range start, plus every repeating document whatever its dates, since
            // each instance later passes through AddBlock's range test. The dates are written with
            // ToShortDateString, so their format follows the current culture.
            string query = "(([StartDate] <= " + rangeStop.ToShortDateString() + ") " 
                + "AND ([EndDate] >= " + rangeStart.ToShortDateString() + ")" 
                + ") OR ([Repeats] = 1)";
            // Runs before GetFirstDocument so the walk starts on the view after the search; the
            // returned count, and -1 on failure, are not checked.
            ln_FTSearch(o_View, query, 0);
            // variants
            object values = null;
            object document = ln_GetFirstDocument(o_View);
            while (document != null)
            {
                RangeDates range = new RangeDates();
                // id
                object o_key = ln_GetItemValue(document, FIELD_APPT_UNID);
                object o_ref = ln_GetItemValue(document, FIELD_REF);
                object o_rescheduleWhich = ln_GetItemValue(document, FIELD_RESCHEDULE_WHICH);
                // busy priority
                object o_busyPriority = ln_GetItemValue(document, FIELD_BUSY_PRIORITY);
                int i_busyPriority = 0;

                // When $BusyPriority is missing or not an array, the cast or GetValue throws, the
                // empty catch swallows it and the document is processed with priority 0. Only a
                // first value of 2 skips it, and advancing before continue is needed or the loop
                // would revisit the same document forever.
                try
                {
                    i_busyPriority = System.Convert.ToInt32(((Array)o_busyPriority).GetValue(0));
                    if (i_busyPriority == 2)
                    {
                        document = ln_GetNextDocument(o_View, document);
                        continue;
                    }
                }
                catch
                {
                }

                // Types 0, 2 and 3 fall through to the date handling; any other value advances to
                // the next document without adding a block.
                int i_type = GetType(document);
                switch (i_type)
                {
                    // single one
                    case 0:
                    // group
                    case 2:
                    // repeated
                    case 3:
                        break;
                    default:
                        document = ln_GetNextDocument(o_View, document);
                        continue;
                }
                // DateTime.MinValue here means there is no usable OriginalStartDate item, and that
                // picks between the branches below.
                System.DateTime originalStartDate = GetOriginalStartDate(document);
                System.DateTime originalEndDate = GetOriginalEndDate(document);

                // Start -> Stop range;
                range.Start = GetStartDate(document);
                // Start and Stop combine the date items with the time items; the repeat branches
                // reuse only their hour and minute.
                range.Stop = GetStopDate(document);
                // An OriginalStartDate that differs from the computed start sends the document to
                // its instance list when that list has more than one entry; with one entry or
                // none, the single StartDate to EndDate span is added instead.
                if (originalStartDate != DateTime.MinValue && originalStartDate != range.Start)
                {
                    // repeated at this time
                    values = ln_GetItemValue(document, FIELD_REPEAT_INSTANCE_DATES);
                    if (values != null && (values as Array).Length > 1)
                    {
                        AddRange(values as Array, range.Start, range.Stop);
                    }
                    else
                    {
                        AddBlock(new FreeBusyBlock(range.Start, range.Stop));
                    }
                }
                else if (ln_HasItem(document, FIELD_REPEAT_INSTANCE_DATES))
                {
                    // repeated
                    values = ln_GetItemValue(document, FIELD_REPEAT_INSTANCE_DATES);
                    // Each instance date becomes one block with the document's start and end times
                    // on that day, e.g. three instance days with 09:00 to 10:00 give three
                    // one-hour blocks, each still filtered by AddBlock.
                    AddRange(values as Array, range.Start, range.Stop);
                }
                else
                {
                    // single
                    AddBlock(new FreeBusyBlock(range.Start, range.Stop));
                }
                lst_Ranges.Add(range);
                // Advances the walk; every path through the loop body, including both continue
                // paths, must do this before the next pass.
                document = ln_GetNextDocument(o_View, document);
            }
        }
        

        private void AddBlock(FreeBusyBlock block)
        {
            // Keeps a block only if it overlaps the requested range with both ends inclusive, e.g.
            // a block ending exactly at _rangeStart is kept; the test runs on the values before
            // the minute shift and Kind change below.
            if (block.Start <= _rangeStop && block.Stop >= _rangeStart)
            {
                // workaround dst offset bug 
                if (block.Start.Date >= TimeZoneInfo.DstOffsetBugStart.Date && block.Start.Date <= TimeZoneInfo.DstOffsetBugEnd)
                {
                    // Both ends move by the same number of minutes, so the block's length is
                    // unchanged; whether to shift is decided by the start's day alone.
                    block.Start = block.Start.AddMinutes(_bugOffsetMinutes);
                    block.Stop = block.Stop.AddMinutes(_bugOffsetMinutes);
                }
                // ToLocalTime followed by subtracting the same shift keeps the clock value and
                // changes only Kind to Local: an Unspecified 10:00 with a local offset of +2 hours
                // becomes 12:00, delta is 2 hours, and 12:00 minus 2 hours gives 10:00 Local. A
                // value that is already Local gives delta 0 and passes through.
                DateTime tmp = block.Start.ToLocalTime();
                TimeSpan delta = tmp - block.Start;
                tmp = tmp.AddSeconds(-delta.TotalSeconds);
                block.Start = tmp;
                tmp = block.Stop.ToLocalTime();
                delta = tmp - block.Stop;
                tmp = tmp.AddSeconds(-delta.TotalSeconds);
                block.Stop = tmp;
                _blocks.Add(block);
            }
        }

        /// <summary>
        /// Returns an appointment end date.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private DateTime GetOriginalEndDate(object doc)
        {
            object values = null;
            DateTime date = new DateTime();
            values = ln_GetItemValue(doc, FIELD_ORIGINAL_END_DATE);
            if (values != null)
            {
                // The first value is converted only when its text is non-empty, so a missing item
                // and an empty value both return the default DateTime.
                string tmp = (values as Array).GetValue(0).ToString();
                if (tmp.Length > 0)
                {
                    date = Convert.ToDateTime((values as Array).GetValue(0));
                }
            }
            return date;
        }

        /// <summary>
        /// Returns an appointment original start date.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private DateTime GetOriginalStartDate(object doc)
        {
            object values = null;
            DateTime date = DateTime.MinValue;
            values = ln_GetItemValue(doc, FIELD_ORIGINAL_START_DATE);
            if (values != null)
            {
                // A missing item and an empty first value both return DateTime.MinValue, the
                // marker GetRangesFromView tests for.
                string tmp = (values as Array).GetValue(0).ToString();
                if(tmp.Length > 0)
                {
                    date = Convert.ToDateTime((values as Array).GetValue(0));
                }
            }
            return date;
        }

        /// <summary>
        /// Returns an appointment start date.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private DateTime GetStartDate(object doc)
        {
            object valuesDate = null, valuesTime = null;
            DateTime date = new DateTime();
            // doc
            valuesDate = ln_GetItemValue(doc, FIELD_START_DATE);
            valuesTime = ln_GetItemValue(doc, FIELD_START_TIME);
            // Both the date and the time item must be present; if either is null the default
            // DateTime, equal to DateTime.MinValue, is returned.
            if (valuesDate != null && valuesTime != null)
            {
                date = GetDateTimeFromArrays((Array)valuesDate, (Array)valuesTime);
            }
            return date;
        }

        /// <summary>
        /// Returns an appointment end date.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private DateTime GetStopDate(object doc)
        {
            object valuesDate = null, valuesTime = null;
            DateTime date = new DateTime();
            // doc
            valuesDate = ln_GetItemValue(doc, FIELD_END_DATE);
            valuesTime = ln_GetItemValue(doc, FIELD_END_TIME);
            // Mirrors GetStartDate with the end items, so a missing EndDate or EndTime also gives
            // DateTime.MinValue.
            if (valuesDate != null && valuesTime != null)
            {
                date = GetDateTimeFromArrays((Array)valuesDate, (Array)valuesTime);
            }
            return date;
        }
        /// <summary>
        /// Returns a document type.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private int GetType(object doc)
        {
            object values = null;
            int type = -1;
            values = ln_GetItemValue(doc, FIELD_APPOINTMENT_TYPE);
            // Only the first AppointmentType value is read; the switch in GetRangesFromView
            // decides which values go on to become blocks.
            type = Convert.ToInt32( (values as Array).GetValue(0) );
            return type;
        }

        /// <summary>
        /// Checks if Lotus Notes is running.
        /// </summary>
        private static bool IsRunNotes( string s_AppProgID )
        {
            try
            {
                // GetActiveObject throws when no active instance of the ProgID is registered, so
                // any exception is read as not running; the returned object is discarded here and
                // fetched again by GetNotesSessionObject.
                Marshal.GetActiveObject(s_AppProgID);
                return true;
            }
            catch (Exception) // if object not instance
            {
                return false;
            }
        }

        /// <summary>
        /// Returns Lotus Notes Session object instance.
        /// </summary>
        /// <param name="s_AppProgID">Executable name</param>
        /// <param name="b_RunObject">Notes is running</param>
        /// <returns>object</returns>
        private object GetNotesSessionObject( string s_AppProgID, bool b_RunObject )
        {
            // An active instance is reused; otherwise CreateObject makes a new object for the
            // ProgID (through COM on Windows; under Mono, the class in the program's folder that
            // carries that ProgId) and throws when there is none, which fails the constructor.
            if (b_RunObject)
                return Marshal.GetActiveObject(s_AppProgID);
            else
            {
                return Microsoft.VisualBasic.Interaction.CreateObject(s_AppProgID);
            }
        }

        /// <summary>
        /// Returns a string from array.
        /// </summary>
        private string GetStringFromArray(Array values)
        {
            // Joins every element with single spaces and trims the ends, e.g. entries A and B give
            // "A B"; an empty array gives an empty string.
            string ret = "";
            for (int i = 0; i < values.Length; i++)
            {
                ret += values.GetValue(i).ToString() + " ";
            }
            return ret.Trim();
        }


        /// <summary>
        /// Returns a DateTime from date and time arrays.
        /// </summary>
        private DateTime GetDateTimeFromArrays(Array dates, Array times)
        {
            // Takes year, month and day from the first date value and hour and minute from the
            // first time value, with seconds zeroed; a date value on day D and a time value
            // carrying 14:35:20 give day D at 14:35:00. If either array is empty the result is
            // DateTime.MinValue.
            DateTime result = DateTime.MinValue;
            if (dates.Length >= 1 && times.Length >= 1)
            {
                DateTime _date = Convert.ToDateTime(dates.GetValue(0));
                result = new DateTime(_date.Year, Convert.ToDateTime(dates.GetValue(0)).Month, Convert.ToDateTime(dates.GetValue(0)).Day,
                    Convert.ToDateTime(times.GetValue(0)).Hour, Convert.ToDateTime(times.GetValue(0)).Minute, 0);
            }
            return result;
        }

        /// <summary>
        /// Adds a date in repeat dates collection.
        /// </summary>
        private void AddRange(Array values, RangeDates range)
        {
            range.StartDates.Clear();
            for (int i = 0; i < values.Length; i++)
            {
                range.StartDates.Add(
                    new DateTime(
                    Convert.ToDateTime(values.GetValue(i)).Year, 
                    Convert.ToDateTime(values.GetValue(i)).Month, 
                    Convert.ToDateTime(values.GetValue(i)).Day,
                    Convert.ToDateTime(values.GetValue(i)).Hour, 
                    Convert.ToDateTime(values.GetValue(i)).Minute, 
                    0 ));
            }
        }

        /// <summary>
        /// Each instance value supplies only its calendar day; hours and minutes come from
        /// startDate and endDate, so every instance gets the same time of day, and each block then
        /// goes through AddBlock's range test and adjustments.
        /// </summary>
        private void AddRange(Array values, DateTime startDate, DateTime endDate)
        {
            FreeBusyBlock block = null;
            for (int i = 0; i < values.Length; i++)
            {
                block = new FreeBusyBlock();
                DateTime myDate = Convert.ToDateTime(values.GetValue(i));
                block.Start = new DateTime(
                    myDate.Year, 
                    myDate.Month,
                    myDate.Day,
                    startDate.Hour, 
                    startDate.Minute,
                    0);
                block.Stop = new DateTime(
                    myDate.Year,
                    myDate.Month,
                    myDate.Day,
                    endDate.Hour,
                    endDate.Minute,
                    0);
                AddBlock(block);
            }
        }

        /// <summary>
        /// Returns a DateTime range.
        /// </summary>
        private FreeBusyBlock GetAppointment(DateTime date, RangeDates range)
        {
            FreeBusyBlock block = null;
            // empty array
            if (date.Date >= range.Start.Date)
            {
                if (date.Date <= range.Stop.Date)
                {
                    block = new FreeBusyBlock();
                    block.Start = range.Start;
                    block.Stop = range.Stop;
                    return block;
                }
            }
            for (int iCount = 0; iCount < range.StartDates.Count; iCount++)
            {
                DateTime _date = (DateTime)range.StartDates[iCount];
                if (date.Date == _date.Date)
                {
                    block = new FreeBusyBlock();
                    block.Start = new DateTime(
                        date.Year, 
                        date.Month,
                        date.Day,
                        range.Start.Hour, 
                        range.Start.Minute,
                        0);
                    block.Stop = new DateTime(
                        date.Year,
                        date.Month,
                        date.Day,
                        range.Stop.Hour,
                        range.Stop.Minute,
                        0);
                    return block;
                }
            }
            return block;
        }

        /// <summary>
        /// Gets user's name.
        /// </summary>
        public object GetUserName()
        {
            // Reads the session's UserName property late-bound; null is returned both when there
            // is no session and on any COM error, so null alone can't tell the two apart.
            try
            {
                if (inst_NotesSession != null)
                    return inst_NotesSession.GetType().InvokeMember("UserName", System.Reflection.BindingFlags.GetProperty, null, inst_NotesSession, new object[0]);
                else
                    return null;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return null;
            }
        }



        /// <summary>
        /// Inits session object with password.
        /// </summary>
        private object ln_InitializeSession(string password)
        {
            try
            {
                if (inst_NotesSession != null)
                    return inst_NotesSession.GetType().InvokeMember(METHOD_INITIALIZE, System.Reflection.BindingFlags.InvokeMethod, null, inst_NotesSession, new object[1] { password });
                else
                    return null;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return null;
            }
        }

        /// <summary>
        /// Retrieves database instance.
        /// </summary>
        public object GetDatabase(string server, string dbfile, bool createonfail)
        {
            // Passes server, file name and createonfail straight to the session's GetDatabase;
            // both readers check IsOpen on the result before use, and null comes back with no
            // session or on error.
            try
            {
                object o = null;
                if (inst_NotesSession != null)
                    o = inst_NotesSession.GetType().InvokeMember(METHOD_GET_DATABASE, System.Reflection.BindingFlags.InvokeMethod, null,
                        inst_NotesSession, new object[3] { server, dbfile, createonfail });
                return o;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return null;
            }
        }

        /// <summary>
        /// Returns Notes view object instance.
        /// </summary>
        /// <param name="o_NotesDatabase">Notes database instance</param>
        /// <param name="viewName">View name</param>
        /// <returns>object</returns>
        private object ln_GetView(object o_NotesDatabase, string viewName)
        {
            // Returns null for a null database or when the call throws; both readers end with an
            // empty result on a null view.
            try
            {
                if (o_NotesDatabase != null)
                    return o_NotesDatabase.GetType().InvokeMember(METHOD_GET_VIEW, System.Reflection.BindingFlags.InvokeMethod, null, o_NotesDatabase,
                        new object[1] { viewName });
                else
                    return null;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return null;
            }
        }

        /// <summary>
        /// Returns all views.
        /// </summary>
        /// <param name="o_NotesDatabase"></param>
        /// <returns></returns>
        private object ln_Views(object o_NotesDatabase)
        {
            try
            {
                if (o_NotesDatabase != null)
                    return o_NotesDatabase.GetType().InvokeMember(PROPERTY_VIEWS, System.Reflection.BindingFlags.GetProperty, 
                        null, o_NotesDatabase, null);
                else
                    return null;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return null;
            }
        }

        /// <summary>
        /// Returns IsOpen field.
        /// </summary>
        /// <param name="o_NotesDatabase"></param>
        /// <returns></returns>
        public bool IsOpen(object o_NotesDatabase)
        {
            // The property value is converted through its string form, so Convert.ToBoolean needs
            // text such as True or False; anything it can't parse lands in the catch and counts as
            // not open.
            try
            {
                if (o_NotesDatabase != null)
                    return Convert.ToBoolean(o_NotesDatabase.GetType().InvokeMember(PROPERTY_IS_OPEN, System.Reflection.BindingFlags.GetProperty, 
                        null, o_NotesDatabase, null).ToString());
                else
                    return false;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return false;
            }
        }


        /// <summary>
        /// Returns first document.
        /// </summary>
        /// <param name="o_NotesView"></param>
        /// <returns></returns>
        private object ln_GetFirstDocument(object o_NotesView)
        {
            try
            {
                if (o_NotesView != null)
                    return o_NotesView.GetType().InvokeMember(METHOD_GET_FIRST_DOCUMENT, System.Reflection.BindingFlags.InvokeMethod, 
                        null, o_NotesView, null);
                else
                    return null;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return null;
            }
        }

        /// <summary>
        /// Returns next document.
        /// </summary>
        /// <param name="o_NotesView"></param>
        /// <param name="document"></param>
        /// <returns></returns>
        private object ln_GetNextDocument(object o_NotesView, object document)
        {
            // document is the current position; the view returns the one after it, and the null
            // returned at the end or on error ends both document loops.
            try
            {
                if (o_NotesView != null)
                    return o_NotesView.GetType().InvokeMember(METHOD_GET_NEXT_DOCUMENT, System.Reflection.BindingFlags.InvokeMethod, 
                        null, o_NotesView, new object[1] {document});
                else
                    return null;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return null;
            }
        }

        private int ln_FTSearch( object o_NotesView, string query, int maxDocs )
        {
            // Returns the match count the view reports, or -1 with no view or on error; the count
            // comes back through its string form.
            try
            {
                if (o_NotesView != null)
                    return Convert.ToInt32( o_NotesView.GetType().InvokeMember(METHOD_FT_SEARCH, System.Reflection.BindingFlags.InvokeMethod, 
                        null, o_NotesView, new object[2] { query, maxDocs } ).ToString());
                else
                    return -1;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return -1;
            }
        }

        /// <summary>
        /// Returns IsCalendar field.
        /// </summary>
        /// <param name="o_NotesView"></param>
        /// <returns></returns>
        private bool ln_IsCalendar(object o_NotesView)
        {
            try
            {
                if (o_NotesView != null)
                    return Convert.ToBoolean(o_NotesView.GetType().InvokeMember(PROPERTY_IS_CALENDAR, System.Reflection.BindingFlags.GetProperty, 
                        null, o_NotesView, null).ToString());
                else
                    return false;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return false;
            }
        }

        /// <summary>
        /// Returns App.object name.
        /// </summary>
        /// <param name="o_NotesView"></param>
        /// <returns></returns>
        private string ln_ViewName(object o_NotesView)
        {
            try
            {
                if (o_NotesView != null)
                    return o_NotesView.GetType().InvokeMember(PROPERTY_VIEW_NAME, System.Reflection.BindingFlags.GetProperty, null, 
                        o_NotesView, null).ToString();
                else
                    return "";
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return "";
            }
        }

        /// <summary>
        /// Returns true if document has a field.
        /// </summary>
        /// <param name="o_NotesDocument"></param>
        /// <param name="itemName"></param>
        /// <returns></returns>
        private bool ln_HasItem(object o_NotesDocument, string itemName)
        {
            // Errors and a null document both read as false, so GetContacts leaves that field
            // unset rather than failing.
            try
            {
                if (o_NotesDocument != null)
                    return Convert.ToBoolean(o_NotesDocument.GetType().InvokeMember(METHOD_HAS_ITEM, System.Reflection.BindingFlags.InvokeMethod, 
                        null, o_NotesDocument, new object[1]{itemName}).ToString());
                else
                    return false;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return false;
            }
        }


        /// <summary>
        /// Returns field value.
        /// </summary>
        /// <param name="o_NotesDocument"></param>
        /// <param name="itemName"></param>
        /// <returns></returns>
        private object ln_GetItemValue(object o_NotesDocument, string itemName)
        {
            // Returns the raw item value, which callers cast to Array; null comes back for a null
            // document or a failed call.
            try
            {
                if (o_NotesDocument != null)
                    return o_NotesDocument.GetType().InvokeMember(METHOD_GET_ITEM_VALUE, System.Reflection.BindingFlags.InvokeMethod, 
                        null, o_NotesDocument, new object[1]{itemName});
                else
                    return null;
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                return null;
            }
        }
    } // class LotusNotesReader
}

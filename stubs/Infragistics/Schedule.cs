/*
 * Stand-in for the Infragistics schedule model (namespace Infragistics.Win.UltraWinSchedule), written
 * from its callers in FreeBusyLib (GisForm, Data/UserSettings.cs, Data/ProfileRecurrenceCollection.cs):
 * the calendar info shared by the day view and the month view (selected dates, work days and hours,
 * owners, appointments), the appointment, the owner, the calendar look, the time slot interval and
 * the day view's tool tip event. GetAppointmentsInRange expands recurring appointments (see
 * Recurrence.cs). Every change to the selection, the work days, the owners or the appointments is
 * reported to the views bound to the calendar info, which then redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    #region UltraCalendarInfo

    /// <summary>
    /// The schedule data the views show: which dates are selected, which days are work days and
    /// their hours, the owners and the appointments.
    /// </summary>
    public class UltraCalendarInfo : Component
    {
        private SelectedDateRangesCollection _selectedDateRanges;
        private DaysOfWeekCollection _daysOfWeek;
        private OwnersCollection _owners;
        private AppointmentsCollection _appointments;
        private DataBindings _dataBindingsForAppointments = new DataBindings();
        private DataBindings _dataBindingsForOwners = new DataBindings();
        private bool _allowAllDayEvents = true;
        private bool _appointmentActionsEnabled = true;
        private bool _allowRecurringAppointments = true;

        /// <summary>
        /// Raised after any change the views draw: selection, work days, owners, appointments.
        /// </summary>
        internal event EventHandler Changed;

        public UltraCalendarInfo() {
            _selectedDateRanges = new SelectedDateRangesCollection(this);
            _daysOfWeek = new DaysOfWeekCollection(this);
            _owners = new OwnersCollection(this);
            _appointments = new AppointmentsCollection(this);
        }

        public UltraCalendarInfo(IContainer container) : this() {
            if (container != null) {
                container.Add(this);
            }
        }

        #region Properties

        public SelectedDateRangesCollection SelectedDateRanges {
            get { return _selectedDateRanges; }
        }

        public DaysOfWeekCollection DaysOfWeek {
            get { return _daysOfWeek; }
        }

        public OwnersCollection Owners {
            get { return _owners; }
        }

        public AppointmentsCollection Appointments {
            get { return _appointments; }
        }

        public DataBindings DataBindingsForAppointments {
            get { return _dataBindingsForAppointments; }
        }

        public DataBindings DataBindingsForOwners {
            get { return _dataBindingsForOwners; }
        }

        public bool AllowAllDayEvents {
            get { return _allowAllDayEvents; }
            set { _allowAllDayEvents = value; }
        }

        public bool AppointmentActionsEnabled {
            get { return _appointmentActionsEnabled; }
            set { _appointmentActionsEnabled = value; }
        }

        /// <summary>
        /// When false, an appointment's Recurrence is ignored and it counts once, as itself.
        /// </summary>
        public bool AllowRecurringAppointments {
            get { return _allowRecurringAppointments; }
            set { _allowRecurringAppointments = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Removes every appointment.
        /// </summary>
        public void ResetAppointments() {
            _appointments.Clear();
        }

        /// <summary>
        /// Returns the appointments that overlap start..stop, in start order. A recurring appointment
        /// contributes one new appointment per occurrence in the range (same owner, look and text);
        /// a zero-length one counts when it starts inside the range.
        /// </summary>
        public List<Appointment> GetAppointmentsInRange(DateTime start, DateTime stop) {
            List<Appointment> list = new List<Appointment>();

            foreach (Appointment appt in _appointments) {
                if (appt.Recurrence != null && _allowRecurringAppointments) {
                    foreach (DateTime occurrence in appt.Recurrence.GetOccurrenceStarts(start, stop)) {
                        Appointment copy = appt.CreateOccurrence(occurrence, occurrence + appt.Recurrence.OccurrenceDuration);
                        if (Overlaps(copy, start, stop)) {
                            list.Add(copy);
                        }
                    }
                }
                else if (Overlaps(appt, start, stop)) {
                    list.Add(appt);
                }
            }

            list.Sort(delegate(Appointment a, Appointment b) { return a.StartDateTime.CompareTo(b.StartDateTime); });
            return list;
        }

        private static bool Overlaps(Appointment appt, DateTime start, DateTime stop) {
            if (appt.StartDateTime == appt.EndDateTime) {
                return appt.StartDateTime >= start && appt.StartDateTime < stop;
            }
            return appt.StartDateTime < stop && appt.EndDateTime > start;
        }

        internal void OnChanged() {
            if (Changed != null) {
                Changed(this, EventArgs.Empty);
            }
        }

        #endregion
    }

    /// <summary>
    /// Data binding settings; the calendar info here is filled in code, so they are kept only.
    /// </summary>
    public class DataBindings
    {
        private Control _bindingContextControl;

        public Control BindingContextControl {
            get { return _bindingContextControl; }
            set { _bindingContextControl = value; }
        }
    }

    #endregion

    #region Selected dates

    /// <summary>
    /// The selected days, kept sorted and without repeats; the day view shows one column for each.
    /// </summary>
    public class SelectedDateRangesCollection : IEnumerable<DateTime>
    {
        private UltraCalendarInfo _info;
        private List<DateTime> _dates = new List<DateTime>();

        internal SelectedDateRangesCollection(UltraCalendarInfo info) {
            _info = info;
        }

        public int Count {
            get { return _dates.Count; }
        }

        public void Clear() {
            _dates.Clear();
            _info.OnChanged();
        }

        /// <summary>
        /// Selects the day of the given date (its time is dropped).
        /// </summary>
        public void Add(DateTime date) {
            if (!_dates.Contains(date.Date)) {
                _dates.Add(date.Date);
                _dates.Sort();
            }
            _info.OnChanged();
        }

        /// <summary>
        /// Replaces the selection at once, with a single change notice (the month view).
        /// </summary>
        internal void Set(IEnumerable<DateTime> dates) {
            _dates.Clear();
            foreach (DateTime date in dates) {
                if (!_dates.Contains(date.Date)) {
                    _dates.Add(date.Date);
                }
            }
            _dates.Sort();
            _info.OnChanged();
        }

        internal bool Contains(DateTime date) {
            return _dates.Contains(date.Date);
        }

        public IEnumerator<DateTime> GetEnumerator() {
            return _dates.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    #endregion

    #region Days of the week

    /// <summary>
    /// Work-day settings of one weekday. Monday to Friday, 8:00 to 17:00, are work time at first.
    /// </summary>
    public class DayOfWeek
    {
        private UltraCalendarInfo _info;
        private bool _isWorkDay;
        private DateTime _workDayStartTime = DateTime.Today.AddHours(8);
        private DateTime _workDayEndTime = DateTime.Today.AddHours(17);

        internal DayOfWeek(UltraCalendarInfo info, System.DayOfWeek day) {
            _info = info;
            _isWorkDay = day != System.DayOfWeek.Saturday && day != System.DayOfWeek.Sunday;
        }

        public bool IsWorkDay {
            get { return _isWorkDay; }
            set { _isWorkDay = value; _info.OnChanged(); }
        }

        /// <summary>
        /// Only the time of day counts.
        /// </summary>
        public DateTime WorkDayStartTime {
            get { return _workDayStartTime; }
            set { _workDayStartTime = value; _info.OnChanged(); }
        }

        /// <summary>
        /// Only the time of day counts.
        /// </summary>
        public DateTime WorkDayEndTime {
            get { return _workDayEndTime; }
            set { _workDayEndTime = value; _info.OnChanged(); }
        }

        /// <summary>
        /// True when the time of day lies in this day's work hours and the day is a work day.
        /// </summary>
        internal bool IsWorkTime(TimeSpan timeOfDay) {
            return _isWorkDay && timeOfDay >= _workDayStartTime.TimeOfDay && timeOfDay < _workDayEndTime.TimeOfDay;
        }
    }

    /// <summary>
    /// The seven weekdays, Sunday first, indexed by System.DayOfWeek.
    /// </summary>
    public class DaysOfWeekCollection : IEnumerable<DayOfWeek>
    {
        private DayOfWeek[] _days = new DayOfWeek[7];

        internal DaysOfWeekCollection(UltraCalendarInfo info) {
            for (int i = 0; i < 7; i++) {
                _days[i] = new DayOfWeek(info, (System.DayOfWeek)i);
            }
        }

        public DayOfWeek this[System.DayOfWeek day] {
            get { return _days[(int)day]; }
        }

        public IEnumerator<DayOfWeek> GetEnumerator() {
            return ((IEnumerable<DayOfWeek>)_days).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    #endregion

    #region Owners

    /// <summary>
    /// Whose schedule an appointment belongs to; the day view gives each visible owner a lane.
    /// </summary>
    public class Owner
    {
        private UltraCalendarInfo _info;
        private string _key;
        private bool _visible = true;

        internal Owner(UltraCalendarInfo info, string key) {
            _info = info;
            _key = key;
        }

        /// <summary>
        /// The key given to Owners.Add; the lane header shows it.
        /// </summary>
        public string Key {
            get { return _key; }
        }

        public bool Visible {
            get { return _visible; }
            set { _visible = value; _info.OnChanged(); }
        }

        public override string ToString() {
            return _key;
        }
    }

    /// <summary>
    /// The added owners (Count leaves out the unassigned owner, which holds appointments without
    /// one).
    /// </summary>
    public class OwnersCollection : IEnumerable<Owner>
    {
        private UltraCalendarInfo _info;
        private List<Owner> _owners = new List<Owner>();
        private Owner _unassignedOwner;

        internal OwnersCollection(UltraCalendarInfo info) {
            _info = info;
            _unassignedOwner = new Owner(info, "(Unassigned)");
        }

        public int Count {
            get { return _owners.Count; }
        }

        public Owner UnassignedOwner {
            get { return _unassignedOwner; }
        }

        public Owner Add(string key) {
            Owner owner = new Owner(_info, key);
            _owners.Add(owner);
            _info.OnChanged();
            return owner;
        }

        /// <summary>
        /// The owners that get a lane: the unassigned one first, if visible, then the added ones.
        /// </summary>
        internal List<Owner> GetVisibleOwners() {
            List<Owner> list = new List<Owner>();
            if (_unassignedOwner.Visible) {
                list.Add(_unassignedOwner);
            }
            foreach (Owner owner in _owners) {
                if (owner.Visible) {
                    list.Add(owner);
                }
            }
            return list;
        }

        public IEnumerator<Owner> GetEnumerator() {
            return _owners.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    #endregion

    #region Appointments

    /// <summary>
    /// A time block with its owner, look and text; with a Recurrence it stands for all occurrences.
    /// </summary>
    public class Appointment
    {
        private DateTime _startDateTime;
        private DateTime _endDateTime;
        private bool _locked;
        private Appearance _appearance;
        private string _subject = "";
        private string _location = "";
        private object _tag;
        private Owner _owner;
        private AppointmentRecurrence _recurrence;

        public Appointment(DateTime startDateTime, DateTime endDateTime) {
            _startDateTime = startDateTime;
            _endDateTime = endDateTime;
        }

        #region Properties

        public DateTime StartDateTime {
            get { return _startDateTime; }
            set { _startDateTime = value; }
        }

        public DateTime EndDateTime {
            get { return _endDateTime; }
            set { _endDateTime = value; }
        }

        /// <summary>
        /// The day view never edits appointments; kept only.
        /// </summary>
        public bool Locked {
            get { return _locked; }
            set { _locked = value; }
        }

        public Appearance Appearance {
            get {
                if (_appearance == null) {
                    _appearance = new Appearance();
                }
                return _appearance;
            }
            set { _appearance = value; }
        }

        public string Subject {
            get { return _subject; }
            set { _subject = value; }
        }

        public string Location {
            get { return _location; }
            set { _location = value; }
        }

        public object Tag {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Null means the unassigned owner.
        /// </summary>
        public Owner Owner {
            get { return _owner; }
            set { _owner = value; }
        }

        public AppointmentRecurrence Recurrence {
            get { return _recurrence; }
            set { _recurrence = value; }
        }

        #endregion

        /// <summary>
        /// One occurrence of this recurring appointment: same owner, look and text, no recurrence.
        /// </summary>
        internal Appointment CreateOccurrence(DateTime start, DateTime end) {
            Appointment occurrence = new Appointment(start, end);
            occurrence._locked = _locked;
            occurrence._appearance = _appearance;
            occurrence._subject = _subject;
            occurrence._location = _location;
            occurrence._tag = _tag;
            occurrence._owner = _owner;
            return occurrence;
        }
    }

    /// <summary>
    /// The appointments of a calendar info, in the order added.
    /// </summary>
    public class AppointmentsCollection : IEnumerable<Appointment>
    {
        private UltraCalendarInfo _info;
        private List<Appointment> _appointments = new List<Appointment>();

        internal AppointmentsCollection(UltraCalendarInfo info) {
            _info = info;
        }

        public int Count {
            get { return _appointments.Count; }
        }

        public Appointment Add(Appointment appointment) {
            _appointments.Add(appointment);
            _info.OnChanged();
            return appointment;
        }

        public void Clear() {
            _appointments.Clear();
            _info.OnChanged();
        }

        public IEnumerator<Appointment> GetEnumerator() {
            return _appointments.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    #endregion

    #region Look, time slots, tool tip event

    /// <summary>
    /// Shared look of the views: appointments without a colour of their own use
    /// AppointmentAppearance, and the month view's headers use MonthHeaderAppearance.
    /// </summary>
    public class UltraCalendarLook : Component
    {
        private Appearance _appointmentAppearance = new Appearance();
        private Appearance _monthHeaderAppearance = new Appearance();
        private ViewStyle _viewStyle = ViewStyle.Standard;

        public UltraCalendarLook() {
        }

        public UltraCalendarLook(IContainer container) : this() {
            if (container != null) {
                container.Add(this);
            }
        }

        public Appearance AppointmentAppearance {
            get { return _appointmentAppearance; }
            set { _appointmentAppearance = value; }
        }

        public Appearance MonthHeaderAppearance {
            get { return _monthHeaderAppearance; }
            set { _monthHeaderAppearance = value; }
        }

        public ViewStyle ViewStyle {
            get { return _viewStyle; }
            set { _viewStyle = value; }
        }
    }

    public enum ViewStyle
    {
        Standard,
        Office2003
    }

    /// <summary>
    /// Length of one time slot row in the day view; each value is its number of minutes. Stored in
    /// the user's settings file (UserSettings.ScheduleTimeScale), so values must not change.
    /// </summary>
    public enum TimeSlotInterval
    {
        FiveMinutes = 5,
        TenMinutes = 10,
        FifteenMinutes = 15,
        ThirtyMinutes = 30,
        SixtyMinutes = 60
    }

    public delegate void BeforeAppointmentToolTipDisplayedEventHandler(object sender, BeforeAppointmentToolTipDisplayedEventArgs e);

    /// <summary>
    /// Raised before the day view shows an appointment's tool tip; Cancel = true suppresses it.
    /// </summary>
    public class BeforeAppointmentToolTipDisplayedEventArgs : CancelEventArgs
    {
        private Appointment _appointment;

        public BeforeAppointmentToolTipDisplayedEventArgs(Appointment appointment) {
            _appointment = appointment;
        }

        public Appointment Appointment {
            get { return _appointment; }
        }
    }

    #endregion
}

namespace Infragistics.Win.UltraWinSchedule.DayView
{
    /// <summary>
    /// The element the day view creates for each appointment it draws; its context is the
    /// Appointment, and it holds a TextUIElement with the subject.
    /// </summary>
    public class AppointmentUIElement : UIElement
    {
        public AppointmentUIElement(UIElement parent, Appointment appointment, Rectangle rect) : base(parent, appointment, rect) {
        }
    }
}

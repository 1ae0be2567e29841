/*
 * Stand-in for the Infragistics day view control (UltraDayView, namespace
 * Infragistics.Win.UltraWinSchedule), written from its caller GisForm. An owner-drawn control: the
 * time of day runs down the left, one column per selected date of its UltraCalendarInfo, split into
 * one lane per visible owner, rows of TimeSlotInterval minutes, work hours of work days lighter than
 * the rest, and each appointment drawn in its owner's lane as a block in its Appearance.BackColor.
 * Nothing can be edited and no appointment dialog opens. Resting the mouse on an appointment raises
 * BeforeAppointmentToolTipDisplayed and, unless cancelled, shows its times and subject. The
 * creation filter sees each appointment's element and its text element before the text is drawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule.DayView;

namespace Infragistics.Win.UltraWinSchedule
{
    /// <summary>
    /// Day view of a calendar info's selected dates, owners and appointments (read only).
    /// </summary>
    public class UltraDayView : Control, ISupportInitialize
    {
        #region Fields

        private const int TimeColumnWidth = 60;
        private const int DateHeaderHeight = 20;
        private const int OwnerHeaderHeight = 18;
        private const int SlotHeight = 20;

        private static readonly Color WorkTimeColor = Color.White;
        private static readonly Color OffTimeColor = Color.FromArgb(213, 227, 246);
        private static readonly Color HourLineColor = Color.FromArgb(150, 178, 218);
        private static readonly Color SlotLineColor = Color.FromArgb(206, 220, 240);
        private static readonly Color HeaderColor = Color.FromArgb(227, 239, 255);
        private static readonly Color TodayHeaderColor = Color.FromArgb(255, 213, 140);

        private UltraCalendarInfo _calendarInfo;
        private UltraCalendarLook _calendarLook;
        private TimeSlotInterval _timeSlotInterval = TimeSlotInterval.ThirtyMinutes;
        private IUIElementCreationFilter _creationFilter;
        private bool _autoAppointmentDialog = true;
        private UIElementBorderStyle _borderStyle = UIElementBorderStyle.None;
        private Appearance _selectedTimeSlotAppearance = new Appearance();
        private DefaultableBoolean _showClickToAddIndicator = DefaultableBoolean.Default;
        private DefaultableBoolean _showOwnerHeader = DefaultableBoolean.Default;

        private VScrollBar _scrollBar = new VScrollBar();
        private ToolTip _toolTip = new ToolTip();
        private bool _scrolledToWorkDay;
        private List<KeyValuePair<Rectangle, Appointment>> _drawnAppointments = new List<KeyValuePair<Rectangle, Appointment>>();
        private Appointment _toolTipAppointment;

        public event BeforeAppointmentToolTipDisplayedEventHandler BeforeAppointmentToolTipDisplayed;

        #endregion

        public UltraDayView() {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            _scrollBar.Dock = DockStyle.Right;
            _scrollBar.SmallChange = SlotHeight;
            _scrollBar.ValueChanged += delegate { Invalidate(); };
            Controls.Add(_scrollBar);
            UpdateScrollBar();
        }

        #region Properties

        /// <summary>
        /// The dates, owners and appointments shown; the view redraws whenever they change.
        /// </summary>
        public UltraCalendarInfo CalendarInfo {
            get { return _calendarInfo; }
            set {
                if (_calendarInfo != null) {
                    _calendarInfo.Changed -= CalendarInfoChanged;
                }
                _calendarInfo = value;
                if (_calendarInfo != null) {
                    _calendarInfo.Changed += CalendarInfoChanged;
                }
                Invalidate();
            }
        }

        public UltraCalendarLook CalendarLook {
            get { return _calendarLook; }
            set { _calendarLook = value; Invalidate(); }
        }

        public TimeSlotInterval TimeSlotInterval {
            get { return _timeSlotInterval; }
            set {
                if (_timeSlotInterval != value) {
                    _timeSlotInterval = value;
                    _scrolledToWorkDay = false;
                    UpdateScrollBar();
                    Invalidate();
                }
            }
        }

        public IUIElementCreationFilter CreationFilter {
            get { return _creationFilter; }
            set { _creationFilter = value; Invalidate(); }
        }

        /// <summary>
        /// No appointment dialog exists here; kept only.
        /// </summary>
        public bool AutoAppointmentDialog {
            get { return _autoAppointmentDialog; }
            set { _autoAppointmentDialog = value; }
        }

        public UIElementBorderStyle BorderStyle {
            get { return _borderStyle; }
            set { _borderStyle = value; Invalidate(); }
        }

        /// <summary>
        /// Time slots cannot be selected here; kept only.
        /// </summary>
        public Appearance SelectedTimeSlotAppearance {
            get { return _selectedTimeSlotAppearance; }
            set { _selectedTimeSlotAppearance = value; }
        }

        /// <summary>
        /// Stored but never read in this stub, so no click-to-add prompt is ever drawn, whereas
        /// Infragistics uses this setting to decide whether its day view shows one.
        /// </summary>
        public DefaultableBoolean ShowClickToAddIndicator {
            get { return _showClickToAddIndicator; }
            set { _showClickToAddIndicator = value; }
        }

        /// <summary>
        /// Kept only: the lane names are shown whenever there is more than one lane, since the lanes
        /// could not be told apart otherwise.
        /// </summary>
        public DefaultableBoolean ShowOwnerHeader {
            get { return _showOwnerHeader; }
            set { _showOwnerHeader = value; }
        }

        #endregion

        #region ISupportInitialize

        public void BeginInit() {
        }

        public void EndInit() {
        }

        #endregion

        #region Layout helpers

        private int SlotMinutes {
            get { return (int)_timeSlotInterval; }
        }

        private int BodyHeight {
            get { return (24 * 60 / SlotMinutes) * SlotHeight; }
        }

        private int HeaderHeight {
            get { return DateHeaderHeight + (GetOwners().Count > 1 ? OwnerHeaderHeight : 0); }
        }

        private List<DateTime> GetDates() {
            List<DateTime> dates = new List<DateTime>();
            if (_calendarInfo != null) {
                dates.AddRange(_calendarInfo.SelectedDateRanges);
            }
            if (dates.Count == 0) {
                dates.Add(DateTime.Today);
            }
            return dates;
        }

        private List<Owner> GetOwners() {
            List<Owner> owners = _calendarInfo != null ? _calendarInfo.Owners.GetVisibleOwners() : new List<Owner>();
            if (owners.Count == 0 && _calendarInfo != null) {
                owners.Add(_calendarInfo.Owners.UnassignedOwner);
            }
            return owners;
        }

        private int YForMinutes(double minutes) {
            return HeaderHeight - _scrollBar.Value + (int)(minutes * SlotHeight / SlotMinutes);
        }

        private void UpdateScrollBar() {
            int visible = Math.Max(1, ClientSize.Height - HeaderHeight);
            _scrollBar.Minimum = 0;
            _scrollBar.Maximum = BodyHeight;
            _scrollBar.LargeChange = Math.Min(visible, BodyHeight);
            _scrollBar.Value = Math.Max(0, Math.Min(_scrollBar.Value, BodyHeight - _scrollBar.LargeChange));
        }

        /// <summary>
        /// The first time the view is drawn, it scrolls to the start of the earliest work day (8:00
        /// when there is none).
        /// </summary>
        private void ScrollToWorkDay() {
            if (_scrolledToWorkDay || _calendarInfo == null || ClientSize.Height <= HeaderHeight) {
                return;
            }
            TimeSpan start = TimeSpan.MaxValue;
            foreach (DayOfWeek day in _calendarInfo.DaysOfWeek) {
                if (day.IsWorkDay && day.WorkDayStartTime.TimeOfDay < start) {
                    start = day.WorkDayStartTime.TimeOfDay;
                }
            }
            if (start == TimeSpan.MaxValue) {
                start = TimeSpan.FromHours(8);
            }
            UpdateScrollBar();
            int y = (int)(start.TotalMinutes * SlotHeight / SlotMinutes);
            _scrollBar.Value = Math.Max(0, Math.Min(y, BodyHeight - _scrollBar.LargeChange));
            _scrolledToWorkDay = true;
        }

        #endregion

        #region Painting

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            UpdateScrollBar();
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            UpdateScrollBar();
            ScrollToWorkDay();

            List<DateTime> dates = GetDates();
            List<Owner> owners = GetOwners();
            int laneCount = Math.Max(1, owners.Count);
            int headerHeight = HeaderHeight;
            int width = ClientSize.Width - (_scrollBar.Visible ? _scrollBar.Width : 0);
            float columnWidth = Math.Max(1f, (width - TimeColumnWidth) / (float)dates.Count);
            float laneWidth = columnWidth / laneCount;
            int rows = 24 * 60 / SlotMinutes;
            _drawnAppointments.Clear();

            g.Clear(BackColor);
            g.SetClip(new Rectangle(0, headerHeight, width, Math.Max(0, ClientSize.Height - headerHeight)));

            using (SolidBrush work = new SolidBrush(WorkTimeColor))
            using (SolidBrush off = new SolidBrush(OffTimeColor))
            using (Pen hourPen = new Pen(HourLineColor))
            using (Pen slotPen = new Pen(SlotLineColor)) {
                // Time slots, shaded by the work hours of each column's weekday.
                for (int d = 0; d < dates.Count; d++) {
                    float x = TimeColumnWidth + d * columnWidth;
                    DayOfWeek day = _calendarInfo != null ? _calendarInfo.DaysOfWeek[dates[d].DayOfWeek] : null;
                    for (int r = 0; r < rows; r++) {
                        int y = YForMinutes(r * SlotMinutes);
                        bool workTime = day != null && day.IsWorkTime(TimeSpan.FromMinutes(r * SlotMinutes));
                        g.FillRectangle(workTime ? work : off, x, y, columnWidth, SlotHeight);
                        g.DrawLine((r * SlotMinutes) % 60 == 0 ? hourPen : slotPen, x, y, x + columnWidth, y);
                    }
                    for (int l = 1; l < laneCount; l++) {
                        g.DrawLine(slotPen, x + l * laneWidth, headerHeight, x + l * laneWidth, ClientSize.Height);
                    }
                    g.DrawLine(hourPen, x, headerHeight, x, ClientSize.Height);
                }

                // Appointments, each in its owner's lane of every date it touches.
                if (_calendarInfo != null) {
                    for (int d = 0; d < dates.Count; d++) {
                        DateTime dayStart = dates[d];
                        foreach (Appointment appt in _calendarInfo.GetAppointmentsInRange(dayStart, dayStart.AddDays(1))) {
                            int lane = owners.IndexOf(appt.Owner ?? _calendarInfo.Owners.UnassignedOwner);
                            if (lane < 0) {
                                continue;
                            }
                            double from = Math.Max(0, (appt.StartDateTime - dayStart).TotalMinutes);
                            double to = Math.Min(24 * 60, (appt.EndDateTime - dayStart).TotalMinutes);
                            int top = YForMinutes(from);
                            int bottom = Math.Max(top + 3, YForMinutes(to));
                            int left = (int)(TimeColumnWidth + d * columnWidth + lane * laneWidth) + 2;
                            Rectangle rect = new Rectangle(left, top, Math.Max(2, (int)laneWidth - 5), bottom - top);
                            DrawAppointment(g, appt, rect);
                            _drawnAppointments.Add(new KeyValuePair<Rectangle, Appointment>(rect, appt));
                        }
                    }
                }

                g.ResetClip();
                DrawTimeColumn(g, headerHeight, rows, hourPen);
                DrawHeaders(g, dates, owners, columnWidth, laneWidth, headerHeight, hourPen);
            }

            // Every style other than None gives the same one-pixel solid border here, whereas
            // Infragistics draws each UIElementBorderStyle its own way, such as inset, raised or
            // rounded.
            if (_borderStyle != UIElementBorderStyle.None) {
                ControlPaint.DrawBorder(g, ClientRectangle, HourLineColor, ButtonBorderStyle.Solid);
            }
        }

        private void DrawAppointment(Graphics g, Appointment appt, Rectangle rect) {
            Color color = appt.Appearance.BackColor;
            if (color.IsEmpty && _calendarLook != null) {
                color = _calendarLook.AppointmentAppearance.BackColor;
            }
            if (color.IsEmpty) {
                color = Color.White;
            }
            using (SolidBrush brush = new SolidBrush(color)) {
                g.FillRectangle(brush, rect);
            }
            g.DrawRectangle(Pens.DimGray, rect);

            // The element tree the creation filter sees: the appointment element, then its text.
            AppointmentUIElement apptElement = new AppointmentUIElement(null, appt, rect);
            bool skipChildren = _creationFilter != null && _creationFilter.BeforeCreateChildElements(apptElement);
            if (!skipChildren) {
                TextUIElement textElement = new TextUIElement(apptElement, appt.Subject);
                if (_creationFilter != null) {
                    _creationFilter.AfterCreateChildElements(apptElement);
                    _creationFilter.BeforeCreateChildElements(textElement);
                    _creationFilter.AfterCreateChildElements(textElement);
                }
                if (!string.IsNullOrEmpty(textElement.Text)) {
                    Color foreColor = appt.Appearance.ForeColor.IsEmpty ? ForeColor : appt.Appearance.ForeColor;
                    TextRenderer.DrawText(g, textElement.Text, Font, Rectangle.Inflate(rect, -2, -1), foreColor,
                        TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
                }
            }
        }

        private void DrawTimeColumn(Graphics g, int headerHeight, int rows, Pen hourPen) {
            Rectangle column = new Rectangle(0, headerHeight, TimeColumnWidth, ClientSize.Height - headerHeight);
            using (SolidBrush brush = new SolidBrush(HeaderColor)) {
                g.FillRectangle(brush, column);
            }
            g.SetClip(column);
            for (int r = 0; r < rows; r++) {
                int minutes = r * SlotMinutes;
                int y = YForMinutes(minutes);
                if (minutes % 60 == 0) {
                    g.DrawLine(hourPen, 4, y, TimeColumnWidth - 4, y);
                    string text = DateTime.Today.AddMinutes(minutes).ToShortTimeString();
                    TextRenderer.DrawText(g, text, Font, new Rectangle(0, y + 1, TimeColumnWidth - 4, SlotHeight),
                        ForeColor, TextFormatFlags.Right | TextFormatFlags.Top);
                }
            }
            g.ResetClip();
            g.DrawLine(hourPen, TimeColumnWidth - 1, headerHeight, TimeColumnWidth - 1, ClientSize.Height);
        }

        private void DrawHeaders(Graphics g, List<DateTime> dates, List<Owner> owners, float columnWidth, float laneWidth, int headerHeight, Pen hourPen) {
            int width = ClientSize.Width;
            using (SolidBrush brush = new SolidBrush(HeaderColor))
            using (SolidBrush today = new SolidBrush(TodayHeaderColor)) {
                g.FillRectangle(brush, 0, 0, width, headerHeight);
                for (int d = 0; d < dates.Count; d++) {
                    Rectangle cell = new Rectangle((int)(TimeColumnWidth + d * columnWidth), 0, (int)columnWidth, DateHeaderHeight);
                    if (dates[d] == DateTime.Today) {
                        g.FillRectangle(today, cell);
                    }
                    g.DrawRectangle(hourPen, cell);
                    string text = columnWidth > 90 ? dates[d].ToString("dddd, MMM d") : dates[d].ToString("ddd d");
                    TextRenderer.DrawText(g, text, Font, cell, ForeColor,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);

                    if (owners.Count > 1) {
                        for (int l = 0; l < owners.Count; l++) {
                            Rectangle lane = new Rectangle((int)(cell.Left + l * laneWidth), DateHeaderHeight, (int)laneWidth, OwnerHeaderHeight);
                            g.DrawRectangle(hourPen, lane);
                            TextRenderer.DrawText(g, owners[l].Key, Font, lane, ForeColor,
                                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                        }
                    }
                }
            }
            g.DrawLine(hourPen, 0, headerHeight - 1, width, headerHeight - 1);
        }

        #endregion

        #region Mouse

        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
            int value = _scrollBar.Value - Math.Sign(e.Delta) * 3 * SlotHeight;
            _scrollBar.Value = Math.Max(0, Math.Min(value, _scrollBar.Maximum - _scrollBar.LargeChange));
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            Appointment appt = null;
            if (e.Y >= HeaderHeight) {
                foreach (KeyValuePair<Rectangle, Appointment> drawn in _drawnAppointments) {
                    if (drawn.Key.Contains(e.Location)) {
                        appt = drawn.Value;
                    }
                }
            }
            if (appt == _toolTipAppointment) {
                return;
            }
            _toolTip.Hide(this);
            _toolTipAppointment = appt;
            if (appt != null) {
                BeforeAppointmentToolTipDisplayedEventArgs args = new BeforeAppointmentToolTipDisplayedEventArgs(appt);
                if (BeforeAppointmentToolTipDisplayed != null) {
                    BeforeAppointmentToolTipDisplayed(this, args);
                }
                if (!args.Cancel) {
                    string text = appt.StartDateTime.ToShortTimeString() + " - " + appt.EndDateTime.ToShortTimeString();
                    if (!string.IsNullOrEmpty(appt.Subject)) {
                        text += "\n" + appt.Subject;
                    }
                    _toolTip.Show(text, this, e.X + 12, e.Y + 18);
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            _toolTip.Hide(this);
            _toolTipAppointment = null;
        }

        #endregion

        private void CalendarInfoChanged(object sender, EventArgs e) {
            Invalidate();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                CalendarInfo = null;
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * Stand-in for the Infragistics multi-month calendar control (UltraMonthViewMulti, namespace
 * Infragistics.Win.UltraWinSchedule), written from its caller GisForm. An owner-drawn control
 * showing as many months as fit, each a grid of weeks starting on Sunday, with the selected dates of
 * its UltraCalendarInfo highlighted and today framed. Clicking a day selects it, dragging or
 * shift-clicking selects a run of days, ctrl-clicking adds or removes one; the selection goes to
 * CalendarInfo.SelectedDateRanges, which the day view follows. The arrows in the headers page
 * the months.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    /// <summary>
    /// Months side by side whose days select the calendar info's dates.
    /// </summary>
    public class UltraMonthViewMulti : Control, ISupportInitialize
    {
        #region Fields

        private const int HeaderHeight = 18;
        private const int WeekdayRowHeight = 15;
        private const int MinCellWidth = 19;
        private const int MinCellHeight = 15;

        private static readonly Color SelectedColor = Color.FromArgb(255, 213, 140);

        private UltraCalendarInfo _calendarInfo;
        private UltraCalendarLook _calendarLook;
        private bool _allowMonthPopup = true;
        private bool _allowMonthSelection = true;
        private DateTime _firstMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        private DateTime? _anchor;
        private bool _dragging;
        private List<DateTime> _dragBase = new List<DateTime>();

        #endregion

        public UltraMonthViewMulti() {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
        }

        #region Properties

        /// <summary>
        /// The calendar info whose selected dates this view shows and sets. The view starts on the
        /// current month.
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

        /// <summary>
        /// Only stored and never read in this stub; here a click on a month header only pages
        /// months at its end arrows. In Infragistics, this setting decides whether a popup list of
        /// months can be opened from a month's header.
        /// </summary>
        public bool AllowMonthPopup {
            get { return _allowMonthPopup; }
            set { _allowMonthPopup = value; }
        }

        /// <summary>
        /// Only stored and never read in this stub, where a click or drag selects single days or
        /// runs of days. In Infragistics, this setting decides whether a whole month can be
        /// selected at once.
        /// </summary>
        public bool AllowMonthSelection {
            get { return _allowMonthSelection; }
            set { _allowMonthSelection = value; }
        }

        #endregion

        #region ISupportInitialize

        public void BeginInit() {
        }

        public void EndInit() {
        }

        #endregion

        #region Layout

        private Size MonthSize {
            get {
                int columns = Math.Max(1, ClientSize.Width / (7 * MinCellWidth + 4));
                int rows = Math.Max(1, ClientSize.Height / (HeaderHeight + WeekdayRowHeight + 6 * MinCellHeight + 4));
                return new Size(ClientSize.Width / columns, ClientSize.Height / rows);
            }
        }

        private int MonthColumns {
            get { return Math.Max(1, ClientSize.Width / (7 * MinCellWidth + 4)); }
        }

        private int MonthCount {
            get { return MonthColumns * Math.Max(1, ClientSize.Height / (HeaderHeight + WeekdayRowHeight + 6 * MinCellHeight + 4)); }
        }

        private Rectangle GetMonthBounds(int index) {
            Size size = MonthSize;
            return new Rectangle((index % MonthColumns) * size.Width, (index / MonthColumns) * size.Height, size.Width, size.Height);
        }

        private static DateTime GetFirstCellDate(DateTime month) {
            return month.AddDays(-(int)month.DayOfWeek);
        }

        private Rectangle GetCellBounds(Rectangle month, int week, int day) {
            int cellWidth = (month.Width - 4) / 7;
            int cellHeight = (month.Height - HeaderHeight - WeekdayRowHeight - 2) / 6;
            int left = month.Left + (month.Width - 7 * cellWidth) / 2;
            return new Rectangle(left + day * cellWidth, month.Top + HeaderHeight + WeekdayRowHeight + week * cellHeight, cellWidth, cellHeight);
        }

        /// <summary>
        /// The day of the shown months under a point, or null (days of neighbouring months are not
        /// shown and not hit).
        /// </summary>
        private DateTime? DateFromPoint(Point pt) {
            for (int m = 0; m < MonthCount; m++) {
                DateTime month = _firstMonth.AddMonths(m);
                Rectangle bounds = GetMonthBounds(m);
                DateTime date = GetFirstCellDate(month);
                for (int w = 0; w < 6; w++) {
                    for (int d = 0; d < 7; d++, date = date.AddDays(1)) {
                        if (date.Month == month.Month && GetCellBounds(bounds, w, d).Contains(pt)) {
                            return date;
                        }
                    }
                }
            }
            return null;
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);

            Appearance header = _calendarLook != null ? _calendarLook.MonthHeaderAppearance : null;
            Color headerBack = header != null && !header.BackColor.IsEmpty ? header.BackColor : Color.SteelBlue;
            Color headerFore = header != null && !header.ForeColor.IsEmpty ? header.ForeColor : Color.White;
            string[] dayNames = CultureInfo.CurrentCulture.DateTimeFormat.ShortestDayNames;

            using (SolidBrush headerBrush = new SolidBrush(headerBack))
            using (SolidBrush selected = new SolidBrush(SelectedColor)) {
                for (int m = 0; m < MonthCount; m++) {
                    DateTime month = _firstMonth.AddMonths(m);
                    Rectangle bounds = GetMonthBounds(m);
                    Rectangle title = new Rectangle(bounds.Left + 1, bounds.Top + 1, bounds.Width - 2, HeaderHeight - 2);
                    g.FillRectangle(headerBrush, title);
                    TextRenderer.DrawText(g, month.ToString("MMMM yyyy"), Font, title, headerFore,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    if (m == 0) {
                        TextRenderer.DrawText(g, "<", Font, new Rectangle(title.Left, title.Top, 16, title.Height), headerFore,
                            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                    if (m == MonthColumns - 1) {
                        TextRenderer.DrawText(g, ">", Font, new Rectangle(title.Right - 16, title.Top, 16, title.Height), headerFore,
                            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }

                    for (int d = 0; d < 7; d++) {
                        Rectangle cell = GetCellBounds(bounds, 0, d);
                        cell = new Rectangle(cell.Left, bounds.Top + HeaderHeight, cell.Width, WeekdayRowHeight);
                        TextRenderer.DrawText(g, dayNames[d], Font, cell, Color.DimGray,
                            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                    Rectangle first = GetCellBounds(bounds, 0, 0);
                    g.DrawLine(Pens.Silver, first.Left, first.Top - 1, first.Left + 7 * first.Width, first.Top - 1);

                    DateTime date = GetFirstCellDate(month);
                    for (int w = 0; w < 6; w++) {
                        for (int d = 0; d < 7; d++, date = date.AddDays(1)) {
                            if (date.Month != month.Month) {
                                continue;
                            }
                            Rectangle cell = GetCellBounds(bounds, w, d);
                            if (_calendarInfo != null && _calendarInfo.SelectedDateRanges.Contains(date)) {
                                g.FillRectangle(selected, cell);
                            }
                            if (date == DateTime.Today) {
                                g.DrawRectangle(Pens.Firebrick, cell.Left, cell.Top, cell.Width - 1, cell.Height - 1);
                            }
                            TextRenderer.DrawText(g, date.Day.ToString(), Font, cell, ForeColor,
                                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                        }
                    }
                }
            }
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) {
                return;
            }

            Rectangle title = GetMonthBounds(0);
            if (e.Y < title.Top + HeaderHeight) {
                // The arrows at the ends of the first row of headers page one month.
                if (e.X < 18) {
                    _firstMonth = _firstMonth.AddMonths(-1);
                    Invalidate();
                }
                else if (e.X > GetMonthBounds(MonthColumns - 1).Right - 18) {
                    _firstMonth = _firstMonth.AddMonths(1);
                    Invalidate();
                }
                return;
            }

            DateTime? date = DateFromPoint(e.Location);
            if (date == null || _calendarInfo == null) {
                return;
            }

            List<DateTime> selection = new List<DateTime>(_calendarInfo.SelectedDateRanges);
            if ((ModifierKeys & Keys.Shift) == Keys.Shift && _anchor != null) {
                SelectRange(new List<DateTime>(), (DateTime)_anchor, (DateTime)date);
                return;
            }
            if ((ModifierKeys & Keys.Control) == Keys.Control) {
                if (!selection.Remove((DateTime)date)) {
                    selection.Add((DateTime)date);
                }
                _anchor = date;
                _dragBase = selection;
                _calendarInfo.SelectedDateRanges.Set(selection);
                return;
            }

            _anchor = date;
            _dragging = true;
            _dragBase = new List<DateTime>();
            SelectRange(_dragBase, (DateTime)date, (DateTime)date);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            if (_dragging && _anchor != null) {
                DateTime? date = DateFromPoint(e.Location);
                if (date != null) {
                    SelectRange(_dragBase, (DateTime)_anchor, (DateTime)date);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            _dragging = false;
        }

        /// <summary>
        /// Selects the given dates plus every day from one date to the other.
        /// </summary>
        private void SelectRange(List<DateTime> dates, DateTime from, DateTime to) {
            List<DateTime> selection = new List<DateTime>(dates);
            DateTime first = from < to ? from : to;
            DateTime last = from < to ? to : from;
            for (DateTime d = first; d <= last; d = d.AddDays(1)) {
                selection.Add(d);
            }
            _calendarInfo.SelectedDateRanges.Set(selection);
        }

        #endregion

        private void CalendarInfoChanged(object sender, EventArgs e) {
            Invalidate();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                CalendarInfo = null;
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * Stand-in for the Infragistics tool tip manager (namespace Infragistics.Win.UltraWinToolTip),
 * written from its caller GisForm, which draws each tool tip as a bitmap and hands it over as the
 * info's Appearance.Image. ShowToolTip opens a small borderless window near the mouse pointer with
 * that image (and the info's text, unless blank) on the info's Appearance.BackColor; HideToolTip
 * closes it, and so does AutoPopDelay once it runs out. The style settings are kept only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolTip
{
    /// <summary>
    /// Keeps one tool tip info per control and shows it on request.
    /// </summary>
    public class UltraToolTipManager : Component
    {
        private Dictionary<Control, UltraToolTipInfo> _infos = new Dictionary<Control, UltraToolTipInfo>();
        private ToolTipWindow _window;
        private Timer _popTimer = new Timer();
        private int _autoPopDelay = 5000;
        private Control _containingControl;
        private ToolTipDisplayStyle _displayStyle;
        private ToolTipImage _toolTipImage;
        private ToolTipTextStyle _toolTipTextStyle;
        private Appearance _toolTipTitleAppearance = new Appearance();

        public UltraToolTipManager() {
            _popTimer.Tick += delegate { HideToolTip(); };
        }

        public UltraToolTipManager(IContainer container) : this() {
            if (container != null) {
                container.Add(this);
            }
        }

        #region Properties

        /// <summary>
        /// Milliseconds a shown tool tip stays up (0: until hidden).
        /// </summary>
        public int AutoPopDelay {
            get { return _autoPopDelay; }
            set { _autoPopDelay = value; }
        }

        public Control ContainingControl {
            get { return _containingControl; }
            set { _containingControl = value; }
        }

        public ToolTipDisplayStyle DisplayStyle {
            get { return _displayStyle; }
            set { _displayStyle = value; }
        }

        public ToolTipImage ToolTipImage {
            get { return _toolTipImage; }
            set { _toolTipImage = value; }
        }

        public ToolTipTextStyle ToolTipTextStyle {
            get { return _toolTipTextStyle; }
            set { _toolTipTextStyle = value; }
        }

        public Appearance ToolTipTitleAppearance {
            get { return _toolTipTitleAppearance; }
            set { _toolTipTitleAppearance = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The control's tool tip info, made empty on first request.
        /// </summary>
        public UltraToolTipInfo GetUltraToolTip(Control control) {
            UltraToolTipInfo info;
            if (!_infos.TryGetValue(control, out info)) {
                info = new UltraToolTipInfo();
                _infos[control] = info;
            }
            return info;
        }

        public void SetUltraToolTip(Control control, UltraToolTipInfo info) {
            _infos[control] = info;
        }

        /// <summary>
        /// Shows the control's tool tip just below and right of the mouse pointer, kept on screen.
        /// </summary>
        public void ShowToolTip(Control control) {
            UltraToolTipInfo info = GetUltraToolTip(control);
            if (_window == null || _window.IsDisposed) {
                _window = new ToolTipWindow();
            }
            _window.SetInfo(info);

            Point location = Control.MousePosition + new Size(12, 18);
            Rectangle screen = Screen.FromPoint(Control.MousePosition).WorkingArea;
            location.X = Math.Max(screen.Left, Math.Min(location.X, screen.Right - _window.Width));
            location.Y = Math.Max(screen.Top, Math.Min(location.Y, screen.Bottom - _window.Height));
            _window.Location = location;
            if (!_window.Visible) {
                _window.Show();
            }
            _window.Invalidate();

            _popTimer.Stop();
            if (_autoPopDelay > 0) {
                _popTimer.Interval = _autoPopDelay;
                _popTimer.Start();
            }
        }

        public void HideToolTip() {
            _popTimer.Stop();
            if (_window != null && !_window.IsDisposed && _window.Visible) {
                _window.Hide();
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                _popTimer.Dispose();
                if (_window != null) {
                    _window.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
    }

    /// <summary>
    /// What a control's tool tip shows: the Appearance's Image, and the text unless it is blank.
    /// </summary>
    public class UltraToolTipInfo
    {
        private ToolTipImage _toolTipImage;
        private string _toolTipText;
        private Appearance _appearance = new Appearance();

        public ToolTipImage ToolTipImage {
            get { return _toolTipImage; }
            set { _toolTipImage = value; }
        }

        public string ToolTipText {
            get { return _toolTipText; }
            set { _toolTipText = value; }
        }

        public Appearance Appearance {
            get { return _appearance; }
            set { _appearance = value; }
        }
    }

    /// <summary>
    /// The borderless top-most window that draws a tool tip.
    /// </summary>
    internal class ToolTipWindow : Form
    {
        private const int Inset = 3;

        private UltraToolTipInfo _info;
        private Font _textFont;

        public ToolTipWindow() {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        protected override bool ShowWithoutActivation {
            get { return true; }
        }

        /// <summary>
        /// Takes the info to draw and sizes the window to the image and text.
        /// </summary>
        internal void SetInfo(UltraToolTipInfo info) {
            _info = info;
            if (_textFont != null) {
                _textFont.Dispose();
            }
            string fontName = info.Appearance.FontData.Name;
            _textFont = string.IsNullOrEmpty(fontName) ? new Font(Font, FontStyle.Regular) : new Font(fontName, Font.Size);

            Size size = new Size(0, 0);
            if (info.Appearance.Image != null) {
                size = info.Appearance.Image.Size;
            }
            if (!string.IsNullOrEmpty(info.ToolTipText) && info.ToolTipText.Trim().Length > 0) {
                Size text = TextRenderer.MeasureText(info.ToolTipText, _textFont);
                size = new Size(Math.Max(size.Width, text.Width), size.Height + text.Height);
            }
            ClientSize = new Size(Math.Max(8, size.Width + 2 * Inset), Math.Max(8, size.Height + 2 * Inset));
            BackColor = info.Appearance.BackColor.IsEmpty ? SystemColors.Info : info.Appearance.BackColor;
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (_info == null) {
                return;
            }
            e.Graphics.Clear(BackColor);
            int y = Inset;
            Image image = _info.Appearance.Image;
            if (image != null) {
                e.Graphics.DrawImage(image, Inset, y, image.Width, image.Height);
                y += image.Height;
            }
            if (!string.IsNullOrEmpty(_info.ToolTipText) && _info.ToolTipText.Trim().Length > 0) {
                Color foreColor = _info.Appearance.ForeColor.IsEmpty ? SystemColors.InfoText : _info.Appearance.ForeColor;
                TextRenderer.DrawText(e.Graphics, _info.ToolTipText, _textFont, new Point(Inset, y), foreColor);
            }
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.DimGray, ButtonBorderStyle.Solid);
        }
    }
}

/*
 * Stand-in for the Infragistics dock manager (namespace Infragistics.Win.UltraWinDock), written from
 * its caller GisForm, whose designer code already places each pane's control in a DockableWindow
 * inside a WindowDockingArea docked to a side of the form. Here a docking area is a docked panel
 * with a splitter strip on its inner edge that the mouse drags to resize it, a dockable window fills
 * its area under a caption with the pane's Text, and the pane's control fills the window.
 * SaveAsXML writes the size of every docked area to a small XML file and LoadFromXML applies such a
 * file. The auto-hide control and the unpinned tab areas stay empty (nothing is ever unpinned).
 * The style settings are kept only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace Infragistics.Win.UltraWinDock
{
    #region UltraDockManager

    /// <summary>
    /// Knows the docked areas of a form and saves and restores their sizes.
    /// </summary>
    public class UltraDockManager : Component, ISupportInitialize
    {
        private DockAreasCollection _dockAreas = new DockAreasCollection();
        private Control _hostControl;
        private int _autoHideDelay;
        private UIElementBorderStyle _borderStyleSplitterBars;
        private UIElementBorderStyle _borderStyleUnpinnedTabArea;
        private UIElementButtonStyle _captionButtonStyle;
        private CaptionStyle _captionStyle;
        private bool _showCloseButton = true;
        private DefaultableBoolean _showMenuButton;
        private bool _useDefaultContextMenus = true;
        private WindowStyle _windowStyle;

        public UltraDockManager() {
        }

        public UltraDockManager(IContainer container) : this() {
            if (container != null) {
                container.Add(this);
            }
        }

        #region Properties

        public DockAreasCollection DockAreas {
            get { return _dockAreas; }
        }

        public Control HostControl {
            get { return _hostControl; }
            set { _hostControl = value; }
        }

        public int AutoHideDelay {
            get { return _autoHideDelay; }
            set { _autoHideDelay = value; }
        }

        public UIElementBorderStyle BorderStyleSplitterBars {
            get { return _borderStyleSplitterBars; }
            set { _borderStyleSplitterBars = value; }
        }

        public UIElementBorderStyle BorderStyleUnpinnedTabArea {
            get { return _borderStyleUnpinnedTabArea; }
            set { _borderStyleUnpinnedTabArea = value; }
        }

        public UIElementButtonStyle CaptionButtonStyle {
            get { return _captionButtonStyle; }
            set { _captionButtonStyle = value; }
        }

        public CaptionStyle CaptionStyle {
            get { return _captionStyle; }
            set { _captionStyle = value; }
        }

        public bool ShowCloseButton {
            get { return _showCloseButton; }
            set { _showCloseButton = value; }
        }

        public DefaultableBoolean ShowMenuButton {
            get { return _showMenuButton; }
            set { _showMenuButton = value; }
        }

        public bool UseDefaultContextMenus {
            get { return _useDefaultContextMenus; }
            set { _useDefaultContextMenus = value; }
        }

        public WindowStyle WindowStyle {
            get { return _windowStyle; }
            set { _windowStyle = value; }
        }

        #endregion

        #region ISupportInitialize

        public void BeginInit() {
        }

        /// <summary>
        /// Once the designer code has placed the controls, each pane's control fills its window and
        /// the window shows the pane's Text as its caption.
        /// </summary>
        public void EndInit() {
            foreach (DockAreaPane area in _dockAreas) {
                foreach (DockableControlPane pane in area.Panes) {
                    if (pane.Control == null) {
                        continue;
                    }
                    pane.Control.Dock = DockStyle.Fill;
                    DockableWindow window = pane.Control.Parent as DockableWindow;
                    if (window != null) {
                        window.Caption = pane.Text;
                    }
                }
            }
        }

        #endregion

        #region Save and load

        /// <summary>
        /// Writes the key, side and size of every docked area as XML to the file.
        /// </summary>
        public void SaveAsXML(string path) {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(path, settings)) {
                writer.WriteStartElement("DockManager");
                foreach (DockAreaPane area in _dockAreas) {
                    WindowDockingArea control = FindDockingArea(area);
                    if (control == null) {
                        continue;
                    }
                    writer.WriteStartElement("DockArea");
                    writer.WriteAttributeString("Key", area.Key.ToString());
                    writer.WriteAttributeString("Location", area.DockedLocation.ToString());
                    writer.WriteAttributeString("Width", control.Width.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("Height", control.Height.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads a file written by SaveAsXML and gives each docked area its saved width (docked
        /// right) or height (docked bottom). Areas missing from the file keep their size.
        /// </summary>
        public void LoadFromXML(string path) {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlElement element in doc.SelectNodes("/DockManager/DockArea")) {
                Guid key = new Guid(element.GetAttribute("Key"));
                foreach (DockAreaPane area in _dockAreas) {
                    WindowDockingArea control = FindDockingArea(area);
                    if (area.Key != key || control == null) {
                        continue;
                    }
                    if (area.DockedLocation == DockedLocation.DockedRight) {
                        control.Width = int.Parse(element.GetAttribute("Width"), CultureInfo.InvariantCulture);
                    }
                    else {
                        control.Height = int.Parse(element.GetAttribute("Height"), CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// The docking area that holds the controls of the area's panes.
        /// </summary>
        private static WindowDockingArea FindDockingArea(DockAreaPane area) {
            foreach (DockableControlPane pane in area.Panes) {
                for (Control c = pane.Control; c != null; c = c.Parent) {
                    if (c is WindowDockingArea) {
                        return (WindowDockingArea)c;
                    }
                }
            }
            return null;
        }

        #endregion
    }

    public class DockAreasCollection : List<DockAreaPane>
    {
    }

    public class DockablePanesCollection : List<DockableControlPane>
    {
        /// <summary>
        /// Adds the control panes among the given panes.
        /// </summary>
        public void AddRange(DockablePaneBase[] panes) {
            foreach (DockablePaneBase pane in panes) {
                if (pane is DockableControlPane) {
                    Add((DockableControlPane)pane);
                }
            }
        }
    }

    #endregion

    #region Panes

    /// <summary>
    /// What docked areas and control panes share: a key and a size.
    /// </summary>
    public class DockablePaneBase
    {
        private Guid _key;
        private Size _size;

        protected DockablePaneBase(Guid key) {
            _key = key;
        }

        public Guid Key {
            get { return _key; }
        }

        public Size Size {
            get { return _size; }
            set { _size = value; }
        }
    }

    /// <summary>
    /// A docked area (one side of the host) and the panes in it.
    /// </summary>
    public class DockAreaPane : DockablePaneBase
    {
        private DockedLocation _dockedLocation;
        private ChildPaneStyle _childPaneStyle;
        private Guid _dockedBefore;
        private DockablePanesCollection _panes = new DockablePanesCollection();

        public DockAreaPane(DockedLocation dockedLocation, Guid key) : base(key) {
            _dockedLocation = dockedLocation;
        }

        public DockedLocation DockedLocation {
            get { return _dockedLocation; }
        }

        public ChildPaneStyle ChildPaneStyle {
            get { return _childPaneStyle; }
            set { _childPaneStyle = value; }
        }

        public Guid DockedBefore {
            get { return _dockedBefore; }
            set { _dockedBefore = value; }
        }

        public DockablePanesCollection Panes {
            get { return _panes; }
        }
    }

    /// <summary>
    /// A pane that shows one control, with a caption Text.
    /// </summary>
    public class DockableControlPane : DockablePaneBase
    {
        private Control _control;
        private Size _flyoutSize;
        private Rectangle _originalControlBounds;
        private string _text;

        public DockableControlPane(Guid key, Guid floatingParentKey, int floatingIndex, Guid dockedParentKey, int dockedIndex) : base(key) {
        }

        public Control Control {
            get { return _control; }
            set { _control = value; }
        }

        public Size FlyoutSize {
            get { return _flyoutSize; }
            set { _flyoutSize = value; }
        }

        public Rectangle OriginalControlBounds {
            get { return _originalControlBounds; }
            set { _originalControlBounds = value; }
        }

        public string Text {
            get { return _text; }
            set { _text = value; }
        }
    }

    #endregion

    #region Controls

    /// <summary>
    /// A panel docked to a side of the host. Its inner edge is a 5-pixel splitter strip; dragging
    /// it resizes the area.
    /// </summary>
    public class WindowDockingArea : Panel
    {
        private const int SplitterSize = 5;

        private UltraDockManager _owner;
        private bool _dragging;
        private Point _dragStart;
        private Size _startSize;

        public WindowDockingArea() {
            BackColor = Color.FromArgb(191, 219, 255);
        }

        public UltraDockManager Owner {
            get { return _owner; }
            set { _owner = value; }
        }

        protected override void OnDockChanged(EventArgs e) {
            base.OnDockChanged(e);
            switch (Dock) {
                case DockStyle.Right: Padding = new Padding(SplitterSize, 0, 0, 0); break;
                case DockStyle.Left: Padding = new Padding(0, 0, SplitterSize, 0); break;
                case DockStyle.Bottom: Padding = new Padding(0, SplitterSize, 0, 0); break;
                case DockStyle.Top: Padding = new Padding(0, 0, 0, SplitterSize); break;
            }
        }

        private bool Horizontal {
            get { return Dock == DockStyle.Top || Dock == DockStyle.Bottom; }
        }

        private bool InSplitter(Point pt) {
            Rectangle inner = DisplayRectangle;
            return ClientRectangle.Contains(pt) && !inner.Contains(pt);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && InSplitter(e.Location)) {
                _dragging = true;
                _dragStart = Control.MousePosition;
                _startSize = Size;
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            if (_dragging) {
                Point now = Control.MousePosition;
                int limit = Parent != null ? (Horizontal ? Parent.ClientSize.Height : Parent.ClientSize.Width) - 60 : 2000;
                switch (Dock) {
                    case DockStyle.Right: Width = Clamp(_startSize.Width - (now.X - _dragStart.X), limit); break;
                    case DockStyle.Left: Width = Clamp(_startSize.Width + (now.X - _dragStart.X), limit); break;
                    case DockStyle.Bottom: Height = Clamp(_startSize.Height - (now.Y - _dragStart.Y), limit); break;
                    case DockStyle.Top: Height = Clamp(_startSize.Height + (now.Y - _dragStart.Y), limit); break;
                }
            }
            else {
                Cursor = InSplitter(e.Location) ? (Horizontal ? Cursors.HSplit : Cursors.VSplit) : Cursors.Default;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            _dragging = false;
            Capture = false;
        }

        private static int Clamp(int size, int limit) {
            return Math.Max(40, Math.Min(size, Math.Max(40, limit)));
        }
    }

    /// <summary>
    /// Fills its docking area and shows the pane's caption above the pane's control.
    /// </summary>
    public class DockableWindow : Panel
    {
        private const int CaptionHeight = 20;

        private UltraDockManager _owner;
        private string _caption;

        public DockableWindow() {
            Dock = DockStyle.Fill;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public UltraDockManager Owner {
            get { return _owner; }
            set { _owner = value; }
        }

        internal string Caption {
            get { return _caption; }
            set {
                _caption = value;
                Padding = new Padding(0, string.IsNullOrEmpty(value) ? 0 : CaptionHeight, 0, 0);
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (!string.IsNullOrEmpty(_caption)) {
                Rectangle bar = new Rectangle(0, 0, ClientSize.Width, CaptionHeight);
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(101, 147, 207))) {
                    e.Graphics.FillRectangle(brush, bar);
                }
                using (Font bold = new Font(Font, FontStyle.Bold)) {
                    TextRenderer.DrawText(e.Graphics, _caption, bold, Rectangle.Inflate(bar, -4, 0), Color.White,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }
        }
    }

    /// <summary>
    /// Would hold an unpinned pane while it flies out; nothing is unpinned here, so it stays hidden.
    /// </summary>
    public class AutoHideControl : Control
    {
        private UltraDockManager _owner;

        public AutoHideControl() {
            Visible = false;
        }

        public UltraDockManager Owner {
            get { return _owner; }
            set { _owner = value; }
        }
    }

    /// <summary>
    /// Would hold the tabs of unpinned panes along one side; empty here.
    /// </summary>
    public class UnpinnedTabArea : Control
    {
        private UltraDockManager _owner;

        public UltraDockManager Owner {
            get { return _owner; }
            set { _owner = value; }
        }
    }

    #endregion

    #region Enums

    public enum DockedLocation
    {
        DockedRight,
        DockedBottom
    }

    public enum ChildPaneStyle
    {
        HorizontalSplit
    }

    public enum CaptionStyle
    {
        Standard,
        Office2007
    }

    public enum WindowStyle
    {
        Standard,
        Office2007
    }

    #endregion
}

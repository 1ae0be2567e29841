/*
 * Stand-in for the Infragistics explorer bar (namespace Infragistics.Win.UltraWinExplorerBar),
 * written from its caller GisForm, which keeps one group page per contact group. The bar stacks its
 * groups top to bottom: each a header it draws itself (clicking one makes the group active), then
 * the group's container control, as high as its Height is set, which hosts the caller's controls.
 * A scroll bar appears when the groups are higher than the bar. GroupFromPoint finds the group under
 * a point on a header or inside a container; clicks on headers raise the bar's MouseClick.
 * The bar's style settings are kept only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
    #region UltraExplorerBar

    /// <summary>
    /// A column of group pages, each a header and a container.
    /// </summary>
    public class UltraExplorerBar : Control, ISupportInitialize
    {
        private const int HeaderHeight = 24;

        private static readonly Color HeaderColor = Color.FromArgb(191, 219, 255);
        private static readonly Color ActiveHeaderColor = Color.FromArgb(255, 213, 140);
        private static readonly Color HeaderLineColor = Color.FromArgb(101, 147, 207);

        private UltraExplorerBarGroupsCollection _groups;
        private GroupSettings _groupSettings = new GroupSettings();
        private ItemSettings _itemSettings = new ItemSettings();
        private Appearance _appearance = new Appearance();
        private AutoScrollStyle _autoScrollStyle = AutoScrollStyle.Default;
        private NavigationPaneExpansionMode _navigationPaneExpansionMode = NavigationPaneExpansionMode.Default;
        private bool _showDefaultContextMenu = true;
        private UltraExplorerBarStyle _style = UltraExplorerBarStyle.Default;
        private UltraExplorerBarViewStyle _viewStyle = UltraExplorerBarViewStyle.Default;
        private VScrollBar _scrollBar = new VScrollBar();
        private bool _layingOut;

        public UltraExplorerBar() {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            _groups = new UltraExplorerBarGroupsCollection(this);
            _scrollBar.Dock = DockStyle.Right;
            _scrollBar.Visible = false;
            _scrollBar.SmallChange = HeaderHeight;
            _scrollBar.ValueChanged += delegate { LayoutGroups(); };
            Controls.Add(_scrollBar);
        }

        #region Properties

        public UltraExplorerBarGroupsCollection Groups {
            get { return _groups; }
        }

        public GroupSettings GroupSettings {
            get { return _groupSettings; }
        }

        public ItemSettings ItemSettings {
            get { return _itemSettings; }
        }

        /// <summary>
        /// Its BackColor, when set, is the colour behind the groups.
        /// </summary>
        public Appearance Appearance {
            get { return _appearance; }
            set { _appearance = value; Invalidate(); }
        }

        public AutoScrollStyle AutoScrollStyle {
            get { return _autoScrollStyle; }
            set { _autoScrollStyle = value; }
        }

        public NavigationPaneExpansionMode NavigationPaneExpansionMode {
            get { return _navigationPaneExpansionMode; }
            set { _navigationPaneExpansionMode = value; }
        }

        public bool ShowDefaultContextMenu {
            get { return _showDefaultContextMenu; }
            set { _showDefaultContextMenu = value; }
        }

        public UltraExplorerBarStyle Style {
            get { return _style; }
            set { _style = value; }
        }

        public UltraExplorerBarViewStyle ViewStyle {
            get { return _viewStyle; }
            set { _viewStyle = value; }
        }

        #endregion

        #region ISupportInitialize

        public void BeginInit() {
        }

        public void EndInit() {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The group whose header or container lies under the point (client coordinates), or null.
        /// </summary>
        public UltraExplorerBarGroup GroupFromPoint(Point point) {
            foreach (UltraExplorerBarGroup group in _groups) {
                if (GetHeaderBounds(group).Contains(point) || group.Container.Bounds.Contains(point)) {
                    return group;
                }
            }
            return null;
        }

        private int GroupsWidth {
            get { return ClientSize.Width - (_scrollBar.Visible ? _scrollBar.Width : 0); }
        }

        private Rectangle GetHeaderBounds(UltraExplorerBarGroup group) {
            return new Rectangle(0, group.Container.Top - HeaderHeight, GroupsWidth, HeaderHeight);
        }

        /// <summary>
        /// Places every header and container below the one before, shifted by the scroll position.
        /// </summary>
        internal void LayoutGroups() {
            if (_layingOut) {
                return;
            }
            _layingOut = true;
            try {
                int total = 0;
                foreach (UltraExplorerBarGroup group in _groups) {
                    total += HeaderHeight + group.Container.Height;
                }
                _scrollBar.Visible = total > ClientSize.Height;
                _scrollBar.Maximum = Math.Max(0, total);
                _scrollBar.LargeChange = Math.Max(1, ClientSize.Height);
                int maxValue = Math.Max(0, total - ClientSize.Height);
                if (_scrollBar.Value > maxValue) {
                    _scrollBar.Value = maxValue;
                }
                int offset = _scrollBar.Visible ? _scrollBar.Value : 0;

                int y = -offset;
                foreach (UltraExplorerBarGroup group in _groups) {
                    y += HeaderHeight;
                    group.Container.SetBounds(0, y, GroupsWidth, group.Container.Height);
                    y += group.Container.Height;
                }
            }
            finally {
                _layingOut = false;
            }
            Invalidate();
        }

        /// <summary>
        /// Scrolls the bar so that the group's header is in view.
        /// </summary>
        internal void BringIntoView(UltraExplorerBarGroup group) {
            if (!_scrollBar.Visible) {
                return;
            }
            int top = group.Container.Top - HeaderHeight + _scrollBar.Value;
            if (top < _scrollBar.Value || top + HeaderHeight > _scrollBar.Value + ClientSize.Height) {
                _scrollBar.Value = Math.Max(0, Math.Min(top, _scrollBar.Maximum - _scrollBar.LargeChange + 1));
            }
        }

        protected override void OnLayout(LayoutEventArgs levent) {
            base.OnLayout(levent);
            LayoutGroups();
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(_appearance.BackColor.IsEmpty ? BackColor : _appearance.BackColor);

            using (Font bold = new Font(Font, FontStyle.Bold))
            using (SolidBrush header = new SolidBrush(HeaderColor))
            using (SolidBrush active = new SolidBrush(ActiveHeaderColor))
            using (Pen line = new Pen(HeaderLineColor)) {
                foreach (UltraExplorerBarGroup group in _groups) {
                    Rectangle bounds = GetHeaderBounds(group);
                    g.FillRectangle(group.Active ? active : header, bounds);
                    g.DrawLine(line, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
                    g.DrawLine(line, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
                    TextRenderer.DrawText(g, group.Text, bold, Rectangle.Inflate(bounds, -6, 0), Color.FromArgb(21, 66, 139),
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            UltraExplorerBarGroup group = GroupFromPoint(e.Location);
            if (group != null && e.Button == MouseButtons.Left) {
                group.Active = true;
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e) {
            base.OnMouseWheel(e);
            if (_scrollBar.Visible) {
                int value = _scrollBar.Value - Math.Sign(e.Delta) * 3 * HeaderHeight;
                _scrollBar.Value = Math.Max(0, Math.Min(value, _scrollBar.Maximum - _scrollBar.LargeChange + 1));
            }
        }

        #endregion
    }

    #endregion

    #region Groups

    /// <summary>
    /// One page of the bar: a header with Text and a Container for the caller's controls.
    /// </summary>
    public class UltraExplorerBarGroup
    {
        private UltraExplorerBar _bar;
        private string _key;
        private string _text;
        private object _tag;
        private UltraExplorerBarContainerControl _container;

        internal UltraExplorerBarGroup(UltraExplorerBar bar, string key, string text) {
            _bar = bar;
            _key = key;
            _text = text;
            _container = new UltraExplorerBarContainerControl();
            _container.Height = 25;
            _container.SizeChanged += delegate { _bar.LayoutGroups(); };
        }

        public string Key {
            get { return _key; }
        }

        public string Text {
            get { return _text; }
            set { _text = value; _bar.Invalidate(); }
        }

        public object Tag {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Whether this is the bar's active group; setting it true makes the others inactive and
        /// scrolls its header into view.
        /// </summary>
        public bool Active {
            get { return _bar.Groups.ActiveGroup == this; }
            set {
                if (value) {
                    _bar.Groups.ActiveGroup = this;
                    _bar.BringIntoView(this);
                }
                else if (_bar.Groups.ActiveGroup == this) {
                    _bar.Groups.ActiveGroup = null;
                }
                _bar.Invalidate();
            }
        }

        /// <summary>
        /// The control under the header that hosts the page's controls; its Height sets the page's.
        /// </summary>
        public UltraExplorerBarContainerControl Container {
            get { return _container; }
        }
    }

    /// <summary>
    /// The control of a group page that holds the caller's controls.
    /// </summary>
    public class UltraExplorerBarContainerControl : Panel
    {
        public UltraExplorerBarContainerControl() {
            BackColor = Color.White;
        }
    }

    /// <summary>
    /// The groups of a bar, top to bottom.
    /// </summary>
    public class UltraExplorerBarGroupsCollection : IEnumerable<UltraExplorerBarGroup>
    {
        private UltraExplorerBar _bar;
        private List<UltraExplorerBarGroup> _groups = new List<UltraExplorerBarGroup>();
        private UltraExplorerBarGroup _activeGroup;

        internal UltraExplorerBarGroupsCollection(UltraExplorerBar bar) {
            _bar = bar;
        }

        public int Count {
            get { return _groups.Count; }
        }

        internal UltraExplorerBarGroup ActiveGroup {
            get { return _activeGroup; }
            set { _activeGroup = value; }
        }

        /// <summary>
        /// Adds a page at the bottom; the first page added becomes the active one.
        /// </summary>
        public UltraExplorerBarGroup Add(string key, string text) {
            UltraExplorerBarGroup group = new UltraExplorerBarGroup(_bar, key, text);
            _groups.Add(group);
            _bar.Controls.Add(group.Container);
            if (_activeGroup == null) {
                _activeGroup = group;
            }
            _bar.LayoutGroups();
            return group;
        }

        public void Remove(UltraExplorerBarGroup group) {
            if (_groups.Remove(group)) {
                _bar.Controls.Remove(group.Container);
                if (_activeGroup == group) {
                    _activeGroup = _groups.Count > 0 ? _groups[0] : null;
                }
                _bar.LayoutGroups();
            }
        }

        public IEnumerator<UltraExplorerBarGroup> GetEnumerator() {
            return _groups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    #endregion

    #region Settings

    public class GroupSettings
    {
        private GroupStyle _style = GroupStyle.Default;
        private DefaultableBoolean _allowEdit = DefaultableBoolean.Default;

        /// <summary>
        /// Kept only: every group here is a control container.
        /// </summary>
        public GroupStyle Style {
            get { return _style; }
            set { _style = value; }
        }

        public DefaultableBoolean AllowEdit {
            get { return _allowEdit; }
            set { _allowEdit = value; }
        }
    }

    public class ItemSettings
    {
        private ItemDragStyle _allowDragCopy = ItemDragStyle.Default;
        private DefaultableBoolean _allowEdit = DefaultableBoolean.Default;

        public ItemDragStyle AllowDragCopy {
            get { return _allowDragCopy; }
            set { _allowDragCopy = value; }
        }

        public DefaultableBoolean AllowEdit {
            get { return _allowEdit; }
            set { _allowEdit = value; }
        }
    }

    public enum GroupStyle
    {
        Default,
        ControlContainer
    }

    public enum ItemDragStyle
    {
        Default,
        None
    }

    public enum AutoScrollStyle
    {
        Default,
        BringActiveControlIntoView
    }

    public enum NavigationPaneExpansionMode
    {
        Default,
        OnButtonClick
    }

    public enum UltraExplorerBarStyle
    {
        Default,
        OutlookNavigationPane
    }

    public enum UltraExplorerBarViewStyle
    {
        Default,
        Office2007
    }

    #endregion
}

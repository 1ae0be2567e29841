/*
 * Merges the user's checked calendars and the checked contacts' free/busy blocks into one day
 * view, and keeps a pane of contact-group pages and a list of calendars in step with a shared data
 * store. Load subscribes to the updater's events, fills the calendar list and the group pages, and
 * then draws the schedule. Every later change, whether from a menu, a check box or a background
 * event, goes back through the same rebuild methods: InitUserCalendarList, InitGroupNav and
 * InitSchedule. Background events are marshalled to the UI thread with Invoke before any control
 * is touched. Edits to calendars or groups raise a pending flag on the data provider, wait on its
 * update process, and always clear the flag in finally. Closing the window only hides it unless a
 * shutdown path has set the restart flag first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;

using FreeBusyLib.Service;
using FreeBusyLib.Data;
using FreeBusyLib.Properties;

namespace FreeBusyLib.UI.Forms {
    /// <summary>
    /// Besides being the main window, the class serves as the day view's creation filter, which
    /// blanks the text drawn inside appointments, and as a message filter that closes the window
    /// when message 0x11 arrives.
    /// </summary>
    public class GisForm : Form, Infragistics.Win.IUIElementCreationFilter, IMessageFilter {
        
        /// <summary>
        /// Single source of all data and services used here: the user data store, the local
        /// storage, the attendee updater, the worker thread and the pending flags. Every rebuild
        /// reads from it again rather than caching anything.
        /// </summary>
        private FreeBusyUserDataProvider _userDataProvider;
        /// <summary>
        /// True while lists are filled in code. InitUserCalendarList checks each new calendar item,
        /// which raises ItemChecked. Without this flag, every item checked during Load would
        /// trigger a full schedule rebuild.
        /// </summary>
        private bool _processingUserSelections = false;
        /// <summary>
        /// Set once Load has built the lists. SaveLocation writes window geometry only after that,
        /// so sizes in effect before the saved ones are applied are never stored.
        /// </summary>
        private bool _formLoaded = false;
        /// <summary>
        /// Limits the invalid-calendar tip to one showing per run, even when the user did not
        /// dismiss it for good.
        /// </summary>
        private bool _shownInvalidCalendarTipThisSession = false;

        /// <summary>
        /// Explorer bar page the user last pressed, clicked or selected in. While it is null,
        /// GetVisibleGroup falls back to the default group and GetVisibleListView returns null, so
        /// contact actions that need a list do nothing.
        /// </summary>
        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup _activeBarGroup = null;
        /// <summary>
        /// Ensures the optional minor-version notice appears at most once per run, however often
        /// the version check repeats.
        /// </summary>
        private bool _minorVersionMessageShown = false;
        /// <summary>
        /// Stops the timer from opening the sign-in form more than once per run for a user who
        /// signed in before but is no longer registered.
        /// </summary>
        private bool _registrationFormShown = false;

        /// <summary>
        /// Fonts used only when tooltip bitmaps are drawn: titleFont for the name line, bodyFont
        /// for detail lines and clock captions, subHeaderFont for the schedule heading. boldFont
        /// and smallFont are not drawn with.
        /// </summary>
        private Font titleFont = new Font("Arial", 11.0f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        private Font bodyFont = new Font("Arial", 9.0f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        private Font boldFont = new Font("Arial", 8.0f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        private Font subHeaderFont = new Font("Arial", 11.0f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        private Font smallFont = new Font("Arial", 7.0f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));

        /// <summary>
        /// Day view owners, created once by InitSchedule. Appointments from the user's own
        /// calendars are assigned to _ownerCalendars and contact blocks to _ownerContacts, so the
        /// two sources stay apart in the view.
        /// </summary>
        private Owner _ownerContacts = null;
        private Owner _ownerCalendars = null;
        /// <summary>
        /// Indices into imageList1. They follow the order in which InitializeComponent names its
        /// images: contact green, yellow and red, then calendar green and red.
        /// </summary>
        private static int IMAGE_CONTACT_GREEN = 0;
        private static int IMAGE_CONTACT_YELLOW = 1;
        private static int IMAGE_CONTACT_RED = 2;
        private static int IMAGE_CALENDAR_PUBLISHING = 3;
        private static int IMAGE_CALENDAR_NOT_PUBLISHING = 4;

        /// <summary>
        /// Last X position of the mouse over a list view, in that list's client coordinates.
        /// ListViewMouseMove records it so ListViewItemMouseHover, whose arguments carry no
        /// position, can tell whether the pointer is in the leftmost 15 pixels.
        /// </summary>
        int mouseX = 0;
        /// <summary>
        /// Set only at the very end of Load. If any step throws, it stays false, and the Loaded
        /// property reports that.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// Re-entrancy guard for RequestRejected. ShowDialog pumps messages, so another marshalled
        /// rejection event can run while a rejection dialog is still open.
        /// </summary>
        private bool _rejectFormShowing = false;
        /// <summary>
        /// While false, FormClosing cancels the close and only hides the window. WndProc,
        /// PreFilterMessage and PrepareForShutdown set it so that a real close or Application.Exit
        /// goes through.
        /// </summary>
        private bool _systemRestart = false;

        /// <summary>
        /// Takes the provider before InitializeComponent runs. The designer code wires events but
        /// reads no data, so the provider only has to be set before Load fires.
        /// </summary>
        public GisForm(FreeBusyUserDataProvider userDataProvider) {
            _userDataProvider = userDataProvider;
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here. Handlers are attached first, then the calendar list and group pages
        /// are built with _processingUserSelections raised, and only then is the schedule drawn
        /// from their checked items. Window placement, dock layout and sign-in state come after the
        /// content exists. Any exception is logged and the rest of Load is skipped, leaving _loaded
        /// false.
        /// </summary>
        private void GisForm_Load(object sender, EventArgs e) {
            try {
                _userDataProvider.AttendeeUpdater.AttendeeAdded += new AttendeeAddedEventHandler(AttendeeAdded);
                _userDataProvider.AttendeeUpdater.AttendeeUpdated += new AttendeeAddedEventHandler(AttendeeUpdated);
                _userDataProvider.AttendeeUpdater.AttendeeDeleted += new AttendeeAddedEventHandler(AttendeeDeleted);
                _userDataProvider.AttendeeUpdater.AttendeeRequestRejected += new AttendeeRequestRejectedEventHandler(RequestRejected);
                _userDataProvider.AttendeeUpdater.GroupAdded += new GroupAddedEventHandler(GroupAdded);
                _userDataProvider.AttendeeUpdater.GroupUpdated += new GroupUpdatedEventHandler(GroupUpdated);
                _userDataProvider.AttendeeUpdater.GroupDeleted += new GroupDeletedEventHandler(GroupProfileDeleted);
                _userDataProvider.AttendeeUpdater.DataReset += new DataResetEventHandler(DataReset);
                _userDataProvider.AttendeeUpdater.UserCalendarUpdated += new UserCalendarUpdatedEventHandler(CalendarUpdated);

                // Suppresses ItemChecked rebuilds while InitUserCalendarList checks every new
                // calendar item.
                _processingUserSelections = true;
                this.InitUserCalendarList();

                this.ultraCalendarInfo1.SelectedDateRanges.Clear();
                // Steps back to the most recent Sunday, because System.DayOfWeek counts Sunday as
                // 0. On a Wednesday (3), start is three days earlier, and the loop selects Sunday
                // through Saturday of the current week.
                DateTime start = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);

                for (int i = 0; i < 7; i++) {
                    this.ultraCalendarInfo1.SelectedDateRanges.Add(start.AddDays(i));
                }

                // InitGroupNav has to run before InitSchedule, because GetContactBlocks reads the
                // checked items from the pages it creates.
                this.InitGroupNav();
                this.InitSchedule();
                // Cleared only after the schedule has been built once, so from here on each user
                // check or uncheck rebuilds it.
                _processingUserSelections = false;
                _formLoaded = true;

                // Restores saved geometry after _formLoaded is set. A later SaveLocation can then
                // store what the user does from this point on.
                this.InitLocation();

                this.LoadDockSettings();

                // Runs last so the sign-in menu and the intro or day view reflect the loaded
                // registration state.
                this.InitSignInOut();
                _loaded = true;
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// Hides the sign-in menu for registered users and forces the day view into place. For
        /// unregistered users it changes nothing, leaving InitSchedule's intro-panel rule in
        /// effect.
        /// </summary>
        private void InitSignInOut() {
            this.signInToolStripMenuItem.Visible = !_userDataProvider.UserDataStore.User.IsRegistered();

            if (_userDataProvider.UserDataStore.User.IsRegistered()) {
                this.panelIntro.Visible = false;
                this.ultraDayView1.Visible = true;
            }
        }

        /// <summary>
        /// Copies the current window bounds and maximized state into the settings object. It does
        /// nothing before Load has finished or when settings are missing. It is reached only
        /// through PrepareForShutdown.
        /// </summary>
        private void SaveLocation() {

            UserSettings settings = _userDataProvider.UserDataStore.UserSettings;

            if (this._formLoaded == true && settings != null) {
                settings.AppHeight = this.Height;
                settings.AppWidth = this.Width;
                settings.AppTop = this.Top;
                settings.AppLeft = this.Left;
                settings.AppMaximized = (this.WindowState == FormWindowState.Maximized);
            }
        }

        /// <summary>
        /// Applies each saved coordinate only when it is greater than -1. A negative value leaves
        /// the designer's default for that dimension, for example a saved AppTop of -1 keeps the
        /// default top. The maximized state is applied after the size so the restored bounds stay
        /// underneath it.
        /// </summary>
        private void InitLocation() {

            UserSettings settings = _userDataProvider.UserDataStore.UserSettings;

            if (settings != null) {
                if (settings.AppTop > -1) {
                    this.Top = settings.AppTop;
                }
                if (settings.AppLeft > -1) {
                    this.Left = settings.AppLeft;
                }
                if (settings.AppHeight > -1) {
                    this.Height = settings.AppHeight;
                }
                if (settings.AppWidth > -1) {
                    this.Width = settings.AppWidth;
                }

                if (settings.AppMaximized == true) {
                    this.WindowState = FormWindowState.Maximized;
                }
            }
        }

        /// <summary>
        /// Loads the dock manager's pane layout from a file under the roaming application-data
        /// folder, if the file exists. If it is absent, the designer layout stays. A failure while
        /// reading is logged and the designer layout is kept.
        /// </summary>
        private void LoadDockSettings() {
            try {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalbeZa3");
                path = Path.Combine(path, "ZalbeZaDockSettings.dat");
                if (File.Exists(path)) {
                    this.ultraDockManager1.LoadFromXML(path);
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// Writes the current dock layout to the same path that LoadDockSettings reads. A failure,
        /// for instance if the folder cannot be written, is logged and shutdown continues.
        /// </summary>
        private void SaveDockSettings() {
            try {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalbeZa3");
                path = Path.Combine(path, "ZalbeZaDockSettings.dat");

                this.ultraDockManager1.SaveAsXML(path);
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }
        
        /// <summary>
        /// Drops any page whose group is missing from the group collection or is flagged Deleted.
        /// Matching uses Profile.IsMatch, not reference equality, because the collection may hold
        /// different objects for the same group after a reset or update.
        /// </summary>
        private void RemoveGroupsFromNav() {
            List<Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup> groupRemoveList =
                new List<Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup>();

            foreach (Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup barGroup in ultraExplorerBar1.Groups) {
                bool stillExists = false;
                PageListData pageListData = (PageListData)barGroup.Tag;
                Profile profile = pageListData.Group;

                foreach (Profile group in _userDataProvider.UserDataStore.GroupCollection.ToArray()) {
                    if (group.IsMatch(profile) && group.Deleted == false) {
                        stillExists = true;
                        break;
                    }
                }

                if (stillExists == false) {
                    groupRemoveList.Add(barGroup);
                }
            }

            // Removals are collected first and applied after the loop, so the Groups collection is
            // not changed while it is being enumerated.
            foreach (Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup group in groupRemoveList) {
                ultraExplorerBar1.Groups.Remove(group);
            }
        }

        /// <summary>
        /// Brings the explorer bar in line with the group collection. Stale pages are removed
        /// first. Then each non-deleted group either gets a new page or has its existing page
        /// refreshed in place, which keeps check states on items that survive. Every page added
        /// here carries a PageListData tag, which the rest of the class casts without checking.
        /// </summary>
        private void InitGroupNav() {
            try {
                // Container style lets each page host an ordinary ListView and the invite panel
                // rather than explorer bar items.
                ultraExplorerBar1.GroupSettings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.ControlContainer;
                this.RemoveGroupsFromNav();
                Profile defaultProfile = _userDataProvider.UserDataStore.GroupCollection.GetDefualtProfile();

                foreach (Profile group in _userDataProvider.UserDataStore.GroupCollection.ToArray()) {
                    if (!group.Deleted) {

                        Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup barGroup =
                            this.GetUltraExplorerBarGroup(group);

                        if (barGroup == null) {
                            this.InitGroupPage(group);
                        }
                        else {
                            this.ResetGroupPage(barGroup, group);
                        }
                    }
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// Finds the page whose PageListData group matches the profile by IsMatch, or returns null
        /// so InitGroupNav knows to create one. Unlike GetPageForProfile, it casts every Tag
        /// without a null check.
        /// </summary>
        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup GetUltraExplorerBarGroup(Profile profile) {
            foreach (Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup group in ultraExplorerBar1.Groups) {
                PageListData pageListData = (PageListData)group.Tag;
                if (profile.IsMatch(pageListData.Group)) {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// Refreshes an existing page without rebuilding it. It renames the page, removes items
        /// whose member is no longer in the group or can no longer be shown, updates or adds items
        /// for visible members, and then resizes the page and moves the invite panel below the last
        /// item.
        /// </summary>
        private void ResetGroupPage(Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup barGroup,
            Profile group) {
            
            PageListData pageListData = (PageListData) barGroup.Tag;

            List<ListViewItem> removeItemList = new List<ListViewItem>();

            barGroup.Text = group.Name;
            
            foreach (ListViewItem item in pageListData.ListControl.Items) {
                ProfileMember member = (ProfileMember) item.Tag;

                // IsMemberInGroup also applies CanShowAttendee. A member that is still in the
                // group but whose status became, for example, Deleted is therefore removed here.
                if (!this.IsMemberInGroup(member, group)) {
                    removeItemList.Add(item);
                }
            }

            foreach (ListViewItem removeItem in removeItemList) {
                pageListData.ListControl.Items.Remove(removeItem);
            }

            // Existing items are matched by ProfileMember.IsMatch, so an updated member object
            // refreshes its old item. The item then keeps its Checked state, and with it the
            // member's blocks on the schedule.
            foreach(ProfileMember member in group.ProfileMembers.ToArray()) {
                if (this.CanShowAttendee(member)) {
                    ListViewItem item = GetListItem(member, pageListData.ListControl);

                    if (item == null) {
                        item = new ListViewItem();
                        this.SetProfileMemberListItemAttributes(member, item);
                        pageListData.ListControl.Items.Add(item);
                    }
                    else {
                        this.SetProfileMemberListItemAttributes(member, item);
                    }
                }
            }

            // Container height is the sum of the item heights plus 20, or 25 when the list is
            // empty. Three items 18 pixels high give 54 + 20 = 74. The invite panel goes at 54 + 2
            // = 56, just under the last item.
            int cnt = 0;

            foreach (ListViewItem item in pageListData.ListControl.Items) {
                cnt += item.Bounds.Height;
            }

            if (cnt == 0) {
                barGroup.Container.Height = 25;
            }
            else {
                barGroup.Container.Height = cnt + 20;
            }

            this.ShowOrHideContactPagePanel(barGroup, cnt + 2);
        }

        /// <summary>
        /// Returns the first item whose tagged member IsMatch the given one, or null. Every item in
        /// a contact list must be tagged with a ProfileMember for the cast to hold.
        /// </summary>
        private ListViewItem GetListItem(ProfileMember member, ListView list) {
            foreach (ListViewItem item in list.Items) {
                ProfileMember itemMember = (ProfileMember)item.Tag;
                if (itemMember.IsMatch(member)) {
                    return item;
                }
            }
            return null;
        }

        // goes thru and checks all members in a group
        // if any of the members match the member being passed in
        // and it can be shown based on its relationship status
        // then it returns true
        private bool IsMemberInGroup(ProfileMember member, Profile group) {
            foreach (ProfileMember groupMember in group.ProfileMembers.ToArray()) {
                if (groupMember.IsMatch(member) && CanShowAttendee(groupMember) == true) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a page for a group. The page Tag holds a PageListData with the group and its
        /// list, and the list's own Tag holds the group, which the click handlers read back to find
        /// the page. Like ResetGroupPage, it adds only the members that CanShowAttendee allows.
        /// Heights and the invite panel follow the same rule.
        /// </summary>
        private void InitGroupPage(Profile group) {
            ListView list = new ListView();

            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup barGroup =
                this.ultraExplorerBar1.Groups.Add(group.Name, group.Name);

            barGroup.Tag = new PageListData(group, list, null);

            list.BorderStyle = BorderStyle.None;
            list.CheckBoxes = true;
            list.LabelWrap = false;
            list.Dock = DockStyle.Fill;
            // imageList1 is shared with the calendar list and every group list, so the 18 by 18
            // image size set here applies to all of them.
            list.SmallImageList = this.imageList1;
            list.SmallImageList.ImageSize = new Size(18, 18);
            list.Sorting = SortOrder.Ascending;

            list.TabIndex = 2;
            list.HideSelection = false;
            list.UseCompatibleStateImageBehavior = false;
            list.Font = new Font("Arial", 10.0f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            list.View = View.SmallIcon;
            list.Alignment = ListViewAlignment.Top;

            // All group lists share ItemChecked with the calendar list, so checking a contact
            // redraws the schedule just as checking a calendar does.
            list.ItemChecked += new ItemCheckedEventHandler(ItemChecked);
            list.ContextMenuStrip = this.ContextMenuContact;
            list.Tag = group;
            list.MouseClick += new MouseEventHandler(this.listView_MouseClick);
            list.Click += new EventHandler(this.listView_Click);
            list.MouseMove += new MouseEventHandler(ListViewMouseMove);
            list.ItemMouseHover += new ListViewItemMouseHoverEventHandler(ListViewItemMouseHover);
            list.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.listView_ItemSelectionChanged);
            
            ColumnHeader colHeader = new ColumnHeader();
            colHeader.Width = 300;
            colHeader.Text = "Contact Name";
            list.Columns.AddRange(new ColumnHeader[] {colHeader});

            barGroup.Container.Controls.Add(list);
            // MouseDown locates the page under the pointer by converting list coordinates to
            // screen and then to explorer bar coordinates. This sets the active page before a
            // context menu opens on a right-click.
            list.MouseDown += new MouseEventHandler(listView_MouseDown);
           
            // Item bounds are read right after each Add to total the list height. The sizing rule
            // matches the one in ResetGroupPage: 25 for an empty list, otherwise total plus 20.
            int itemHeight = 0;
            if (group.ProfileMembers != null) {
                foreach (ProfileMember member in group.ProfileMembers.ToArray()) {
                    if (!this.CanShowAttendee(member)) continue;
                    ListViewItem item = new ListViewItem();
                    this.SetProfileMemberListItemAttributes(member, item);
                    list.Items.Add(item);
                    itemHeight += item.Bounds.Height;
                }
            }

            if (itemHeight == 0) {
                barGroup.Container.Height = 25;
            }
            else {
                barGroup.Container.Height = itemHeight + 20;
            }

            this.ShowOrHideContactPagePanel(barGroup, itemHeight + 2);
        }

        /// <summary>
        /// GroupFromPoint needs explorer bar client coordinates, so the point is taken from list
        /// space to screen space and back. When no page is found, the previous active page is kept.
        /// </summary>
        private void listView_MouseDown(object sender, MouseEventArgs e) {
            ListView list = (ListView) sender;

            Point pt = list.PointToScreen(new Point(e.X, e.Y));
            pt = ultraExplorerBar1.PointToClient(pt);
            var group = ultraExplorerBar1.GroupFromPoint(pt);

            if (group != null) {
                _activeBarGroup = group;
            }
        }

        /// <summary>
        /// This handler, the one for Click and the one for item selection all set the active page
        /// from the list's Tag group. Whichever fires, later menu actions apply to the list the
        /// user last touched.
        /// </summary>
        private void listView_MouseClick(object sender, MouseEventArgs e) {
            ListView list = (ListView)sender;
            Profile profile = (Profile)list.Tag;
            this._activeBarGroup = GetPageForProfile(profile);
        }

        private void listView_Click(object sender, EventArgs e) {
            ListView list = (ListView)sender;
            Profile profile = (Profile)list.Tag;
            this._activeBarGroup = GetPageForProfile(profile);
        }

        private void listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
            ListView list = (ListView)sender;
            Profile profile = (Profile)list.Tag;
            this._activeBarGroup = GetPageForProfile(profile);
        }

        /// <summary>
        /// Tags the item with the member and shows its ToString with two leading spaces as spacing
        /// after the icon. The image index follows the relationship status: Normal and AddAccepted
        /// green, sent requests yellow, FriendDeleted red. The remaining statuses leave the index
        /// as it was.
        /// </summary>
        private void SetProfileMemberListItemAttributes(ProfileMember profileMember, ListViewItem item) {
            item.Tag = profileMember;
            item.Text = "  " + profileMember.ToString();
            item.ToolTipText = profileMember.ToString();

            switch (profileMember.RelationshipStatus) {
                case RelationshipStatus.Normal:
                case RelationshipStatus.AddAccepted:
                    item.ImageIndex = IMAGE_CONTACT_GREEN;
                    break;
                case RelationshipStatus.SendRequest:
                case RelationshipStatus.SendRequestAck:
                    item.ImageIndex = IMAGE_CONTACT_YELLOW;
                    break;
                case RelationshipStatus.FriendDeleted:
                    item.ImageIndex = IMAGE_CONTACT_RED;
                    break;
                case RelationshipStatus.AddIgnored:
                case RelationshipStatus.SendRejection:
                case RelationshipStatus.ReceiveRejection:
                case RelationshipStatus.ReceiveRequest:
                case RelationshipStatus.Deleted:
                    break;
            }
        }

        /// <summary>
        /// Reads calendars from LocalDataStorage and updates the item of each non-deleted calendar
        /// that is already listed, matching by IsMatch. New calendars are added already checked, so
        /// they appear on the schedule at once. ClearDeletedCalendarsFromList then drops items
        /// whose calendar is gone or deleted, and the add-calendar panel is placed below the list.
        /// </summary>
        private void InitUserCalendarList() {
            foreach (UserCalendar calendar in _userDataProvider.LocalDataStorage.DataStore.UserCalendarCollection.ToArray()) {
                if (!calendar.Deleted) {
                    bool found = false;

                    foreach (ListViewItem item in this.listViewCalendars.Items) {
                        UserCalendar itemCalendar = (UserCalendar)item.Tag;
                        if (calendar.IsMatch(itemCalendar)) {
                            SetCalendarListItemAttributes(calendar, item);
                            found = true;
                            break;
                        }
                    }

                    if (!found) {
                        ListViewItem item = new ListViewItem();
                        SetCalendarListItemAttributes(calendar, item);
                        item.Checked = true;
                        listViewCalendars.Items.Add(item);
                    }
                }
            }

            this.ClearDeletedCalendarsFromList();

            int cnt = 0;
            foreach (ListViewItem item in listViewCalendars.Items) {
                cnt += item.Bounds.Height;
            }

            // The add panel sits 30 pixels below the total item height and shows only while its
            // top is under 125. Three 20-pixel items give 90, so the panel shows. Five give 130,
            // and it hides once the list fills its area.
            this.PanelCalendarAdd.Top = cnt + 30;

            bool showAdd = PanelCalendarAdd.Top < 125;
            this.PanelCalendarAdd.Visible = showAdd;
        }

        /// <summary>
        /// The green icon is the default. NotConfigured calendars get the red icon and a suffix on
        /// their text, which the invalid-calendar tip also relies on through the same Type check.
        /// </summary>
        private void SetCalendarListItemAttributes(UserCalendar calendar, ListViewItem item) {
            item.Tag = calendar;
            item.Text = " " + calendar.CalendarName;
            item.ImageIndex = IMAGE_CALENDAR_PUBLISHING;

            if (calendar.Type == ProviderType.NotConfigured) {
                item.Text += " - Not Configured";
                item.ImageIndex = IMAGE_CALENDAR_NOT_PUBLISHING;
            }
        }

        /// <summary>
        /// Removes list items whose calendar is missing from the store or is flagged Deleted, and
        /// refreshes the text and icon of those that remain. Items are collected first and removed
        /// after the loop.
        /// </summary>
        private void ClearDeletedCalendarsFromList() {
            List<ListViewItem> items = new List<ListViewItem>();

            foreach (ListViewItem item in this.listViewCalendars.Items) {
                bool found = false;
                UserCalendar itemCalendar = (UserCalendar)item.Tag;
                foreach (UserCalendar calendar in _userDataProvider.LocalDataStorage.DataStore.UserCalendarCollection.ToArray()) {
                    if (calendar.IsMatch(itemCalendar)) {
                        if (!calendar.Deleted) {
                            SetCalendarListItemAttributes(calendar, item);
                            found = true;
                            break;
                        }
                    }
                }
                if (!found) {
                    items.Add(item);
                }
            }

            foreach (ListViewItem item in items) {
                this.listViewCalendars.Items.Remove(item);
            }
        }

        /// <summary>
        /// Shared by the calendar list and all contact lists. Each check change rebuilds the whole
        /// schedule, except while _processingUserSelections is set during bulk filling.
        /// </summary>
        private void ItemChecked(Object sender, ItemCheckedEventArgs e) {
            try {
                if (!_processingUserSelections) {
                    this.InitSchedule();
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// Builds a custom tooltip for the hovered item from a bitmap rendered by GetToolTipImage.
        /// The text is set to a single space and the image carries all the content. Hovering within
        /// the leftmost 15 pixels hides any tooltip instead, using the position ListViewMouseMove
        /// stored. The item Tag decides which bitmap overload is used.
        /// </summary>
        private void ListViewItemMouseHover(Object sender, ListViewItemMouseHoverEventArgs e) {
            try {
                Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo = this.ultraToolTipManager1.GetUltraToolTip((Control)sender);

                if (mouseX < 15) {
                    if (ultraToolTipInfo != null) {
                        this.ultraToolTipManager1.HideToolTip();
                    }
                    return;
                }

                if (e.Item.Tag != null && e.Item.Tag is ProfileMember) {
                    ultraToolTipInfo.ToolTipImage = Infragistics.Win.ToolTipImage.None;
                    ultraToolTipInfo.ToolTipText = " ";

                    ultraToolTipInfo.Appearance.BackColor = System.Drawing.Color.FromArgb(227, 239, 255);
                    ultraToolTipInfo.Appearance.FontData.Name = "Arial";
                    ultraToolTipInfo.Appearance.ForeColor = System.Drawing.Color.DarkBlue;
                    ultraToolTipInfo.Appearance.Image = GetToolTipImage((ProfileMember)e.Item.Tag);
                    this.ultraToolTipManager1.SetUltraToolTip((System.Windows.Forms.Control)sender, ultraToolTipInfo);
                    this.ultraToolTipManager1.ShowToolTip((System.Windows.Forms.Control)sender);
                }
                else {
                    if (e.Item.Tag != null && e.Item.Tag is UserCalendar) {
                        ultraToolTipInfo.ToolTipImage = Infragistics.Win.ToolTipImage.None;
                        ultraToolTipInfo.ToolTipText = " ";
                        ultraToolTipInfo.Appearance.BackColor = System.Drawing.Color.FromArgb(227, 239, 255);
                        ultraToolTipInfo.Appearance.FontData.Name = "Arial";
                        ultraToolTipInfo.Appearance.ForeColor = System.Drawing.Color.DarkBlue;
                        ultraToolTipInfo.Appearance.Image = GetToolTipImage((UserCalendar)e.Item.Tag);
                        this.ultraToolTipManager1.SetUltraToolTip((System.Windows.Forms.Control)sender, ultraToolTipInfo);
                        this.ultraToolTipManager1.ShowToolTip((System.Windows.Forms.Control)sender);
                    }
                }
            }
            catch(Exception ex){
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// Records the X position for the hover handler and hides the tooltip when the pointer
        /// enters the leftmost 15 pixels or leaves every item. Otherwise a tooltip would linger
        /// over empty space.
        /// </summary>
        private void ListViewMouseMove(Object sender, MouseEventArgs e) {
            try {
                mouseX = e.X;

                if (e.X < 15) {
                    Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo = this.ultraToolTipManager1.GetUltraToolTip((Control)sender);
                    if (ultraToolTipInfo != null) {
                        this.ultraToolTipManager1.HideToolTip();
                    }
                    return;
                }

                // HitTest returns no item over blank space below or beside the items, which is the
                // case that hides the tooltip.
                ListViewHitTestInfo hitTest = ((ListView)sender).HitTest(e.X, e.Y);                
                if (hitTest.Item == null) {
                    Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo = this.ultraToolTipManager1.GetUltraToolTip((Control)sender);
                    if (ultraToolTipInfo != null) {
                        this.ultraToolTipManager1.HideToolTip();
                    }
                }
            }
            catch(Exception ex){
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// Rebuilds the whole day view from scratch. It applies work days and hours from settings,
        /// creates the two owners once, splits calendar and contact blocks at day boundaries,
        /// clears every appointment and adds one locked, text-free appointment per block. It then
        /// picks the intro panel or the day view. Errors are logged, and the wait cursor is always
        /// restored.
        /// </summary>
        private void InitSchedule() {
            try {
                // for the work flow days
                try {
                    // Every day is reset to non-working first, so a day removed from WorkDays in
                    // Options stops being shown as a work day on the next rebuild.
                    foreach (Infragistics.Win.UltraWinSchedule.DayOfWeek day in ultraCalendarInfo1.DaysOfWeek) {
                        day.IsWorkDay = false;
                    }

                    foreach (System.DayOfWeek day in _userDataProvider.UserDataStore.UserSettings.WorkDays) {
                        ultraCalendarInfo1.DaysOfWeek[day].IsWorkDay = true;
                        ultraCalendarInfo1.DaysOfWeek[day].WorkDayStartTime = _userDataProvider.UserDataStore.UserSettings.WorkDayStart;
                        ultraCalendarInfo1.DaysOfWeek[day].WorkDayEndTime = _userDataProvider.UserDataStore.UserSettings.WorkDayStop;
                    }
                }
                catch (Exception ex) {
                    new ExceptionLogger(ex);
                }

                this.Cursor = Cursors.WaitCursor;

                ultraDayView1.TimeSlotInterval = _userDataProvider.UserDataStore.UserSettings.ScheduleTimeScale;
                // Routing element creation through this form lets AfterCreateChildElements blank
                // the appointment text.
                ultraDayView1.CreationFilter = this;

                // After the first call the two owners exist and the condition fails, so later
                // rebuilds reuse _ownerCalendars and _ownerContacts rather than adding more
                // owners. The unassigned owner is hidden because every appointment here gets one
                // of the two.
                if (ultraCalendarInfo1.Owners.Count < 2) {
                    ultraCalendarInfo1.Owners.UnassignedOwner.Visible = false;
                    _ownerCalendars = this.ultraCalendarInfo1.Owners.Add("My Schedule");
                    _ownerContacts = this.ultraCalendarInfo1.Owners.Add("Contacts Schedule");
                }

                FreeBusyData userCalendarAppointments = GetUserCalendarBlocks();
                FreeBusyData contactAppointments = GetContactBlocks();

                // The day view gets one appointment per day. A block crossing midnight would
                // otherwise be drawn as one appointment spanning days.
                userCalendarAppointments.FreeBusyBlocks = this.FixBlocksForSchedule(userCalendarAppointments.FreeBusyBlocks);
                contactAppointments.FreeBusyBlocks = this.FixBlocksForSchedule(contactAppointments.FreeBusyBlocks);

                // Clearing removes every appointment, including those from earlier calls, so the
                // view always matches the current check state.
                this.ultraCalendarInfo1.Appointments.Clear();

                if (userCalendarAppointments.FreeBusyBlocks != null) {
                    foreach (FreeBusyBlock fb in userCalendarAppointments.FreeBusyBlocks.ToArray()) {
                        Appointment appt = new Appointment(fb.Start, fb.Stop);
                        // Locked appointments cannot be dragged or resized, and they carry only a
                        // color: UserColor for own calendars, FriendColor for contacts.
                        appt.Locked = true;
                        appt.Appearance.BackColor = _userDataProvider.UserDataStore.UserSettings.UserColor;
                        appt.Subject = "";
                        appt.Location = "";
                        appt.Owner = _ownerCalendars;
                        ultraCalendarInfo1.Appointments.Add(appt);
                    }
                }

                if (contactAppointments.FreeBusyBlocks != null) {
                    foreach (FreeBusyBlock fb in contactAppointments.FreeBusyBlocks.ToArray()) {
                        Appointment appt = new Appointment(fb.Start, fb.Stop);
                        appt.Appearance.BackColor = _userDataProvider.UserDataStore.UserSettings.FriendColor;
                        appt.Subject = "";
                        appt.Locked = true;
                        appt.Location = "";
                        appt.Tag = "";
                        appt.Owner = _ownerContacts;
                        ultraCalendarInfo1.Appointments.Add(appt);                        
                    }
                }

                // The intro panel shows only for users who are not registered and have no valid
                // calendar. Everyone else sees the day view, even when it is empty.
                if (!_userDataProvider.UserDataStore.User.IsRegistered() &&
                    _userDataProvider.UserDataStore.UserCalendarCollection.ValidCalendarCount < 1) {
                    this.ultraDayView1.Visible = false;
                    this.panelIntro.Visible = true;
                }
                else {
                    this.ultraDayView1.Visible = true;
                    this.panelIntro.Visible = false;
                }

            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
            finally {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Unions the blocks of every checked calendar that has block data. FreeBusyBlocks stays
        /// null when nothing is checked or nothing has data, and FixBlocksForSchedule then turns
        /// that null into an empty collection.
        /// </summary>
        private FreeBusyData GetUserCalendarBlocks() {
            FreeBusyData freeBusyData = new FreeBusyData();
            freeBusyData.DefaultStartStopTimes();
            freeBusyData.DoNotRenderEmptyData = true;
            
            foreach (ListViewItem item in listViewCalendars.CheckedItems) {
                UserCalendar calendar = (UserCalendar)item.Tag;
                if (calendar.FreeBusyBlocks != null) {
                    if (freeBusyData.FreeBusyBlocks == null) {
                        freeBusyData.FreeBusyBlocks = new FreeBusyBlockCollection();
                    }

                    if (calendar.FreeBusyBlocks == null) {
                        calendar.FreeBusyBlocks = new FreeBusyBlockCollection();
                    }

                    freeBusyData.FreeBusyBlocks = freeBusyData.FreeBusyBlocks.Union(calendar.FreeBusyBlocks);
                }
            }

            return freeBusyData;
        }

        /// <summary>
        /// Splits multi-day blocks into one piece per day. A block from Monday 22:00 to Wednesday
        /// 03:00 becomes Monday 22:00–23:59:59, Tuesday 00:00–23:59:59 and Wednesday 00:00–03:00.
        /// If Stop is exactly midnight, the last zero-length piece is skipped because start equals
        /// Stop. Blocks whose Stop date is earlier than their Start date produce nothing.
        /// </summary>
        private FreeBusyBlockCollection FixBlocksForSchedule(FreeBusyBlockCollection col) {
            FreeBusyBlockCollection newCol = new FreeBusyBlockCollection();
            if (col == null) {
                return newCol;
            }

            foreach (FreeBusyBlock block in col) {
                if (block.Start.Date == block.Stop.Date) {
                    newCol.Add(block);
                }
                else {
                    if (block.Start.Date < block.Stop.Date) {
                        DateTime start = block.Start;
                        while (start.Date < block.Stop.Date) {
                            newCol.Add(new FreeBusyBlock(start, new DateTime(start.Year, start.Month, start.Day, 23, 59, 59)));
                            start = start.AddDays(1).Date;
                        }
                        if (start != block.Stop) {
                            newCol.Add(new FreeBusyBlock(start, block.Stop));
                        }
                    }
                }
            }
            return newCol;
        }

        /// <summary>
        /// Unions the blocks of every checked contact across all pages and widens the range to
        /// cover each contributing member's RangeStart and RangeStop.
        /// </summary>
        private FreeBusyData GetContactBlocks() {

            // The range starts inverted, with start one day ahead and stop one day behind. The
            // first member with data then always replaces both ends. For example, a member
            // covering from yesterday to two weeks from now sets RangeStart and RangeStop to
            // exactly that.
            FreeBusyData returnValue = new FreeBusyData(DateTime.Now.AddDays(1), DateTime.Now.AddDays(-1));

            int nameRequestCount = 0;

            foreach (Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup barGroup in ultraExplorerBar1.Groups) {
                PageListData pageListData = (PageListData) barGroup.Tag;

                foreach (ListViewItem item in pageListData.ListControl.CheckedItems) {
                    ProfileMember member = (ProfileMember)item.Tag;
                    // Counts every checked contact, even one without data, so DoNotRenderEmptyData
                    // is false whenever any contact is checked.
                    nameRequestCount++;

                    if (member.FreeBusyBlocks != null) {

                        if (member.RangeStart < returnValue.RangeStart) {
                            returnValue.RangeStart = member.RangeStart;
                        }

                        if (member.RangeStop > returnValue.RangeStop) {
                            returnValue.RangeStop = member.RangeStop;
                        }

                        if (returnValue.FreeBusyBlocks == null) {
                            returnValue.FreeBusyBlocks = new FreeBusyBlockCollection();
                        }

                        if (member.FreeBusyBlocks == null) {
                            member.FreeBusyBlocks = new FreeBusyBlockCollection();
                        }

                        // Each member's collection passes through Clone before the union, and the
                        // union result is assigned back each time.
                        returnValue.FreeBusyBlocks = returnValue.FreeBusyBlocks.Union(
                            member.FreeBusyBlocks.Clone());
                    }
                }
            }

            returnValue.DoNotRenderEmptyData = nameRequestCount < 1;
            return returnValue;
        }

        /// <summary>
        /// Delegates used to re-enter public methods on the UI thread through Control.Invoke when
        /// they are called from another thread.
        /// </summary>
        private delegate void AttendeeAdditionRequestFormInvoker(AttendeeAdditionRequestForm form);
        private delegate void FloatInvoker(float value);
        private delegate void NoArgsInvoker();

        /// <summary>
        /// Callable from any thread. Off the UI thread it marshals to itself with Invoke, which
        /// blocks the caller until the modal request form closes. It then brings the window forward
        /// and shows the form owned by it.
        /// </summary>
        public void ShowInviteRequest(AttendeeAdditionRequestForm form) {
            if (this.InvokeRequired) {
                AttendeeAdditionRequestFormInvoker method = new AttendeeAdditionRequestFormInvoker(ShowInviteRequest);
                this.Invoke(method, form);
            }
            else {
                this.ShowApp();
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Compares the server version with the stored one. When the whole-number part of the
        /// server version is higher, for example 4.0 against 3.12, a blocking notice is shown and
        /// the app prepares for shutdown and exits. When only the fraction is higher, for example
        /// 3.15 against 3.12, an optional notice is shown once per run.
        /// </summary>
        public void ShowNewVersionForm(float serverVersion) {
            if (this.InvokeRequired == true) {
                FloatInvoker method = new FloatInvoker(ShowNewVersionForm);
                this.Invoke(method, serverVersion);
            }
            else {
                float currentVersion = (float)_userDataProvider.UserDataStore.UserSettings.Version;
                this.ShowApp();

                // if the hundredths or thousandths place has changed in the version, 
                // but the one and tens hasn't changed
                // then the user doesn't have to install but will get a message
                if (Math.Floor(serverVersion) > Math.Floor(currentVersion)) {
                    NewVersionAvailableForm newVersionAvailable = new NewVersionAvailableForm(true);
                    newVersionAvailable.ShowDialog();
                    this.PrepareForShutdown();
                    _userDataProvider.ExitApp();
                }
                else {
                    if (!_minorVersionMessageShown && serverVersion > currentVersion) {
                        NewVersionAvailableForm newVersionAvailable = new NewVersionAvailableForm(false);
                        newVersionAvailable.ShowDialog();
                        _minorVersionMessageShown = true;
                    }
                }
            }
        }

        /// <summary>
        /// Restores a minimized or hidden window to Normal, but leaves a maximized one maximized,
        /// then shows and activates it. Marshals to the UI thread when needed.
        /// </summary>
        public void ShowApp() {
            if (this.InvokeRequired) {
                this.Invoke(new NoArgsInvoker(ShowApp));
            }
            else {
                if (this.WindowState != FormWindowState.Maximized) {
                    this.WindowState = FormWindowState.Normal;
                }
                this.Show();
                this.Activate();
            }
        }

        /// <summary>
        /// True only after Load ran to the end without an exception.
        /// </summary>
        public bool Loaded {
            get {
                return _loaded;
            }
        }

        /// <summary>
        /// Hides the window without closing it, on the UI thread. The form, its lists and its
        /// subscriptions stay alive.
        /// </summary>
        public void Silence() {
            if (this.InvokeRequired) {
                this.Invoke(new NoArgsInvoker(Silence));
            }
            else {
                this.Hide();
            }
        }

        /// <summary>
        /// Configure and Remove apply to the selected calendar, so they are shown only when one is
        /// selected. Add is always available.
        /// </summary>
        private void ContextMenuCalendar_Opening(object sender, CancelEventArgs e) {
            if (this.listViewCalendars.SelectedItems.Count > 0) {
                this.toolStripSeparatorCalendarAdd.Visible = true;
                this.ContextMenuCalendarConfigure.Visible = true;
                this.ContextMenuCalendarRemove.Visible = true;
            }
            else {
                this.toolStripSeparatorCalendarAdd.Visible = false;
                this.ContextMenuCalendarConfigure.Visible = false;
                this.ContextMenuCalendarRemove.Visible = false;
            }
        }

        /// <summary>
        /// The calendar list allows single selection only, so the first selected item is the
        /// target.
        /// </summary>
        private void ContextMenuCalendarConfigure_Click(object sender, EventArgs e) {
            if (this.listViewCalendars.SelectedItems.Count > 0) {
                ListViewItem item = this.listViewCalendars.SelectedItems[0];
                ConfigureCalendar((UserCalendar)item.Tag, item);
            }
        }

        /// <summary>
        /// Raises CalendarUpdatePending and waits on the provider's calendar update before the edit
        /// dialog opens. On OK it refreshes the list item, fetches fresh blocks for the configured
        /// duration and rebuilds the schedule. The flag is cleared in finally on every path,
        /// including a cancelled dialog or an exception.
        /// </summary>
        private void ConfigureCalendar(UserCalendar calendar, ListViewItem lvi) {
            try {
                _userDataProvider.CalendarUpdatePending = true;
                _userDataProvider.WaitOnCalendarUpdateProcess(this);

                AccountEditForm accountEdit = new AccountEditForm(_userDataProvider, calendar, false);
                if (accountEdit.ShowDialog() == DialogResult.OK) {
                    this.SetCalendarListItemAttributes(calendar, lvi);
                    FreeBusyData freeBusyData = calendar.Provider.GetFreeBusyData(_userDataProvider.UserDataStore.UserSettings.CalendarUpdateDuration);
                    if (freeBusyData != null) {
                        calendar.FreeBusyBlocks = freeBusyData.FreeBusyBlocks;
                    }
                    this.InitSchedule();
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
            finally {
                _userDataProvider.CalendarUpdatePending = false;
            }
        }

        /// <summary>
        /// Called for every UI element the day view creates. For a text element inside an
        /// appointment it clears the text, so appointments show only their color. The descendant
        /// text element of the appointment is the one cleared.
        /// </summary>
        public void AfterCreateChildElements(Infragistics.Win.UIElement parent) {

            if (parent is Infragistics.Win.TextUIElement &&
                parent.GetAncestor(typeof(Infragistics.Win.UltraWinSchedule.DayView.AppointmentUIElement)) != null) {

                Infragistics.Win.UltraWinSchedule.DayView.AppointmentUIElement apptElem = 
                    (parent.GetAncestor(typeof(Infragistics.Win.UltraWinSchedule.DayView.AppointmentUIElement))) 
                    as Infragistics.Win.UltraWinSchedule.DayView.AppointmentUIElement;

                Infragistics.Win.UltraWinSchedule.Appointment appt = apptElem != null ? 
                    apptElem.GetContext(typeof(Appointment)) as Appointment : null;

                Infragistics.Win.TextUIElement textUIElem = 
                    apptElem.GetDescendant(typeof(Infragistics.Win.TextUIElement)) 
                    as Infragistics.Win.TextUIElement;

                if (appt != null) {
                    textUIElem.Text = "";
                }
            }
        }

        /// <summary>
        /// Returning false lets the day view create its default child elements, which
        /// AfterCreateChildElements then adjusts.
        /// </summary>
        public bool BeforeCreateChildElements(Infragistics.Win.UIElement parent) {
            return false;
        }

        /// <summary>
        /// The first calendar can always be added. Once a valid calendar exists,
        /// NotifyProCalendarService may show a notice, and the add is refused for users whose group
        /// trial has expired without payment, or who are not registered. After the dialog returns
        /// OK, the calendar is stored, given a new local id and fetched once, and the list,
        /// schedule and tip are refreshed.
        /// </summary>
        private void AddCalendar(object sender, EventArgs e) {
            try {
                if (_userDataProvider.UserDataStore.UserCalendarCollection.ValidCalendarCount > 0) {

                    NotifyProCalendarService();

                    if ((_userDataProvider.UserDataStore.User.IsTrialGroupsExpired() &&
                        _userDataProvider.UserDataStore.User.IsPayingGroups() == false) ||
                        (!_userDataProvider.UserDataStore.User.IsRegistered())) {
                        return;
                    }
                }

                UserCalendar newCalendar = new UserCalendar();
                // A new calendar starts with a placeholder provider object, and AccountEditForm
                // receives the calendar to set up.
                newCalendar.Provider = new CalendarProviderMissing();

                AccountEditForm accountEdit = new AccountEditForm(_userDataProvider, newCalendar, true);

                if (accountEdit.ShowDialog() == DialogResult.OK) {
                    try {
                        _userDataProvider.CalendarUpdatePending = true;
                        _userDataProvider.WaitOnCalendarUpdateProcess(this);

                        this.Cursor = Cursors.WaitCursor;
                        // A fresh GUID gives the calendar an identity before it is added to the
                        // collection and matched by IsMatch elsewhere.
                        newCalendar.LocalId = Guid.NewGuid().ToString();
                        _userDataProvider.UserDataStore.UserCalendarCollection.Add(newCalendar);
                        FreeBusyData freeBusyData = newCalendar.Provider.GetFreeBusyData(_userDataProvider.UserDataStore.UserSettings.CalendarUpdateDuration);
                        if (freeBusyData != null) {
                            freeBusyData.SnapshotDate = DateTime.Today;
                            if (freeBusyData.FreeBusyBlocks != null) {
                                newCalendar.FreeBusyBlocks = freeBusyData.FreeBusyBlocks;
                            }
                        }
                        this.InitUserCalendarList();
                        this.InitSchedule();
                        this.ShowCalendarTip();
                    }
                    catch (Exception ex) {
                        new ExceptionLogger(ex);
                    }
                    finally {
                        _userDataProvider.CalendarUpdatePending = false;
                        this.Cursor = Cursors.Default;
                    }
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// Shows the new-calendar tip until the user dismisses it. The dialog's Dismiss value is
        /// stored, so unticking it keeps the tip coming back on later adds.
        /// </summary>
        private void ShowCalendarTip() {
            if (!_userDataProvider.UserDataStore.UserSettings.DismissedCalendarTip) {
                TipForm tip = new TipForm(TipType.CalendarNew);
                tip.ShowDialog();
                _userDataProvider.UserDataStore.UserSettings.DismissedCalendarTip = tip.Dismiss;
            }
        }

        /// <summary>
        /// Same pattern as ShowCalendarTip, for the first invitation sent.
        /// </summary>
        private void ShowContactTip() {
            if (!_userDataProvider.UserDataStore.UserSettings.DismissedContactTip) {
                TipForm tip = new TipForm(TipType.ContactNew);
                tip.ShowDialog();
                _userDataProvider.UserDataStore.UserSettings.DismissedContactTip = tip.Dismiss;
            }
        }

        /// <summary>
        /// The invite link on each page carries its group in Tag, so clicking it first makes that
        /// page active. The add form then defaults to that group. Unregistered users must complete
        /// email verification or sign-in first. ProfileUpdatePending is raised before AddUser is
        /// called and cleared in finally.
        /// </summary>
        private void InviteContact(object sender, EventArgs e) {
            if (sender is LinkLabel) {
                LinkLabel label = (LinkLabel)sender;
                _activeBarGroup = GetPageForProfile((Profile)label.Tag);
            }

            try {
                if (_userDataProvider.UserDataStore.User.IsRegistered() || this.ShowVerifyEmail()) {
                    AddAttendeeForm addForm = new AddAttendeeForm(_userDataProvider, GetVisibleGroup(), null);
                    addForm.ShowDialog();

                    if (addForm.AddUser) {
                        _userDataProvider.ProfileUpdatePending = true;
                        _userDataProvider.WaitOnProfileUpdateProcess(this);
                        _userDataProvider.AttendeeUpdater.AddUser(addForm.EmailToAdd, addForm.Message, addForm.SelectedGroup, addForm.SelectedSendAsUser);
                        this.ShowContactTip();
                    }
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
            finally {
                _userDataProvider.ProfileUpdatePending = false;
            }
        }

        /// <summary>
        /// Works on the selected items of the active page only. The confirmation lists every
        /// selected contact, using the singular or plural heading, and RemoveUser is called once
        /// per contact with both the friend's address and the address they know the user by.
        /// </summary>
        private void RemoveContacts(object sender, EventArgs e) {

            ListView currentGroupList = GetVisibleListView();

            if (currentGroupList != null && currentGroupList.SelectedItems.Count > 0) {

                List<string> attendsList = new List<string>();

                foreach (ListViewItem item in currentGroupList.SelectedItems) {
                    ProfileMember attendee = (ProfileMember)item.Tag;
                    attendsList.Add(attendee.ToString());
                }

                string hdrStr = "You are about to remove the following contact:";
                if (attendsList.Count > 1) {
                    hdrStr = "You are about to remove the following contacts:";
                }

                ConfirmForm confirmForm = new ConfirmForm(hdrStr, attendsList);

                if (DialogResult.OK == confirmForm.ShowDialog()) {
                    foreach (ListViewItem item in currentGroupList.SelectedItems) {
                        ProfileMember attendee = (ProfileMember)item.Tag;
                        this._userDataProvider.AttendeeUpdater.RemoveUser(attendee.FriendEmailAddress, attendee.UserEmailAddress);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the Move submenu every time it opens, listing every non-deleted group except the
        /// active one, compared by reference. Each entry carries the target group and the active list,
        /// which MoveProvileMember needs.
        /// </summary>
        private void contactsToolStripMenuItem_DropDownOpening(object sender, EventArgs e) {

            Profile profile = GetVisibleGroup();
            ListView list = GetVisibleListView();
            
            ToolStripMenuItemContactsInviteNewContact.Enabled = this.CanShowInviteContact();
            ToolStripMenuItemContactsMoveToGroup.Enabled = this.CanShowMoveContact();
            ToolStripMenuItemContactsRemove.Enabled = this.CanShowDeleteContact();

            if (ToolStripMenuItemContactsMoveToGroup.Enabled) {
                ToolStripMenuItemContactsMoveToGroup.DropDownItems.Clear();

                if (profile != null) {
                    foreach (Profile mProfile in _userDataProvider.UserDataStore.GroupCollection.ToArray()) {
                        if (profile != mProfile && mProfile.Deleted == false) {
                            ToolStripMenuItem tsi = new ToolStripMenuItem();
                            tsi.Size = new System.Drawing.Size(199, 22);
                            tsi.Tag = new PageListData(mProfile, list);
                            tsi.Text = mProfile.Name;
                            tsi.Click += new EventHandler(MoveProvileMember);
                            ToolStripMenuItemContactsMoveToGroup.DropDownItems.Add(tsi);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Configures the contact context menu for the active list. Move and Remove appear only
        /// when items are selected, and Move lists non-deleted groups other than the list's own,
        /// sized by measured text width. Check All and Uncheck All appear when the list has items
        /// and carry the list in Tag for their handlers.
        /// </summary>
        private void ContextMenuContact_Opening(object sender, CancelEventArgs e) {
            ListView listView = GetVisibleListView();

            if (listView != null && listView.SelectedItems.Count > 0) {
                this.ContextMenuContactRemove.Visible = true;

                Profile vProfile = (Profile)listView.Tag;

                int width;
                ContextMenuContactMove.DropDownItems.Clear();

                foreach (Profile profile in _userDataProvider.UserDataStore.GroupCollection.ToArray()) {
                    if (profile != vProfile && profile.Deleted == false) {
                        width = (int) StringSize(this, profile.Name);
                        ToolStripMenuItem mitem = new ToolStripMenuItem();
                        mitem.Width = width;
                        mitem.Tag = new PageListData(profile, listView);
                        mitem.Text = profile.Name;
                        mitem.Click += new EventHandler(MoveProvileMember);
                        mitem.AutoToolTip = false;
                        ContextMenuContactMove.DropDownItems.Add(mitem);
                    }
                }

                this.toolStripSeparatorNewContact.Visible = true;
                this.ContextMenuContactMove.Visible = ContextMenuContactMove.DropDownItems.Count > 0;
            }
            else {
                this.ContextMenuContactMove.Visible = false;
                this.ContextMenuContactRemove.Visible = false;
                this.toolStripSeparatorNewContact.Visible = false;
            }

            if (listView != null && listView.Items.Count > 0) {
                this.ContextMenuContactCheckAll.Visible = true;
                this.ContextMenuContactUncheckAll.Visible = true;
                this.ContextMenuContactCheckAll.Tag = listView;
                this.ContextMenuContactUncheckAll.Tag = listView;
                this.toolStripSeparatorCheckAll.Visible = true;
            }
            else {
                this.ContextMenuContactCheckAll.Visible = false;
                this.ContextMenuContactUncheckAll.Visible = false;
                this.toolStripSeparatorCheckAll.Visible = false;
            }
        }

        /// <summary>
        /// Both submenus are cleared and rebuilt on each opening. Every non-deleted calendar gets a
        /// Remove entry and a Configure entry tagged with the calendar. Each parent item is
        /// disabled when its submenu ends up empty.
        /// </summary>
        private void calendarsToolStripMenuItem_DropDownOpening(object sender, EventArgs e) {
            this.ToolStripMenuItemCalendarsConfigure.DropDownItems.Clear();
            this.ToolStripMenuItemCalendarsRemove.DropDownItems.Clear();

            foreach (UserCalendar calendar in _userDataProvider.UserDataStore.UserCalendarCollection.ToArray()) {
                if (!calendar.Deleted) {
                    int width = (int) StringSize(this, calendar.CalendarName);

                    ToolStripButton tsi = new ToolStripButton();
                    tsi.Text = calendar.CalendarName;
                    tsi.Tag = calendar;
                    // This binds the DeleteCalendar(object, EventArgs) overload, which finds the
                    // matching list item and passes it to the other overload. The Configure
                    // entries use ConfigureCalendar the same way.
                    tsi.Click += new EventHandler(DeleteCalendar);
                    tsi.Width = width;
                    tsi.AutoToolTip = false;
                    ToolStripMenuItemCalendarsRemove.DropDownItems.Add(tsi);

                    tsi = new ToolStripButton();
                    tsi.Text = calendar.CalendarName;
                    tsi.Tag = calendar;
                    tsi.Click += new EventHandler(ConfigureCalendar);
                    tsi.AutoToolTip = false;
                    tsi.Width = width;
                    ToolStripMenuItemCalendarsConfigure.DropDownItems.Add(tsi);
                }
            }

            this.ToolStripMenuItemCalendarsConfigure.Enabled = this.ToolStripMenuItemCalendarsConfigure.DropDownItems.Count > 0;
            this.ToolStripMenuItemCalendarsRemove.Enabled = this.ToolStripMenuItemCalendarsRemove.DropDownItems.Count > 0;
        }

        /// <summary>
        /// Uses the single selected item, like the Configure handler.
        /// </summary>
        private void ContextMenuCalendarRemove_Click(object sender, EventArgs e) {
            if (this.listViewCalendars.SelectedItems.Count > 0) {
                ListViewItem item = this.listViewCalendars.SelectedItems[0];
                DeleteCalendar((UserCalendar)item.Tag, item);
            }
        }

        /// <summary>
        /// Lists every non-deleted group except the default one under both Configure and Remove,
        /// because the default group is never offered for editing or removal. Enabled states come
        /// from the registration-based Can* checks.
        /// </summary>
        private void groupsToolStripMenuItem_DropDownOpening(object sender, EventArgs e) {
            
            this.ToolStripMenuItemGroupsConfigure.Enabled = this.CanShowConfigureGroup();
            this.ToolStripMenuItemGroupsNewGroup.Enabled = this.CanShowNewGroup();
            this.ToolStripMenuItemGroupsRemove.Enabled = this.CanShowRemoveGroup();

            this.ToolStripMenuItemGroupsConfigure.DropDownItems.Clear();
            this.ToolStripMenuItemGroupsRemove.DropDownItems.Clear();

            foreach (Profile group in _userDataProvider.UserDataStore.GroupCollection.ToArray()) {
                if (!group.Deleted && !group.IsDefault) {
                    ToolStripMenuItem menuItem = new ToolStripMenuItem();
                    menuItem.Size = new System.Drawing.Size(199, 22);
                    menuItem.Tag = group;
                    menuItem.Text = group.Name;
                    menuItem.Click += new EventHandler(ConfigureGroup);
                    this.ToolStripMenuItemGroupsConfigure.DropDownItems.Add(menuItem);

                    menuItem = new ToolStripMenuItem();
                    menuItem.Size = new System.Drawing.Size(199, 22);
                    menuItem.Tag = group;
                    menuItem.Text = group.Name;
                    menuItem.Click += new EventHandler(RemoveGroup);
                    this.ToolStripMenuItemGroupsRemove.DropDownItems.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Creates a group with the next client id and a default time zone. GroupForm's result
        /// picks the path: OK adds the group, rebuilds the pages and activates the new page; Cancel
        /// leaves nothing added; Abort opens the full GroupConfigForm, and the group is added only
        /// if that returns OK. ProfileUpdatePending is raised before the dialog and cleared in
        /// finally.
        /// </summary>
        private void NewGroup(object sender, EventArgs e) {
            try {
                Profile group = new Profile(_userDataProvider.LocalDataStorage.DataStore.GroupCollection.NextClientGroupId());
                group.DefualtTimeZoneInfo();

                GroupForm groupForm = new GroupForm(_userDataProvider, group);

                _userDataProvider.ProfileUpdatePending = true;
                DialogResult dlgResult = groupForm.ShowDialog();
                if (dlgResult == DialogResult.OK) {
                    _userDataProvider.WaitOnProfileUpdateProcess(this);
                    _userDataProvider.UserDataStore.GroupCollection.Add(group);
                    this.InitGroupNav();

                    Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup barGroup =
                        this.GetPageForProfile(group);

                    if (barGroup != null) {
                        barGroup.Active = true;
                    }
                }
                else {
                    if (dlgResult == DialogResult.Cancel) {
                        return;
                    }
                    else {
                        if (dlgResult == DialogResult.Abort) {
                            GroupConfigForm groupConfigForm = new GroupConfigForm(_userDataProvider, group, true, ultraCalendarLook1);
                            if (groupConfigForm.ShowDialog() == DialogResult.OK) {
                                _userDataProvider.UserDataStore.GroupCollection.Add(group);
                                this.InitGroupNav();
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
            finally {
                _userDataProvider.ProfileUpdatePending = false;
            }
        }

        /// <summary>
        /// Basic groups go through GroupForm, with the same OK, Cancel and Abort paths as NewGroup,
        /// and Abort escalates to the full config form. Other groups open GroupConfigForm directly.
        /// The pages are rebuilt after any OK so renamed or changed groups show at once.
        /// </summary>
        private void ConfigureGroup(object sender, EventArgs e) {
            try {
                _userDataProvider.ProfileUpdatePending = true;
                _userDataProvider.WaitOnProfileUpdateProcess(this);

                ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
                Profile group = (Profile)menuItem.Tag;

                if (group.IsBasic == true) {
                    GroupForm groupForm = new GroupForm(_userDataProvider, group);

                    DialogResult dlgResult = groupForm.ShowDialog();
                    if (dlgResult == DialogResult.OK) {
                        this.InitGroupNav();
                    }
                    else {
                        if (dlgResult == DialogResult.Cancel) {
                            return;
                        }
                        else {
                            if (dlgResult == DialogResult.Abort) {
                                GroupConfigForm groupConfigForm = new GroupConfigForm(_userDataProvider, group, true, ultraCalendarLook1);
                                if (groupConfigForm.ShowDialog() == DialogResult.OK) {
                                    this.InitGroupNav();
                                }
                            }
                        }
                    }
                }
                else {
                    GroupConfigForm groupConfigForm = new GroupConfigForm(_userDataProvider, group, false, ultraCalendarLook1);
                    if (groupConfigForm.ShowDialog() == DialogResult.OK) {
                        this.InitGroupNav();
                    }
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
            finally {
                _userDataProvider.ProfileUpdatePending = false;
            }
        }

        /// <summary>
        /// Asks for confirmation naming the group, then passes the group to the updater's
        /// RemoveGroup. A cancelled confirmation changes nothing.
        /// </summary>
        private void RemoveGroup(object sender, EventArgs e) {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            Profile group = (Profile)menuItem.Tag;
            if (group != null) {
                string hdrStr = "You are about to remove the following group:";
                List<string> groupsList = new List<string>();
                groupsList.Add(group.Name);
                ConfirmForm confirmForm = new ConfirmForm(hdrStr, groupsList);
                if (confirmForm.ShowDialog() == DialogResult.OK) {
                    this._userDataProvider.AttendeeUpdater.RemoveGroup(group);
                }
            }
        }

        /// <summary>
        /// If the browser cannot be started, the bare catch swallows the error and shows a message
        /// form instead.
        /// </summary>
        private void ShowSupport(object sender, EventArgs e) {
            try {
                System.Diagnostics.Process.Start(Constants.PROFILE_SUPPORT_URL);
            }
            catch {
                MessageForm form = new MessageForm(Constants.CANNOT_OPEN_BROWSER);
                form.ShowDialog();
            }
        }

        private void ShowVerifyEmail(object sender, EventArgs e) {
            this.ShowVerifyEmail();
        }

        /// <summary>
        /// Runs pre-registration. An Abort result switches to sign-in, and RegistrationForm's Abort
        /// switches back here, so the user can move between the two dialogs. Only a successful
        /// sign-in makes the chain return true.
        /// </summary>
        public bool ShowVerifyEmail() {
            PreRegistration preRegistration = new PreRegistration(_userDataProvider);
            DialogResult result = preRegistration.ShowDialog();
            if (result == DialogResult.Abort) {
                return this.ShowSignIn();
            }
            return false;
        }

        /// <summary>
        /// On OK, pulls calendars, email and profile from the server and updates the sign-in UI,
        /// then returns true. Abort goes to email verification. Any other result, or an exception,
        /// returns false.
        /// </summary>
        public bool ShowSignIn() {
            try {
                RegistrationForm registrationForm = new RegistrationForm(_userDataProvider);
                DialogResult result = registrationForm.ShowDialog();

                if (result == DialogResult.OK) {
                    this.GetDataFromServer();
                    this.InitSignInOut();
                    return true;
                }
                else {
                    if (result == DialogResult.Abort) {
                        return this.ShowVerifyEmail();
                    }
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
            return false;
        }

        /// <summary>
        /// Calls the updater for calendars, email and profile, in that order, under a wait cursor.
        /// A failure in one call skips the ones after it and is logged.
        /// </summary>
        private void GetDataFromServer() {
            try {
                this.Cursor = Cursors.WaitCursor;
                _userDataProvider.AttendeeUpdater.UpdateUserCalendars();
                _userDataProvider.AttendeeUpdater.UpdateUserEmail();
                _userDataProvider.AttendeeUpdater.UpdateProfile();
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
            finally {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Opens the availability email form for the active group, or the default group when no
        /// page is active.
        /// </summary>
        private void ShowSendEmail(object sender, EventArgs e) {
            Profile group = GetVisibleGroup();
            EmailAvailabilityForm emailAvailabilityForm = new EmailAvailabilityForm(_userDataProvider, group, "");
            emailAvailabilityForm.ShowDialog();
        }

        /// <summary>
        /// Items that need an account are enabled only for registered users. Both exit items and
        /// their separator are hidden entirely for unregistered users.
        /// </summary>
        private void toolsToolStripMenuItem_DropDownOpening(object sender, EventArgs e) {
            bool isRegistered = _userDataProvider.UserDataStore.User.IsRegistered();

            this.ToolStripMenuItemToolsAccountStatus.Enabled = isRegistered;
            this.ToolStripMenuItemEmailAccounts.Enabled = isRegistered;
            this.ToolStripMenuItemSendEmail.Enabled = isRegistered;
            this.toolStripSeparatorExit.Visible = isRegistered;
            this.exitAndSignOutToolStripMenuItem.Visible = isRegistered;
            this.exitToolStripMenuItem.Visible = isRegistered;
        }

        /// <summary>
        /// Copies TopMost so the About box is not hidden behind the main window when it is topmost.
        /// </summary>
        private void ShowAbout(object sender, EventArgs e) {
            AboutForm aboutForm = new AboutForm(_userDataProvider);
            aboutForm.TopMost = this.TopMost;
            aboutForm.ShowDialog();
        }

        private void ShowStatus(object sender, EventArgs e) {
            AccountStatusForm statusForm = new AccountStatusForm(_userDataProvider);
            statusForm.ShowDialog();
        }

        private void ShowEmailAccounts(object sender, EventArgs e) {
            try {
                EmailAliasListForm emailAccountsForm = new EmailAliasListForm(_userDataProvider);
                emailAccountsForm.ShowDialog();
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// Settings such as colors, work days and time scale feed InitSchedule, so only an OK
        /// rebuilds the schedule.
        /// </summary>
        private void ShowOptions(object sender, EventArgs e) {
            OptionsForm options = new OptionsForm(_userDataProvider);

            if (options.ShowDialog() == DialogResult.OK) {
                this.InitSchedule();
            }
        }

        /// <summary>
        /// After confirmation, marks the user as not validated, clears the stored password, resets
        /// the data store, saves layout and stops the worker through PrepareForShutdown, and exits
        /// the application. PrepareForShutdown sets _systemRestart, so FormClosing does not cancel
        /// the exit.
        /// </summary>
        private void SignOut(object sender, EventArgs e) {
            string hdrStr = "You are about to sign out of ZalbeZa:";

            List<string> dataList = new List<string>();
            dataList.Add("All open ZalbeZa windows will be closed");
            dataList.Add("Your availability will no longer be published");
            dataList.Add("You will need to Sign In the next time you start ZalbeZa.");

            ConfirmForm confirmForm = new ConfirmForm(hdrStr, dataList);
            if (confirmForm.ShowDialog() == DialogResult.OK) {
                _userDataProvider.UserDataStore.User.Validated = false;
                _userDataProvider.UserDataStore.User.Password = "";
                _userDataProvider.UserDataStore.Reset();
                this.PrepareForShutdown();
                Application.Exit(); 
            }
        }

        private void SignIn(object sender, EventArgs e) {
            this.ShowSignIn();
        }

        /// <summary>
        /// Checks run in order and the first match shows its message and returns true: unregistered
        /// with a calendar already present; calendar-merge trial expired without payment; trial not
        /// started with no intro shown yet; trial running with no intro shown yet. The last two set
        /// DisplayedProCalendarIntroWarning, so each intro appears once. Otherwise it returns
        /// false.
        /// </summary>
        public bool NotifyProCalendarService() {
            if (_userDataProvider.UserDataStore.User.IsRegistered() == false &&
                _userDataProvider.UserDataStore.UserCalendarCollection.ValidCalendarCount > 0) {
                MessageForm form = new MessageForm("Multiple calendars is a feature of ZalbeZa Pro.\n\nTo use this feature you must first sign in.");
                form.ShowDialog();
                return true;
            }

            if (_userDataProvider.UserDataStore.User.IsTrialCalendarMergeExpired() &&
                _userDataProvider.UserDataStore.User.IsPayingCalendarMerge() == false) {
                MessageForm form = new MessageForm("Multiple calendars is a feature of ZalbeZa Pro.\n\n" +
                    "Your free trial of ZalbeZa Pro has expired.\nTo subscribe, visit www.calendar-service.example.");
                form.ShowDialog();
                return true;
            }

            if (_userDataProvider.UserDataStore.User.IsTrialCalendarMergeNotStarted() && 
                _userDataProvider.UserDataStore.UserSettings.DisplayedProCalendarIntroWarning == false) {
                MessageForm form = new MessageForm("Multiple calendars is a feature of ZalbeZa Pro.\n\n" +
                    "Click OK to start your free trial.\nTo subscribe to ZalbeZa Pro, visit www.calendar-service.example.");
                form.ShowDialog();
                _userDataProvider.UserDataStore.UserSettings.DisplayedProCalendarIntroWarning = true;
                return true;
            }

            if (_userDataProvider.UserDataStore.User.IsTrialCalendarMerge() &&
                _userDataProvider.UserDataStore.UserSettings.DisplayedProCalendarIntroWarning == false) {
                MessageForm form = new MessageForm("Multiple calendars is a feature of ZalbeZa Pro.\n\n" +
                    "You are currently receiving this feature as part of the free trial period.\nTo subscribe to ZalbeZa Pro, visit www.calendar-service.example.");
                form.ShowDialog();
                _userDataProvider.UserDataStore.UserSettings.DisplayedProCalendarIntroWarning = true;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Group of the page the user last touched, or the default profile from local storage when
        /// none has been touched yet.
        /// </summary>
        public Profile GetVisibleGroup() {
            if (_activeBarGroup != null) {
                PageListData pageListData = (PageListData)_activeBarGroup.Tag;
                return pageListData.Group;
            }
            else {
                return _userDataProvider.LocalDataStorage.DataStore.GroupCollection.GetDefualtProfile();
            }
        }

        /// <summary>
        /// List of the last touched page, or null when none has been touched. Callers check for
        /// null before using it.
        /// </summary>
        public ListView GetVisibleListView() {
            if (_activeBarGroup != null) {
                PageListData pageListData = (PageListData) _activeBarGroup.Tag;
                return pageListData.ListControl;
            }
            return null;
        }

        private bool CanShowInviteContact() {
            return true;
        }

        /// <summary>
        /// True only for registered users who have at least one non-deleted, non-default group,
        /// since the default group is never configurable.
        /// </summary>
        private bool CanShowConfigureGroup() {
            bool isReg = _userDataProvider.UserDataStore.User.IsRegistered();

            if (isReg == true) {
                foreach (Profile group in _userDataProvider.UserDataStore.GroupCollection.ToArray()) {
                    if (group.IsDefault == false && group.Deleted == false) {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool CanShowNewGroup() {
            return _userDataProvider.UserDataStore.User.IsRegistered();
        }

        /// <summary>
        /// Removal has the same preconditions as configuration.
        /// </summary>
        private bool CanShowRemoveGroup() {
            return CanShowConfigureGroup();
        }

        private bool CanShowDeleteContact() {
            return IsAnyContactSelected();
        }

        private bool CanShowMoveContact() {
            return IsAnyContactSelected();
        }

        /// <summary>
        /// Delete and Move both need at least one selected item in the active page's list.
        /// </summary>
        private bool IsAnyContactSelected() {
            ListView list = GetVisibleListView();

            return list != null && list.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Moves each selected contact of the tagged list to the tagged group through the updater.
        /// Each item is unchecked first, which rebuilds the schedule through ItemChecked and
        /// removes that contact's blocks. ProfileUpdatePending is held throughout and cleared in
        /// finally.
        /// </summary>
        private void MoveProvileMember(object sender, EventArgs e) {
            try {
                _userDataProvider.ProfileUpdatePending = true;
                _userDataProvider.WaitOnProfileUpdateProcess(this);

                ToolStripMenuItem item = (ToolStripMenuItem)sender;
                PageListData pageListData = (PageListData)item.Tag;
                ListView list = pageListData.ListControl;

                foreach (ListViewItem lvi in list.SelectedItems) {
                    lvi.Checked = false;
                    _userDataProvider.AttendeeUpdater.SetMembersProfile(pageListData.Group, (ProfileMember)lvi.Tag);
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
            finally {
                _userDataProvider.ProfileUpdatePending = false;
            }
        }

        /// <summary>
        /// Measures text in the control's font with a typographic format, so no padding is added,
        /// wrapping at 500 pixels. The width is used to size dynamic menu entries.
        /// </summary>
        private float StringSize(Control control, string str) {
            using (Graphics g = Graphics.FromHwnd(control.Handle)) {
                StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
                SizeF size = g.MeasureString(str, control.Font, 500, sf);
                return size.Width;
            }
        }

        /// <summary>
        /// Menu entries carry only the calendar, so the matching list item is found by IsMatch
        /// before the confirming overload runs. Without a match, nothing happens.
        /// </summary>
        private void DeleteCalendar(object sender, EventArgs e) {
            try {
                ToolStripButton button = (ToolStripButton)sender;
                UserCalendar calendar = (UserCalendar)button.Tag;

                foreach (ListViewItem item in this.listViewCalendars.Items) {
                    UserCalendar lVwCalendar = (UserCalendar)item.Tag;
                    if (calendar.IsMatch(lVwCalendar)) {
                        this.DeleteCalendar(calendar, item);
                        break;
                    }
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// After confirmation, marks the calendar Deleted rather than removing it from the
        /// collection, removes its list item and rebuilds the list and schedule. The rebuild
        /// through ClearDeletedCalendarsFromList drops any other item tied to the same calendar.
        /// CalendarUpdatePending is raised before the wait and cleared in finally.
        /// </summary>
        private void DeleteCalendar(UserCalendar calendar, ListViewItem lvi) {
            try {
                string hdrStr = "You are about to remove the following calendar:";
                List<string> calendarList = new List<string>();
                calendarList.Add(calendar.CalendarName);
                ConfirmForm confirmForm = new ConfirmForm(hdrStr, calendarList);
                if (DialogResult.OK == confirmForm.ShowDialog()) {
                    if (calendar != null) {
                        _userDataProvider.CalendarUpdatePending = true;
                        _userDataProvider.WaitOnCalendarUpdateProcess(this);
                        calendar.Deleted = true;
                        this.listViewCalendars.Items.Remove(lvi);
                        this.InitUserCalendarList();
                        this.InitSchedule();
                    }
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
            finally {
                _userDataProvider.CalendarUpdatePending = false;
            }
        }

        /// <summary>
        /// Like the DeleteCalendar menu handler, this locates the list item by IsMatch and passes
        /// it on so the item's text and icon can be refreshed after editing.
        /// </summary>
        private void ConfigureCalendar(object sender, EventArgs e) {
            try {
                ToolStripButton button = (ToolStripButton)sender;
                UserCalendar calendar = (UserCalendar)button.Tag;

                foreach (ListViewItem item in this.listViewCalendars.Items) {
                    UserCalendar lVwCalendar = (UserCalendar)item.Tag;
                    if (calendar.IsMatch(lVwCalendar)) {
                        this.ConfigureCalendar(calendar, item);
                        break;
                    }
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// Returns the page whose group IsMatch the profile. Pages without a Tag are skipped, and
        /// null is returned when none matches, for instance for a group not yet added to the bar.
        /// </summary>
        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup GetPageForProfile(Profile profile) {
            foreach (Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup page in ultraExplorerBar1.Groups) {
                if (page.Tag != null) {
                    PageListData pageData = (PageListData)page.Tag;
                    Profile gProfile = pageData.Group;
                    if (gProfile.IsMatch(profile)) {
                        return page;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Decides which members appear in group lists. Accepted, normal, pending outgoing,
        /// rejected-by-them and removed-by-them contacts are shown. Ignored, rejected-by-user,
        /// incoming-request and deleted ones, and any unlisted status, are hidden.
        /// </summary>
        private bool CanShowAttendee(ProfileMember attendee) {
            switch (attendee.RelationshipStatus) {
                case RelationshipStatus.AddAccepted:
                case RelationshipStatus.ReceiveRejection:
                case RelationshipStatus.SendRequest:
                case RelationshipStatus.Normal:
                case RelationshipStatus.FriendDeleted:
                case RelationshipStatus.SendRequestAck:
                    return true;
                case RelationshipStatus.AddIgnored:
                case RelationshipStatus.SendRejection:
                case RelationshipStatus.ReceiveRequest:
                case RelationshipStatus.Deleted:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each page holds one invite panel, found by its fixed name and created on first use. It
        /// is moved to the given offset and brought to the front so the list's fill area does not
        /// cover it.
        /// </summary>
        private void ShowOrHideContactPagePanel(Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup page, int height) {
            PageListData pageListData = (PageListData)page.Tag;
            Panel panel = GetPanelFromPage(page);
            if (panel == null) {
                panel = GetAddContactPanel(pageListData.Group);
                page.Container.Controls.Add(panel);
            }
            panel.BringToFront();
            panel.Top = height;
        }
        
        /// <summary>
        /// Relies on the Name that GetAddContactPanel assigns. Renaming one without the other would
        /// add a new panel on every refresh.
        /// </summary>
        private Panel GetPanelFromPage(Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup page) {
            foreach (Control ctrl in page.Container.Controls) {
                if (ctrl.Name == "PanelInviteContact") {
                    return (Panel)ctrl;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the invite link panel for one group. The label's Tag holds the group, so
        /// InviteContact can activate that group's page before opening the add form.
        /// </summary>
        private Panel GetAddContactPanel(Profile group) {
            LinkLabel label = new LinkLabel();
            label.AutoSize = true;
            label.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            label.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            label.LinkColor = Color.DarkBlue;
            label.Location = new System.Drawing.Point(1, 0);
            label.Size = new System.Drawing.Size(172, 16);
            label.TabIndex = 2;
            label.TabStop = true;
            label.Text = "Click to invite a contact";
            label.Click += new EventHandler(InviteContact);
            label.Tag = group;

            Panel panel = new System.Windows.Forms.Panel();
            panel.BackColor = System.Drawing.Color.White;
            panel.Controls.Add(label);
            panel.Location = new System.Drawing.Point(0, 0);
            panel.Size = new System.Drawing.Size(218, 16);
            panel.TabIndex = 4;
            panel.Name = "PanelInviteContact";
            return panel;
        }

        /// <summary>
        /// Keeps exactly one item per member, matched by both email addresses regardless of case.
        /// The first match is refreshed, later duplicates are removed after the loop, and a new
        /// item is added when none matches. A null list does nothing.
        /// </summary>
        private void UpdateProfileMemberInList(ProfileMember member, ListView list) {
            bool foundFirstOne = false;
            List<ListViewItem> removeList = new List<ListViewItem>();

            if (list != null) {
                foreach (ListViewItem item in list.Items) {
                    if (item.Tag != null) {
                        ProfileMember itemMember = (ProfileMember)item.Tag;

                        if (foundFirstOne == false) {
                            if (MatchingMembers(itemMember, member)) {
                                this.SetProfileMemberListItemAttributes(member, item);
                                foundFirstOne = true;
                            }
                        }
                        else {
                            if (MatchingMembers(itemMember, member)) {
                                removeList.Add(item);
                            }
                        }
                    }
                }
                if (foundFirstOne == false) {
                    ListViewItem newItem = new ListViewItem();
                    this.SetProfileMemberListItemAttributes(member, newItem);
                    list.Items.Add(newItem);
                }
            }

            foreach (ListViewItem item in removeList) {
                list.Items.Remove(item);
            }
        }

        /// <summary>
        /// Removes every item whose member matches by both addresses, case-insensitively. Removal
        /// happens after the enumeration.
        /// </summary>
        private void RemoveProfileMemberInList(ProfileMember member, ListView list) {
            List<ListViewItem> removeList = new List<ListViewItem>();
            if (list != null) {
                foreach (ListViewItem item in list.Items) {
                    if (item.Tag != null) {
                        ProfileMember itemMember = (ProfileMember)item.Tag;
                        if (MatchingMembers(itemMember, member)) {
                            removeList.Add(item);
                        }
                    }
                }
            }
            foreach (ListViewItem item in removeList) {
                list.Items.Remove(item);
            }
        }

        /// <summary>
        /// Two members are the same when both the user address and the friend address agree after
        /// lower-casing. For example, two entries with the same addresses that differ only in
        /// letter case count as one.
        /// </summary>
        private bool MatchingMembers(ProfileMember p1, ProfileMember p2) {
            if (p1.UserEmailAddress.ToLower() == p2.UserEmailAddress.ToLower() &&
                p1.FriendEmailAddress.ToLower() == p2.FriendEmailAddress.ToLower()) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Signature used to marshal attendee events back onto the UI thread.
        /// </summary>
        private delegate void AttendeeEventInvoker(object sender, AttendeeEventArgs e);

        /// <summary>
        /// Updater events may arrive on another thread, so the handler re-invokes itself through
        /// Invoke, which blocks until the UI thread has run it. On the UI thread it calls
        /// GetGroupForAttendee and rebuilds the pages and the schedule. The update and delete
        /// handlers below follow the same steps.
        /// </summary>
        private void AttendeeAdded(object sender, AttendeeEventArgs e) {
            if (this.InvokeRequired) {
                AttendeeEventInvoker method = new AttendeeEventInvoker(AttendeeAdded);
                this.Invoke(method, sender, e);
            }
            else {
                _userDataProvider.AttendeeUpdater.GetGroupForAttendee(e.Attendee);
                this.InitGroupNav();
                this.InitSchedule();
            }
        }

        private void AttendeeUpdated(object sender, AttendeeEventArgs e) {
            if (this.InvokeRequired) {
                AttendeeEventInvoker method = new AttendeeEventInvoker(AttendeeUpdated);
                this.Invoke(method, sender, e);
            }
            else {
                this._userDataProvider.AttendeeUpdater.GetGroupForAttendee(e.Attendee);
                this.InitGroupNav();
                this.InitSchedule();
            }
        }

        private void AttendeeDeleted(object sender, AttendeeEventArgs e) {
            if (this.InvokeRequired) {
                AttendeeEventInvoker method = new AttendeeEventInvoker(AttendeeDeleted);
                this.Invoke(method, sender, e);
            }
            else {
                this._userDataProvider.AttendeeUpdater.GetGroupForAttendee(e.Attendee);
                this.InitGroupNav();
                this.InitSchedule();
            }
        }

        private delegate void EventArgsEventInvoker(object sender, EventArgs e);
        /// <summary>
        /// Shows one rejection dialog for each member in any group whose status is
        /// ReceiveRejection, and acknowledges each one through AckRejection. A second event
        /// arriving while a dialog is open is ignored through _rejectFormShowing.
        /// </summary>
        private void RequestRejected(object sender, EventArgs e) {
            if (this.InvokeRequired) {
                EventArgsEventInvoker method = new EventArgsEventInvoker(RequestRejected);
                this.Invoke(method, sender, e);
            }
            else {
                if (!_rejectFormShowing) {
                    try {
                        _rejectFormShowing = true;
                        foreach (Profile group in _userDataProvider.UserDataStore.GroupCollection.ToArray()) {
                            foreach (ProfileMember member in group.ProfileMembers.ToArray()) {
                                if (member.RelationshipStatus == RelationshipStatus.ReceiveRejection) {
                                    AttendeeRejectedForm attendeeRejected = new AttendeeRejectedForm(member);
                                    attendeeRejected.ShowDialog();
                                    this._userDataProvider.AttendeeUpdater.AckRejection(member);
                                }
                            }
                        }
                    }
                    catch (Exception ex) {
                        new ExceptionLogger(ex);
                    }
                    finally {
                        _rejectFormShowing = false;
                    }
                }
            }
        }

        private delegate void GroupProfileEventInvoker(object sender, GroupProfileEventArgs e);
            
        /// <summary>
        /// Group add, update and delete all come down to rebuilding the pages. InitGroupNav adds,
        /// refreshes or removes pages to match the collection.
        /// </summary>
        private void GroupAdded(object sender, GroupProfileEventArgs e) {
            if (this.InvokeRequired) {
                GroupProfileEventInvoker method = new GroupProfileEventInvoker(GroupAdded);
                this.Invoke(method, sender, e);
            }
            else {
                this.InitGroupNav();
            }
        }

        private void GroupUpdated(object sender, GroupProfileEventArgs e) {
            if (this.InvokeRequired) {
                GroupProfileEventInvoker method = new GroupProfileEventInvoker(GroupUpdated);
                this.Invoke(method, sender, e);
            }
            else {
                this.InitGroupNav();
            }
        }

        /// <summary>
        /// Unlike its siblings, the whole handler, including the Invoke call, sits inside a try, so
        /// a failure on either thread is logged here instead of reaching the updater.
        /// </summary>
        private void GroupProfileDeleted(object sender, GroupProfileEventArgs e) {
            try {
                if (this.InvokeRequired) {
                    GroupProfileEventInvoker method = new GroupProfileEventInvoker(GroupProfileDeleted);
                    this.Invoke(method, sender, e);
                }
                else {
                    this.InitGroupNav();
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// After a data reset everything is rebuilt: calendars, group pages, then the schedule,
        /// which reads both. If the reset left the user unregistered, the sign-in dialog opens at
        /// once.
        /// </summary>
        private void DataReset(object sender, EventArgs e) {
            if (this.InvokeRequired) {
                EventArgsEventInvoker method = new EventArgsEventInvoker(DataReset);
                this.Invoke(method, sender, e);
            }
            else {
                this.InitUserCalendarList();
                this.InitGroupNav();
                this.InitSchedule();
                if (_userDataProvider.LocalDataStorage.DataStore.User.IsRegistered() == false) {
                    this.ShowSignIn();
                }
            }
        }

        /// <summary>
        /// Refreshes the calendar list and schedule when background calendar data changes,
        /// marshalling to the UI thread first.
        /// </summary>
        private void CalendarUpdated(object sender, EventArgs e) {
            if (this.InvokeRequired) {
                EventArgsEventInvoker method = new EventArgsEventInvoker(CalendarUpdated);
                this.Invoke(method, sender, e);
            }
            else {
                this.InitUserCalendarList();
                this.InitSchedule();
            }
        }

        /// <summary>
        /// The base handler runs first. When message 0x11 arrives, the restart flag is set before
        /// Close, so FormClosing lets the window actually close instead of hiding it.
        /// </summary>
        protected override void WndProc(ref Message m) {
            base.WndProc(ref m);
            if (m.Msg == 0x11) {
                _systemRestart = true;
                this.Close();
            }
        }

        /// <summary>
        /// Saves dock layout and window geometry, sets _systemRestart so the coming close is not
        /// cancelled, and stops the worker thread. Callers then exit the application. Errors are
        /// logged so shutdown still proceeds.
        /// </summary>
        public void PrepareForShutdown() {
            try {
                this.SaveDockSettings();
                this.SaveLocation();
                _systemRestart = true;
                _userDataProvider.ZalbeZaWorkerThread.Kill();
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// Returning false leaves the message to be dispatched normally after the restart flag is
        /// set and Close is called.
        /// </summary>
        public bool PreFilterMessage(ref Message m) {
            if (m.Msg == 0x11) {
                _systemRestart = true;
                this.Close();
            }
            return false;
        }
        
        /// <summary>
        /// Closing the window from its close box only hides it, and the app keeps running. The
        /// close goes through only once _systemRestart has been set by a shutdown path.
        /// </summary>
        private void AppForm_FormClosing(object sender, FormClosingEventArgs e) {
            if (!_systemRestart) {
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// Housekeeping on each tick: a one-time automatic sign-in prompt for users who signed in
        /// before but are no longer registered, the title status, the invalid-calendar tip and a
        /// restart of background processing if needed. Errors are logged, and the next tick still
        /// runs.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e) {
            try {
                if (!_registrationFormShown) {
                    if (!_userDataProvider.UserDataStore.User.IsRegistered() &&
                        _userDataProvider.UserDataStore.UserSettings.HasSignedIn) {
                        _registrationFormShown = true;
                        this.ShowSignIn();
                    }
                }

                this.SetStatus();
                this.ShowInvalidCalendarTip();

                _userDataProvider.RestartProcessingIfNeeded();

            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
            // The first tick comes after the designer's default interval. From then on the timer
            // runs every 5 seconds.
            timer1.Interval = 5000;
        }

        /// <summary>
        /// Shows the tip only when at least one calendar exists and every non-deleted calendar is
        /// NotConfigured. The first configured calendar found ends the check. Once shown, it stays
        /// hidden for the rest of the run, and Dismiss decides whether it is hidden permanently.
        /// </summary>
        private void ShowInvalidCalendarTip() {
            if (!_shownInvalidCalendarTipThisSession &&
                !_userDataProvider.UserDataStore.UserSettings.DismissedInvalidCalendarTip) {

                int calCount = 0;
                foreach (UserCalendar calendar in _userDataProvider.UserDataStore.UserCalendarCollection.ToArray()) {
                    if (!calendar.Deleted) {
                        calCount++;
                        if (calendar.Type != ProviderType.NotConfigured) {
                            return;
                        }
                    }
                }

                if (calCount > 0) {
                    _shownInvalidCalendarTipThisSession = true;
                    TipForm tip = new TipForm(TipType.CalendarInvaid);
                    tip.ShowDialog();
                    _userDataProvider.UserDataStore.UserSettings.DismissedInvalidCalendarTip = tip.Dismiss;
                }
            }
        }

        /// <summary>
        /// The title shows registration and service state: not signed in, offline, or plain when
        /// the service is reachable.
        /// </summary>
        private void SetStatus() {
            
            if (!_userDataProvider.UserDataStore.User.IsRegistered()) {
                this.Text = "ZalbeZa  (not signed In)";
            }
            else {
                if (_userDataProvider.IsZalbeZaServiceUp) {
                    this.Text = "ZalbeZa";
                }
                else {
                    this.Text = "ZalbeZa  (off-line)";
                }
            }
        }

        /// <summary>
        /// Renders a contact tooltip as a bitmap. A name header and rule are followed by optional
        /// status, email, known-as, next-availability and validity lines, and then, for contacts
        /// whose schedule is shown, two half-day clock images with captions. On error it logs and
        /// returns whatever bitmap exists, possibly null.
        /// </summary>
        private Image GetToolTipImage(ProfileMember contact) {
            DateTime now = DateTime.Now;
            bool am = now.Hour < 12;
            bool showSchedule = true;
            string nameLine = null;
            string statusLine = null;
            string emailLine = null;
            string knownLine = null;
            string nextLine = null;
            string rangeLine = null;
            // The height starts at 53 for the header, with spacing before and after. Each optional
            // line adds lineWidth (17), and the schedule section adds another 17 plus trim (165)
            // for the heading and clocks. A contact with an email line and a schedule gets 53 + 17
            // + 17 + 165 = 252.
            int totalHeight = 53;
            int totalWidth = 0;
            int lineWidth = 17;
            int trim = 165;

            Bitmap bitmap = null;

            try {
                nameLine = contact.FriendDisplayName;

                // Pending invitations and contacts who removed the user get a status line, and
                // their schedule is not drawn.
                switch (contact.RelationshipStatus) {
                    case RelationshipStatus.SendRequest:
                    case RelationshipStatus.SendRequestAck:
                        statusLine = "Status: Invitation sent";
                        showSchedule = false;
                        totalHeight += lineWidth;
                        break;
                    case RelationshipStatus.FriendDeleted:
                        statusLine = "Status: Removed by contact";
                        totalHeight += lineWidth;
                        showSchedule = false;
                        break;
                }

                // The email line appears only when the display name differs from the address, so
                // it is not shown twice.
                if (contact.FriendDisplayName != contact.FriendEmailAddress) {
                    emailLine = "Email: " + contact.FriendEmailAddress;
                    totalHeight += lineWidth;
                }

                // The known-as line appears when the contact knows the user by a non-empty address
                // other than the main one, or whenever the user has aliases.
                if (contact.UserEmailAddress != null && contact.UserEmailAddress.Trim().Length > 0) {
                    if (contact.UserEmailAddress != _userDataProvider.UserDataStore.User.Email ||
                        _userDataProvider.UserDataStore.UserAliasCollection.Count > 0) {
                        knownLine = "Knows you as: " + contact.UserEmailAddress;
                        totalHeight += lineWidth;
                    }
                }

                if (contact.FreeBusyBlocks != null) {
                    DateTime start = DateTime.MinValue;
                    DateTime stop = DateTime.MinValue;
                    contact.GetNextAvailableTime(ref start, ref stop);

                    // A usable window needs a start that was set, a stop other than MaxValue and a
                    // start before the stop. Otherwise, contacts whose schedule is shown read
                    // Unavailable and hidden ones read Unknown.
                    if (start != DateTime.MinValue && stop != DateTime.MaxValue && start < stop) {
                        nextLine = "Next availability: " + this.GetNextAvailableString(start, stop);
                        nextLine += this.GetTimeSpanString(start, stop);
                    }
                    else if (showSchedule) {
                        nextLine = "Next availability: Unavailable";
                    }
                    else {
                        nextLine = "Next availability: Unknown";
                    }
                }
                else {
                    nextLine = "Next availability: Unknown";
                }

                if (showSchedule) {
                    rangeLine = "Schedule valid through: " + contact.RangeStop.ToString(Constants.SHORT_DATE_FORMAT);
                    totalHeight += lineWidth;
                    totalHeight += trim;
                }

                // A scratch 400-wide bitmap provides a Graphics to measure the next-availability
                // line, usually the longest. The final width is that measurement but never less
                // than 300, which leaves room for both clocks at x 25 and 160.
                bitmap = new Bitmap(400, totalHeight);
                Graphics g = Graphics.FromImage(bitmap);
                SizeF sizef = g.MeasureString(nextLine, bodyFont);
                totalWidth = (int) sizef.Width;
                if (totalWidth < 300) {
                    totalWidth = 300;
                }

                g.Dispose();
                bitmap.Dispose();
                bitmap = new Bitmap(totalWidth, totalHeight);
                g = Graphics.FromImage(bitmap);
                g.Clear(System.Drawing.Color.FromArgb(227, 239, 255));

                g.DrawString(nameLine, this.titleFont, Brushes.DarkBlue, new Point(5, 5));
                g.DrawLine(Pens.Gray, new Point(6, 25), new Point(totalWidth - 6, 25));

                // Detail lines start at 31, just under the rule drawn at y 25, and each line
                // advances top by 17.
                int top = 31;

                if (statusLine != null) {
                    g.DrawString(statusLine, this.bodyFont, Brushes.Black, new Point(5, top));
                    top += lineWidth;
                }

                if (emailLine != null) {
                    g.DrawString(emailLine, this.bodyFont, Brushes.Black, new Point(5, top));
                    top += lineWidth;
                }

                if (knownLine != null) {
                    g.DrawString(knownLine, this.bodyFont, Brushes.Black, new Point(5, top));
                    top += lineWidth;
                }

                if (nextLine != null) {
                    g.DrawString(nextLine, this.bodyFont, Brushes.Black, new Point(5, top));
                    top += lineWidth;
                }

                if (rangeLine != null) {
                    g.DrawString(rangeLine, this.bodyFont, Brushes.Black, new Point(5, top));
                    top += lineWidth;
                }

                if (showSchedule) {
                    // A third of a line of space (5) goes before the heading and one and a half
                    // lines (25) after it.
                    top += lineWidth / 3;
                    g.DrawString("Upcoming schedule", this.subHeaderFont, Brushes.Black, new Point(5, top));
                    top += (int)(lineWidth * 1.5f);

                    // Before noon the clocks show this morning and this afternoon. From noon on,
                    // they show this afternoon and tomorrow morning.
                    if (am) {
                        g.DrawImage(this.GetTipImage(contact.FreeBusyBlocks, DateTime.Today, true), new Point(25, top));
                        g.DrawImage(this.GetTipImage(contact.FreeBusyBlocks, DateTime.Today, false), new Point(160, top));
                    }
                    else {
                        g.DrawImage(this.GetTipImage(contact.FreeBusyBlocks, DateTime.Today, false), new Point(25, top));
                        g.DrawImage(this.GetTipImage(contact.FreeBusyBlocks, DateTime.Today.AddDays(1), true), new Point(160, top));
                    }
                    
                    // The captions go 125 pixels below the top of the 120-pixel clock images.
                    top += 125;
                    if (am) {
                        g.DrawString("This Morning", this.bodyFont, Brushes.Black, new Point(42, top));
                        g.DrawString("This Afternoon", this.bodyFont, Brushes.Black, new Point(165, top));
                    }
                    else {
                        g.DrawString("This Afternoon", this.bodyFont, Brushes.Black, new Point(40, top));
                        g.DrawString("Tomorrow Morning", this.bodyFont, Brushes.Black, new Point(163, top));
                    }
                }
                g.Dispose();
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }

            return bitmap;
        }

        /// <summary>
        /// Calendar tooltip with the same layout as the contact one: name, type, optional
        /// last-updated line, then two clocks. The schedule section is always drawn. The fixed base
        /// height of 220 already includes it, and a last-updated line adds 17.
        /// </summary>
        private Image GetToolTipImage(UserCalendar calendar) {
            DateTime now = DateTime.Now;
            bool am = now.Hour < 12;

            string nameLine = null;
            string typeLine = null;
            string rangeLine = null;

            int totalHeight = 220;
            int totalWidth = 0;
            int lineWidth = 17;

            Bitmap bitmap = null;

            try {
                nameLine = calendar.CalendarName;
                typeLine = "Type: " + UserCalendar.ProviderTypeName(calendar.Type);

                if (calendar.LastCalendarChange > DateTime.MinValue) {
                    rangeLine = "Last updated: " + calendar.LastCalendarChange.ToString(Constants.LONG_DATE_FORMAT);
                    totalHeight += lineWidth;
                }

                bitmap = new Bitmap(400, totalHeight);
                Graphics g = Graphics.FromImage(bitmap);
                // Here the width follows the calendar name rather than a detail line, with the
                // same 300-pixel minimum.
                SizeF sizef = g.MeasureString(nameLine, bodyFont);
                totalWidth = (int) sizef.Width;

                if (totalWidth < 300) {
                    totalWidth = 300;
                }

                g.Dispose();
                bitmap.Dispose();
                bitmap = new Bitmap(totalWidth, totalHeight);
                g = Graphics.FromImage(bitmap);
                g.Clear(System.Drawing.Color.FromArgb(227, 239, 255));

                g.DrawString(nameLine, this.titleFont, Brushes.DarkBlue, new Point(5, 5));
                g.DrawLine(Pens.Gray, new Point(6, 25), new Point(totalWidth - 6, 25));

                int top = 31;

                if (typeLine != null) {
                    g.DrawString(typeLine, this.bodyFont, Brushes.Black, new Point(5, top));
                    top += lineWidth;
                }

                if (rangeLine != null) {
                    g.DrawString(rangeLine, this.bodyFont, Brushes.Black, new Point(5, top));
                    top += lineWidth; 
                }

                top += lineWidth / 3;
                g.DrawString("Upcoming schedule", this.subHeaderFont, Brushes.Black, new Point(5, top));
                top += (int)(lineWidth * 1.5f);

                if (am) {
                    g.DrawImage(this.GetTipImage(calendar.FreeBusyBlocks, DateTime.Today, true), new Point(25, top));
                    g.DrawImage(this.GetTipImage(calendar.FreeBusyBlocks, DateTime.Today, false), new Point(160, top));
                }
                else {
                    g.DrawImage(this.GetTipImage(calendar.FreeBusyBlocks, DateTime.Today, false), new Point(25, top));
                    g.DrawImage(this.GetTipImage(calendar.FreeBusyBlocks, DateTime.Today.AddDays(1), true), new Point(160, top));
                }

                top += 125;
                if (am) {
                    g.DrawString("This Morning", this.bodyFont, Brushes.Black, new Point(42, top));
                    g.DrawString("This Afternoon", this.bodyFont, Brushes.Black, new Point(165, top));
                }
                else {
                    g.DrawString("This Afternoon", this.bodyFont, Brushes.Black, new Point(40, top));
                    g.DrawString("Tomorrow Morning", this.bodyFont, Brushes.Black, new Point(163, top));
                }
                g.Dispose();
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }

            return bitmap;
        }

        /// <summary>
        /// Draws one half-day clock on a 120 by 120 image. Blocks are trimmed to the half day and
        /// drawn as translucent red wedges. When the half day is the current one, the part before
        /// now is cut from blocks and shaded grey, with a tick at the current time. A null
        /// collection gives an empty clock.
        /// </summary>
        private Image GetTipImage(FreeBusyBlockCollection fbBlocks, DateTime date, bool am) {
            FreeBusyBlockCollection col = (fbBlocks != null) ? fbBlocks.Clone() : new FreeBusyBlockCollection();
            // Midnight to noon when am is true, noon to midnight otherwise.
            DateTime start = date.Date.AddHours(am ? 0 : 12);
            DateTime stop = date.Date.AddHours(am ? 12 : 24);
            col.Trim(start, stop);

            Brush busyBrush = new SolidBrush(Color.FromArgb(80, Color.Red));
            Bitmap bgImage = null;

            if (am) {
                bgImage = new Bitmap(Resources.clockBlankAM);
            }
            else {
                bgImage = new Bitmap(Resources.clockBlankPM);
            }
            
            // The clock face image is drawn first. Block wedges and the elapsed-time shading go
            // over it inside the 80 by 80 circle at (15, 25).
            Bitmap image = new Bitmap(120, 120);
            Graphics g = Graphics.FromImage(image);
            g.DrawImage(bgImage, new Point(0, 0));

            foreach (FreeBusyBlock block in col) {
                if (am) {
                    if (block.Start < date) {
                        block.Start = date;
                    }
                    if (block.Stop > date.AddHours(12)) {
                        block.Stop = date.AddHours(12);
                    }

                    // The now-clipping applies only when it is still morning. When this clock
                    // shows tomorrow morning, it is always afternoon, so tomorrow's blocks are not
                    // clipped.
                    if (!(DateTime.Now.Hour >= 12)) {
                        if (block.Start < DateTime.Now) {
                            block.Start = DateTime.Now;
                        }
                        if (block.Stop <= DateTime.Now) {
                            continue;
                        }
                    }
                }
                else {
                    if (block.Start < date.AddHours(12)) {
                        block.Start = date.AddHours(12);
                    }
                    // Stop is clamped to 23:59 rather than midnight. Midnight has Hour 0, so
                    // stopMinutes would be 0, and a block from 22:00 would get a negative sweep.
                    if (block.Stop >= date.AddHours(24)) {
                        block.Stop = date.AddMinutes((24 * 60) - 1);
                    }

                    if (DateTime.Now.Hour >= 12) {
                        if (block.Start < DateTime.Now) {
                            block.Start = DateTime.Now;
                        }
                        if (block.Stop <= DateTime.Now) {
                            continue;
                        }
                    }
                }

                // Minutes since midnight become angles at 0.5 degrees per minute (720 minutes =
                // 360 degrees), with 90 subtracted so 12 o'clock is at the top. A block from 9:30
                // to 10:00 starts at 570 × 0.5 − 90 = 195 degrees and sweeps 15. Afternoon values
                // wrap around: 13:00 gives 390 − 90 = 300, the same position as 1 o'clock.
                int startMinutes = block.Start.Hour * 60 + block.Start.Minute;
                int stopMinutes = block.Stop.Hour * 60 + block.Stop.Minute;
                int totalMinutes = stopMinutes - startMinutes;
                float startAngle = (float)(startMinutes * 0.5) - 90.0f;
                float sweepAngle = (float)(totalMinutes * 0.5);
                g.FillPie(busyBrush, 15, 25, 80, 80, startAngle, sweepAngle);
            }

            // The elapsed part of the current half day is shaded from 12 o'clock to now. At 9:30
            // that is a 285-degree sweep, and the one-degree pie at the current angle draws the
            // tick.
            if (am) {
                if (DateTime.Now.Hour < 12) {
                    Brush brush = new SolidBrush(Color.FromArgb(80, Color.Black));
                    int minutes = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
                    float startAngle = (float)(minutes * 0.5) - 90.0f;
                    Pen pen = new Pen(Color.DarkSlateGray, 1.25f);
                    g.FillPie(brush, 15, 25, 80, 80, -90.0f, (float)(minutes * 0.5));
                    g.DrawPie(pen, 15, 25, 80, 80, startAngle, 1f);
                    brush.Dispose();
                    pen.Dispose();
                }
            }
            else {
                if (DateTime.Now.Hour >= 12) {
                    Brush brush = new SolidBrush(Color.FromArgb(80, Color.Black));
                    int minutes = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
                    float startAngle = (float)(minutes * 0.5) - 90.0f;
                    Pen pen = new Pen(Color.DarkSlateGray, 1.25f);
                    // In the afternoon the 720 minutes before noon are removed from the sweep. At
                    // 15:00 this gives (900 − 720) × 0.5 = 90 degrees, while the tick at 450 − 90
                    // = 360 lands on 3 o'clock.
                    g.FillPie(brush, 15, 25, 80, 80, -90.0f, (float)((minutes - (12 * 60)) * 0.5));
                    g.DrawPie(pen, 15, 25, 80, 80, startAngle, 1f);
                    brush.Dispose();
                    pen.Dispose();
                }
            }

            g.Dispose();
            bgImage.Dispose();
            busyBrush.Dispose();
            return image;
        }

        /// <summary>
        /// Reads Now when the window has already begun. Otherwise it shows the start as weekday,
        /// month, day and 12-hour time. The stop parameter is not used.
        /// </summary>
        private string GetNextAvailableString(DateTime start, DateTime stop) {
            string retValue = "";

            if (start <= DateTime.Now) {
                retValue = "Now";
            }
            else {
                retValue = start.ToString("ddd, MMM d, h:mm tt");
            }

            return retValue;
        }

        /// <summary>
        /// Formats the window length, truncating toward zero. Under 60 minutes it gives minutes (45
        /// gives for 45 Minutes). Over 48 hours it gives days (50 hours gives for 2 Days).
        /// Everything else gives hours (90 minutes gives for 1 Hour, 48 hours gives for 48 Hours).
        /// </summary>
        private string GetTimeSpanString(DateTime start, DateTime stop) {
            string retValue = "";
            TimeSpan timeSpan = stop - start;

            if (timeSpan.TotalMinutes < 60) {
                int minutes = (int)timeSpan.TotalMinutes;
                if (minutes == 1) {
                    retValue = " for 1 Minute";
                }
                else {
                    retValue = String.Format(" for {0} Minutes", minutes);
                }
            }
            else {
                if (timeSpan.TotalHours > 48)
                {
                    int days = (int)timeSpan.TotalDays;
                    if (days == 1) {
                        retValue = " for 1 Day";
                    }
                    else {
                        retValue = String.Format(" for {0} Days", days);
                    }
                }
                else {
                    int hours = (int)timeSpan.TotalHours;
                    if (hours == 1) {
                        retValue = " for 1 Hour";
                    }
                    else {
                        retValue = String.Format(" for {0} Hours", hours);
                    }
                }
            }

            return retValue;

        }
        
        /// <summary>
        /// Shared by the contact and group context menus, which both store the target list in Tag.
        /// Each check raises ItemChecked, so the schedule is rebuilt once per item.
        /// </summary>
        private void ContextMenuContactCheckAll_Click(object sender, EventArgs e) {
            try {
                ToolStripMenuItem item = (ToolStripMenuItem)sender;
                ListView list = (ListView)item.Tag;
                foreach (ListViewItem lvi in list.Items) {
                    lvi.Checked = true;
                }
            }
            catch(Exception ex){
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// The reverse of Check All. Each uncheck rebuilds the schedule through ItemChecked.
        /// </summary>
        private void ContextMenuContactUncheckAll_Click(object sender, EventArgs e) {
            try {
                ToolStripMenuItem item = (ToolStripMenuItem)sender;
                ListView list = (ListView)item.Tag;
                foreach (ListViewItem lvi in list.Items) {
                    lvi.Checked = false;
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// On a right-click over a page header, sets up the group menu from that page's group.
        /// Configure, Remove and their separator are hidden for the default group, and Check All
        /// and Uncheck All appear only when the list has items and carry it in Tag. The menu is
        /// shown at the click point.
        /// </summary>
        private void ultraExplorerBar1_MouseClick(object sender, MouseEventArgs e) {
            try {
                if (e.Button == MouseButtons.Right) {

                    Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup group = 
                        ultraExplorerBar1.GroupFromPoint(new Point(e.X, e.Y));

                    if (group != null && group.Tag != null) {
                        PageListData pageListData = (PageListData) group.Tag;
                        this.toolStripSeparatorNewGroup.Visible = !pageListData.Group.IsDefault;

                        this.ContextToolStripMenuItemGroupsConfig.Tag = pageListData.Group;
                        this.ContextToolStripMenuItemGroupsConfig.Visible = !pageListData.Group.IsDefault;

                        this.ContextToolStripMenuItemGroupsRemove.Tag = pageListData.Group;
                        this.ContextToolStripMenuItemGroupsRemove.Visible = !pageListData.Group.IsDefault;

                        this.toolStripSeparatorGroupCheckAll.Visible = pageListData.ListControl.Items.Count > 0;

                        this.ContextToolStripMenuItemGroupsCheckAll.Tag = pageListData.ListControl;
                        this.ContextToolStripMenuItemGroupsCheckAll.Visible = pageListData.ListControl.Items.Count > 0;

                        this.ContextToolStripMenuItemGroupsUnCheckAll.Tag = pageListData.ListControl;
                        this.ContextToolStripMenuItemGroupsUnCheckAll.Visible = pageListData.ListControl.Items.Count > 0;

                        this.ContextMenuGroup.Show((Control)sender, new Point(e.X, e.Y));
                    }
                }
            }
            catch (Exception ex) {
                new ExceptionLogger(ex);
            }
        }

        /// <summary>
        /// Appointments carry no subject or location, so the day view's built-in tooltip is always
        /// cancelled.
        /// </summary>
        private void ultraDayView1_BeforeAppointmentToolTipDisplayed(object sender, BeforeAppointmentToolTipDisplayedEventArgs e) {
            e.Cancel = true;
        }

        /// <summary>
        /// Saves state and stops the worker before exiting. PrepareForShutdown sets _systemRestart,
        /// so FormClosing does not turn the exit into a hide.
        /// </summary>
        private void exitZalbeZaToolStripMenuItem_Click(object sender, EventArgs e) {
            this.PrepareForShutdown();
            Application.Exit();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Container that owns the components created with it, such as the timer, context menus and
        /// calendar info, so Dispose can release them together.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem contactsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemContactsInviteNewContact;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemContactsMoveToGroup;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemContactsRemove;
        private System.Windows.Forms.ToolStripMenuItem groupsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemGroupsNewGroup;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemGroupsConfigure;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemGroupsRemove;
        private System.Windows.Forms.ToolStripMenuItem calendarsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemCalendarsAdd;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemCalendarsConfigure;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemCalendarsRemove;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemToolsAccountStatus;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemEmailAccounts;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemToolsOptions;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemSendEmail;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemHelpAbout;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem supportToolStripMenuItem;
        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar ultraExplorerBar1;
        private Infragistics.Win.UltraWinSchedule.UltraCalendarInfo ultraCalendarInfo1;
        private Infragistics.Win.UltraWinSchedule.UltraCalendarLook ultraCalendarLook1;
        private Infragistics.Win.UltraWinDock.AutoHideControl _GisFormAutoHideControl;
        private Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager1;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _GisFormUnpinnedTabAreaTop;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _GisFormUnpinnedTabAreaBottom;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _GisFormUnpinnedTabAreaLeft;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _GisFormUnpinnedTabAreaRight;
        private Infragistics.Win.UltraWinSchedule.UltraMonthViewMulti ultraMonthViewMulti1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip ContextMenuCalendar;
        private System.Windows.Forms.ToolStripMenuItem ContextMenuCalendarAdd;
        private System.Windows.Forms.ToolStripMenuItem ContextMenuCalendarConfigure;
        private System.Windows.Forms.ToolStripMenuItem ContextMenuCalendarRemove;
        private System.Windows.Forms.ContextMenuStrip ContextMenuContact;
        private System.Windows.Forms.ToolStripMenuItem ContextMenuContactInvite;
        private System.Windows.Forms.ToolStripMenuItem ContextMenuContactMove;
        private System.Windows.Forms.ToolStripMenuItem ContextMenuContactRemove;
        private System.Windows.Forms.Label LabelMyCalendarHeader;
        private System.Windows.Forms.ListView listViewCalendars;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Panel PanelCalendarAdd;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
        private System.Windows.Forms.Timer timer1;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        private System.Windows.Forms.Panel PanelCalendar;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea2;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow2;
        private System.Windows.Forms.Panel panelIntro;
        private Infragistics.Win.UltraWinSchedule.UltraDayView ultraDayView1;
        private System.Windows.Forms.LinkLabel linkLabel4;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.LinkLabel linkLabel3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorCheckAll;
        private System.Windows.Forms.ToolStripMenuItem ContextMenuContactCheckAll;
        private System.Windows.Forms.ToolStripMenuItem ContextMenuContactUncheckAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorNewContact;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorCalendarAdd;
        private System.Windows.Forms.ContextMenuStrip ContextMenuGroup;
        private System.Windows.Forms.ToolStripMenuItem ContextToolStripMenuItemGroupsNew;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorNewGroup;
        private System.Windows.Forms.ToolStripMenuItem ContextToolStripMenuItemGroupsConfig;
        private System.Windows.Forms.ToolStripMenuItem ContextToolStripMenuItemGroupsRemove;
        private System.Windows.Forms.ToolStripMenuItem ContextToolStripMenuItemGroupsCheckAll;
        private System.Windows.Forms.ToolStripMenuItem ContextToolStripMenuItemGroupsUnCheckAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorGroupCheckAll;
        private System.Windows.Forms.ToolStripMenuItem signInToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem verifyEmailAddressNewUsersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem signInToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorExit;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitAndSignOutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

        /// <summary>
        /// Disposes the designer's components along with the form. Fonts created in this class are
        /// not part of that container.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. The explorer bar is docked right and the calendar panel is
        /// docked at the bottom through the dock manager. The intro panel and day view share the
        /// lower panel of the split container. Menu items are bound to the handlers in this class,
        /// and the image list is loaded in the order the IMAGE_ constants assume.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedRight, new System.Guid("631a2040-3532-430e-9e37-3c1c385db8b8"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("4709c796-c02e-4ef8-ac88-e69ac2f5d1c2"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("631a2040-3532-430e-9e37-3c1c385db8b8"), -1);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane2 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom, new System.Guid("512aee3f-6e8d-4e4e-a3a1-707999a1b87e"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane2 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("efefc4c0-db63-441a-a7fd-59839344a04c"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("512aee3f-6e8d-4e4e-a3a1-707999a1b87e"), -1);
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GisForm));
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            this.ultraExplorerBar1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            this.PanelCalendar = new System.Windows.Forms.Panel();
            this.PanelCalendarAdd = new System.Windows.Forms.Panel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.listViewCalendars = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.ContextMenuCalendar = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ContextMenuCalendarAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorCalendarAdd = new System.Windows.Forms.ToolStripSeparator();
            this.ContextMenuCalendarConfigure = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuCalendarRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.LabelMyCalendarHeader = new System.Windows.Forms.Label();
            this.ultraMonthViewMulti1 = new Infragistics.Win.UltraWinSchedule.UltraMonthViewMulti();
            this.ultraCalendarInfo1 = new Infragistics.Win.UltraWinSchedule.UltraCalendarInfo(this.components);
            this.ultraCalendarLook1 = new Infragistics.Win.UltraWinSchedule.UltraCalendarLook(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.contactsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemContactsInviteNewContact = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemContactsMoveToGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemContactsRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.calendarsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemCalendarsAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemCalendarsConfigure = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemCalendarsRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.groupsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemGroupsNewGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemGroupsConfigure = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemGroupsRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemToolsAccountStatus = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemEmailAccounts = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemToolsOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemSendEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorExit = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitAndSignOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.supportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.signInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.signInToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.verifyEmailAddressNewUsersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._GisFormUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._GisFormUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._GisFormUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._GisFormUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._GisFormAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ContextMenuContact = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ContextMenuContactInvite = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorNewContact = new System.Windows.Forms.ToolStripSeparator();
            this.ContextMenuContactMove = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuContactRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorCheckAll = new System.Windows.Forms.ToolStripSeparator();
            this.ContextMenuContactCheckAll = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuContactUncheckAll = new System.Windows.Forms.ToolStripMenuItem();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.windowDockingArea2 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.panelIntro = new System.Windows.Forms.Panel();
            this.linkLabel4 = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.linkLabel3 = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.ultraDayView1 = new Infragistics.Win.UltraWinSchedule.UltraDayView();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ContextMenuGroup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ContextToolStripMenuItemGroupsNew = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorNewGroup = new System.Windows.Forms.ToolStripSeparator();
            this.ContextToolStripMenuItemGroupsConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextToolStripMenuItemGroupsRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorGroupCheckAll = new System.Windows.Forms.ToolStripSeparator();
            this.ContextToolStripMenuItemGroupsCheckAll = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextToolStripMenuItemGroupsUnCheckAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            ((System.ComponentModel.ISupportInitialize)(this.ultraExplorerBar1)).BeginInit();
            this.PanelCalendar.SuspendLayout();
            this.PanelCalendarAdd.SuspendLayout();
            this.ContextMenuCalendar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraMonthViewMulti1)).BeginInit();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.ContextMenuContact.SuspendLayout();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.panelIntro.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDayView1)).BeginInit();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.ContextMenuGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraExplorerBar1
            // 
            appearance1.BackColor = System.Drawing.Color.White;
            this.ultraExplorerBar1.Appearance = appearance1;
            this.ultraExplorerBar1.AutoScrollStyle = Infragistics.Win.UltraWinExplorerBar.AutoScrollStyle.BringActiveControlIntoView;
            this.ultraExplorerBar1.Dock = System.Windows.Forms.DockStyle.Left;
            this.ultraExplorerBar1.GroupSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ultraExplorerBar1.ItemSettings.AllowDragCopy = Infragistics.Win.UltraWinExplorerBar.ItemDragStyle.None;
            this.ultraExplorerBar1.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ultraExplorerBar1.Location = new System.Drawing.Point(0, 18);
            this.ultraExplorerBar1.Name = "ultraExplorerBar1";
            this.ultraExplorerBar1.NavigationPaneExpansionMode = Infragistics.Win.UltraWinExplorerBar.NavigationPaneExpansionMode.OnButtonClick;
            this.ultraExplorerBar1.ShowDefaultContextMenu = false;
            this.ultraExplorerBar1.Size = new System.Drawing.Size(199, 387);
            this.ultraExplorerBar1.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.OutlookNavigationPane;
            this.ultraExplorerBar1.TabIndex = 11;
            this.ultraExplorerBar1.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.Office2007;
            this.ultraExplorerBar1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ultraExplorerBar1_MouseClick);
            // 
            // PanelCalendar
            // 
            this.PanelCalendar.BackColor = System.Drawing.Color.White;
            this.PanelCalendar.Controls.Add(this.PanelCalendarAdd);
            this.PanelCalendar.Controls.Add(this.listViewCalendars);
            this.PanelCalendar.Controls.Add(this.LabelMyCalendarHeader);
            this.PanelCalendar.Controls.Add(this.ultraMonthViewMulti1);
            this.PanelCalendar.Location = new System.Drawing.Point(0, 18);
            this.PanelCalendar.Name = "PanelCalendar";
            this.PanelCalendar.Size = new System.Drawing.Size(379, 134);
            this.PanelCalendar.TabIndex = 25;
            // 
            // PanelCalendarAdd
            // 
            this.PanelCalendarAdd.BackColor = System.Drawing.Color.White;
            this.PanelCalendarAdd.Controls.Add(this.linkLabel1);
            this.PanelCalendarAdd.Location = new System.Drawing.Point(26, 25);
            this.PanelCalendarAdd.Name = "PanelCalendarAdd";
            this.PanelCalendarAdd.Size = new System.Drawing.Size(180, 16);
            this.PanelCalendarAdd.TabIndex = 24;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel1.LinkColor = System.Drawing.Color.DarkBlue;
            this.linkLabel1.Location = new System.Drawing.Point(1, 0);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(141, 16);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Click to add a calendar";
            this.linkLabel1.Click += new System.EventHandler(this.AddCalendar);
            // 
            // listViewCalendars
            // 
            this.listViewCalendars.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewCalendars.CheckBoxes = true;
            this.listViewCalendars.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listViewCalendars.ContextMenuStrip = this.ContextMenuCalendar;
            this.listViewCalendars.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewCalendars.FullRowSelect = true;
            this.listViewCalendars.HideSelection = false;
            this.listViewCalendars.LabelWrap = false;
            this.listViewCalendars.Location = new System.Drawing.Point(26, 25);
            this.listViewCalendars.MultiSelect = false;
            this.listViewCalendars.Name = "listViewCalendars";
            this.listViewCalendars.ShowItemToolTips = true;
            this.listViewCalendars.SmallImageList = this.imageList1;
            this.listViewCalendars.Size = new System.Drawing.Size(180, 103);
            this.listViewCalendars.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewCalendars.TabIndex = 21;
            this.listViewCalendars.UseCompatibleStateImageBehavior = false;
            this.listViewCalendars.View = System.Windows.Forms.View.SmallIcon;
            this.listViewCalendars.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.ItemChecked);
            this.listViewCalendars.ItemMouseHover += new System.Windows.Forms.ListViewItemMouseHoverEventHandler(this.ListViewItemMouseHover);
            this.listViewCalendars.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListViewMouseMove);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Calendar Name";
            this.columnHeader1.Width = 300;
            // 
            // ContextMenuCalendar
            // 
            this.ContextMenuCalendar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ContextMenuCalendarAdd,
            this.toolStripSeparatorCalendarAdd,
            this.ContextMenuCalendarConfigure,
            this.ContextMenuCalendarRemove});
            this.ContextMenuCalendar.Name = "ContextMenuCalendar";
            this.ContextMenuCalendar.Size = new System.Drawing.Size(179, 76);
            this.ContextMenuCalendar.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuCalendar_Opening);
            // 
            // ContextMenuCalendarAdd
            // 
            this.ContextMenuCalendarAdd.Name = "ContextMenuCalendarAdd";
            this.ContextMenuCalendarAdd.Size = new System.Drawing.Size(178, 22);
            this.ContextMenuCalendarAdd.Text = "Add Calendar";
            this.ContextMenuCalendarAdd.Click += new System.EventHandler(this.AddCalendar);
            // 
            // toolStripSeparatorCalendarAdd
            // 
            this.toolStripSeparatorCalendarAdd.Name = "toolStripSeparatorCalendarAdd";
            this.toolStripSeparatorCalendarAdd.Size = new System.Drawing.Size(175, 6);
            // 
            // ContextMenuCalendarConfigure
            // 
            this.ContextMenuCalendarConfigure.Name = "ContextMenuCalendarConfigure";
            this.ContextMenuCalendarConfigure.Size = new System.Drawing.Size(178, 22);
            this.ContextMenuCalendarConfigure.Text = "Configure Calendar";
            this.ContextMenuCalendarConfigure.Click += new System.EventHandler(this.ContextMenuCalendarConfigure_Click);
            // 
            // ContextMenuCalendarRemove
            // 
            this.ContextMenuCalendarRemove.Name = "ContextMenuCalendarRemove";
            this.ContextMenuCalendarRemove.Size = new System.Drawing.Size(178, 22);
            this.ContextMenuCalendarRemove.Text = "Remove Calendar";
            this.ContextMenuCalendarRemove.Click += new System.EventHandler(this.ContextMenuCalendarRemove_Click);
            // 
            // LabelMyCalendarHeader
            // 
            this.LabelMyCalendarHeader.BackColor = System.Drawing.Color.SteelBlue;
            this.LabelMyCalendarHeader.ForeColor = System.Drawing.Color.White;
            this.LabelMyCalendarHeader.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.LabelMyCalendarHeader.Location = new System.Drawing.Point(26, 4);
            this.LabelMyCalendarHeader.Name = "LabelMyCalendarHeader";
            this.LabelMyCalendarHeader.Size = new System.Drawing.Size(180, 16);
            this.LabelMyCalendarHeader.TabIndex = 22;
            this.LabelMyCalendarHeader.Text = "My Calendars";
            this.LabelMyCalendarHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ultraMonthViewMulti1
            // 
            this.ultraMonthViewMulti1.AllowMonthPopup = false;
            this.ultraMonthViewMulti1.AllowMonthSelection = false;
            this.ultraMonthViewMulti1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraMonthViewMulti1.BackColor = System.Drawing.SystemColors.Window;
            this.ultraMonthViewMulti1.CalendarInfo = this.ultraCalendarInfo1;
            this.ultraMonthViewMulti1.CalendarLook = this.ultraCalendarLook1;
            this.ultraMonthViewMulti1.Location = new System.Drawing.Point(214, 4);
            this.ultraMonthViewMulti1.Name = "ultraMonthViewMulti1";
            this.ultraMonthViewMulti1.Size = new System.Drawing.Size(142, 124);
            this.ultraMonthViewMulti1.TabIndex = 20;
            // 
            // ultraCalendarInfo1
            // 
            this.ultraCalendarInfo1.AllowAllDayEvents = false;
            this.ultraCalendarInfo1.AppointmentActionsEnabled = false;
            this.ultraCalendarInfo1.DataBindingsForAppointments.BindingContextControl = this;
            this.ultraCalendarInfo1.DataBindingsForOwners.BindingContextControl = this;
            // 
            // ultraCalendarLook1
            // 
            appearance2.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.ultraCalendarLook1.AppointmentAppearance = appearance2;
            appearance3.BackColor = System.Drawing.Color.SteelBlue;
            appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.None;
            appearance3.ForeColor = System.Drawing.Color.White;
            this.ultraCalendarLook1.MonthHeaderAppearance = appearance3;
            this.ultraCalendarLook1.ViewStyle = Infragistics.Win.UltraWinSchedule.ViewStyle.Office2003;
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contactsToolStripMenuItem,
            this.calendarsToolStripMenuItem,
            this.groupsToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.signInToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(583, 24);
            this.menuStrip1.TabIndex = 10;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // contactsToolStripMenuItem
            // 
            this.contactsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemContactsInviteNewContact,
            this.toolStripSeparator2,
            this.ToolStripMenuItemContactsMoveToGroup,
            this.ToolStripMenuItemContactsRemove});
            this.contactsToolStripMenuItem.Name = "contactsToolStripMenuItem";
            this.contactsToolStripMenuItem.Size = new System.Drawing.Size(62, 20);
            this.contactsToolStripMenuItem.Text = "Contacts";
            this.contactsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.contactsToolStripMenuItem_DropDownOpening);
            // 
            // ToolStripMenuItemContactsInviteNewContact
            // 
            this.ToolStripMenuItemContactsInviteNewContact.Name = "ToolStripMenuItemContactsInviteNewContact";
            this.ToolStripMenuItemContactsInviteNewContact.Size = new System.Drawing.Size(199, 22);
            this.ToolStripMenuItemContactsInviteNewContact.Text = "Invite New Contact";
            this.ToolStripMenuItemContactsInviteNewContact.Click += new System.EventHandler(this.InviteContact);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(196, 6);
            // 
            // ToolStripMenuItemContactsMoveToGroup
            // 
            this.ToolStripMenuItemContactsMoveToGroup.Name = "ToolStripMenuItemContactsMoveToGroup";
            this.ToolStripMenuItemContactsMoveToGroup.Size = new System.Drawing.Size(199, 22);
            this.ToolStripMenuItemContactsMoveToGroup.Text = "Move Contact To Group";
            // 
            // ToolStripMenuItemContactsRemove
            // 
            this.ToolStripMenuItemContactsRemove.Name = "ToolStripMenuItemContactsRemove";
            this.ToolStripMenuItemContactsRemove.Size = new System.Drawing.Size(199, 22);
            this.ToolStripMenuItemContactsRemove.Text = "Remove Contact";
            this.ToolStripMenuItemContactsRemove.Click += new System.EventHandler(this.RemoveContacts);
            // 
            // calendarsToolStripMenuItem
            // 
            this.calendarsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemCalendarsAdd,
            this.toolStripSeparator4,
            this.ToolStripMenuItemCalendarsConfigure,
            this.ToolStripMenuItemCalendarsRemove});
            this.calendarsToolStripMenuItem.Name = "calendarsToolStripMenuItem";
            this.calendarsToolStripMenuItem.Size = new System.Drawing.Size(67, 20);
            this.calendarsToolStripMenuItem.Text = "Calendars";
            this.calendarsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.calendarsToolStripMenuItem_DropDownOpening);
            // 
            // ToolStripMenuItemCalendarsAdd
            // 
            this.ToolStripMenuItemCalendarsAdd.Name = "ToolStripMenuItemCalendarsAdd";
            this.ToolStripMenuItemCalendarsAdd.Size = new System.Drawing.Size(172, 22);
            this.ToolStripMenuItemCalendarsAdd.Text = "Add Calendar";
            this.ToolStripMenuItemCalendarsAdd.Click += new System.EventHandler(this.AddCalendar);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(169, 6);
            // 
            // ToolStripMenuItemCalendarsConfigure
            // 
            this.ToolStripMenuItemCalendarsConfigure.Name = "ToolStripMenuItemCalendarsConfigure";
            this.ToolStripMenuItemCalendarsConfigure.Size = new System.Drawing.Size(172, 22);
            this.ToolStripMenuItemCalendarsConfigure.Text = "Configure Calendar";
            // 
            // ToolStripMenuItemCalendarsRemove
            // 
            this.ToolStripMenuItemCalendarsRemove.Name = "ToolStripMenuItemCalendarsRemove";
            this.ToolStripMenuItemCalendarsRemove.Size = new System.Drawing.Size(172, 22);
            this.ToolStripMenuItemCalendarsRemove.Text = "Remove Calendar";
            // 
            // groupsToolStripMenuItem
            // 
            this.groupsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemGroupsNewGroup,
            this.toolStripSeparator3,
            this.ToolStripMenuItemGroupsConfigure,
            this.ToolStripMenuItemGroupsRemove});
            this.groupsToolStripMenuItem.Name = "groupsToolStripMenuItem";
            this.groupsToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
            this.groupsToolStripMenuItem.Text = "Groups";
            this.groupsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.groupsToolStripMenuItem_DropDownOpening);
            // 
            // ToolStripMenuItemGroupsNewGroup
            // 
            this.ToolStripMenuItemGroupsNewGroup.Name = "ToolStripMenuItemGroupsNewGroup";
            this.ToolStripMenuItemGroupsNewGroup.Size = new System.Drawing.Size(164, 22);
            this.ToolStripMenuItemGroupsNewGroup.Text = "New Group";
            this.ToolStripMenuItemGroupsNewGroup.Click += new System.EventHandler(this.NewGroup);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(161, 6);
            // 
            // ToolStripMenuItemGroupsConfigure
            // 
            this.ToolStripMenuItemGroupsConfigure.Name = "ToolStripMenuItemGroupsConfigure";
            this.ToolStripMenuItemGroupsConfigure.Size = new System.Drawing.Size(164, 22);
            this.ToolStripMenuItemGroupsConfigure.Text = "Configure Group";
            // 
            // ToolStripMenuItemGroupsRemove
            // 
            this.ToolStripMenuItemGroupsRemove.Name = "ToolStripMenuItemGroupsRemove";
            this.ToolStripMenuItemGroupsRemove.Size = new System.Drawing.Size(164, 22);
            this.ToolStripMenuItemGroupsRemove.Text = "Remove Group";
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemToolsAccountStatus,
            this.ToolStripMenuItemEmailAccounts,
            this.ToolStripMenuItemToolsOptions,
            this.toolStripSeparator1,
            this.ToolStripMenuItemSendEmail,
            this.toolStripSeparatorExit,
            this.exitToolStripMenuItem,
            this.exitAndSignOutToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            this.toolsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.toolsToolStripMenuItem_DropDownOpening);
            // 
            // ToolStripMenuItemToolsAccountStatus
            // 
            this.ToolStripMenuItemToolsAccountStatus.Name = "ToolStripMenuItemToolsAccountStatus";
            this.ToolStripMenuItemToolsAccountStatus.Size = new System.Drawing.Size(218, 22);
            this.ToolStripMenuItemToolsAccountStatus.Text = "Account Status";
            this.ToolStripMenuItemToolsAccountStatus.Click += new System.EventHandler(this.ShowStatus);
            // 
            // ToolStripMenuItemEmailAccounts
            // 
            this.ToolStripMenuItemEmailAccounts.Name = "ToolStripMenuItemEmailAccounts";
            this.ToolStripMenuItemEmailAccounts.Size = new System.Drawing.Size(218, 22);
            this.ToolStripMenuItemEmailAccounts.Text = "My Email Accounts";
            this.ToolStripMenuItemEmailAccounts.Click += new System.EventHandler(this.ShowEmailAccounts);
            // 
            // ToolStripMenuItemToolsOptions
            // 
            this.ToolStripMenuItemToolsOptions.Name = "ToolStripMenuItemToolsOptions";
            this.ToolStripMenuItemToolsOptions.Size = new System.Drawing.Size(218, 22);
            this.ToolStripMenuItemToolsOptions.Text = "Options";
            this.ToolStripMenuItemToolsOptions.Click += new System.EventHandler(this.ShowOptions);
            // 
            // ToolStripMenuItemSendEmail
            // 
            this.ToolStripMenuItemSendEmail.Name = "ToolStripMenuItemSendEmail";
            this.ToolStripMenuItemSendEmail.Size = new System.Drawing.Size(218, 22);
            this.ToolStripMenuItemSendEmail.Text = "Email My Availability";
            this.ToolStripMenuItemSendEmail.Click += new System.EventHandler(this.ShowSendEmail);
            // 
            // toolStripSeparatorExit
            // 
            this.toolStripSeparatorExit.Name = "toolStripSeparatorExit";
            this.toolStripSeparatorExit.Size = new System.Drawing.Size(215, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.exitToolStripMenuItem.Text = "Exit ZalbeZa";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitZalbeZaToolStripMenuItem_Click);
            // 
            // exitAndSignOutToolStripMenuItem
            // 
            this.exitAndSignOutToolStripMenuItem.Name = "exitAndSignOutToolStripMenuItem";
            this.exitAndSignOutToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.exitAndSignOutToolStripMenuItem.Text = "Exit ZalbeZa and Sign Out";
            this.exitAndSignOutToolStripMenuItem.Click += new System.EventHandler(this.SignOut);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemHelpAbout,
            this.toolStripSeparator5,
            this.supportToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // ToolStripMenuItemHelpAbout
            // 
            this.ToolStripMenuItemHelpAbout.Name = "ToolStripMenuItemHelpAbout";
            this.ToolStripMenuItemHelpAbout.Size = new System.Drawing.Size(152, 22);
            this.ToolStripMenuItemHelpAbout.Text = "About";
            this.ToolStripMenuItemHelpAbout.Click += new System.EventHandler(this.ShowAbout);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(149, 6);
            // 
            // supportToolStripMenuItem
            // 
            this.supportToolStripMenuItem.Name = "supportToolStripMenuItem";
            this.supportToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.supportToolStripMenuItem.Text = "Support";
            this.supportToolStripMenuItem.Click += new System.EventHandler(this.ShowSupport);
            // 
            // signInToolStripMenuItem
            // 
            this.signInToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.signInToolStripMenuItem1,
            this.toolStripSeparator6,
            this.verifyEmailAddressNewUsersToolStripMenuItem});
            this.signInToolStripMenuItem.Name = "signInToolStripMenuItem";
            this.signInToolStripMenuItem.Size = new System.Drawing.Size(50, 20);
            this.signInToolStripMenuItem.Text = "Sign in";
            // 
            // signInToolStripMenuItem1
            // 
            this.signInToolStripMenuItem1.Name = "signInToolStripMenuItem1";
            this.signInToolStripMenuItem1.Size = new System.Drawing.Size(242, 22);
            this.signInToolStripMenuItem1.Text = "Sign in";
            this.signInToolStripMenuItem1.Click += new System.EventHandler(this.SignIn);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(239, 6);
            // 
            // verifyEmailAddressNewUsersToolStripMenuItem
            // 
            this.verifyEmailAddressNewUsersToolStripMenuItem.Name = "verifyEmailAddressNewUsersToolStripMenuItem";
            this.verifyEmailAddressNewUsersToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.verifyEmailAddressNewUsersToolStripMenuItem.Text = "Verify Email Address (new users)";
            this.verifyEmailAddressNewUsersToolStripMenuItem.Click += new System.EventHandler(this.ShowVerifyEmail);
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.AutoHideDelay = 250;
            this.ultraDockManager1.BorderStyleSplitterBars = Infragistics.Win.UIElementBorderStyle.Rounded1;
            this.ultraDockManager1.BorderStyleUnpinnedTabArea = Infragistics.Win.UIElementBorderStyle.InsetSoft;
            this.ultraDockManager1.CaptionButtonStyle = Infragistics.Win.UIElementButtonStyle.Office2007RibbonButton;
            this.ultraDockManager1.CaptionStyle = Infragistics.Win.UltraWinDock.CaptionStyle.Office2007;
            dockAreaPane1.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.HorizontalSplit;
            dockAreaPane1.DockedBefore = new System.Guid("512aee3f-6e8d-4e4e-a3a1-707999a1b87e");
            dockableControlPane1.Control = this.ultraExplorerBar1;
            dockableControlPane1.FlyoutSize = new System.Drawing.Size(234, -1);
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(0, 24, 218, 419);
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            dockableControlPane1.Text = "Contacts";
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane1.Size = new System.Drawing.Size(199, 405);
            dockableControlPane2.Control = this.PanelCalendar;
            dockableControlPane2.OriginalControlBounds = new System.Drawing.Rectangle(12, 73, 488, 146);
            dockableControlPane2.Size = new System.Drawing.Size(100, 100);
            dockableControlPane2.Text = "Calendars";
            dockAreaPane2.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane2});
            dockAreaPane2.Size = new System.Drawing.Size(379, 152);
            this.ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1,
            dockAreaPane2});
            this.ultraDockManager1.HostControl = this;
            this.ultraDockManager1.ShowCloseButton = false;
            this.ultraDockManager1.ShowMenuButton = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.UseDefaultContextMenus = false;
            this.ultraDockManager1.WindowStyle = Infragistics.Win.UltraWinDock.WindowStyle.Office2007;
            // 
            // _GisFormUnpinnedTabAreaLeft
            // 
            this._GisFormUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._GisFormUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._GisFormUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 24);
            this._GisFormUnpinnedTabAreaLeft.Name = "_GisFormUnpinnedTabAreaLeft";
            this._GisFormUnpinnedTabAreaLeft.Owner = this.ultraDockManager1;
            this._GisFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 405);
            this._GisFormUnpinnedTabAreaLeft.TabIndex = 13;
            // 
            // _GisFormUnpinnedTabAreaRight
            // 
            this._GisFormUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._GisFormUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._GisFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(583, 24);
            this._GisFormUnpinnedTabAreaRight.Name = "_GisFormUnpinnedTabAreaRight";
            this._GisFormUnpinnedTabAreaRight.Owner = this.ultraDockManager1;
            this._GisFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 405);
            this._GisFormUnpinnedTabAreaRight.TabIndex = 14;
            // 
            // _GisFormUnpinnedTabAreaTop
            // 
            this._GisFormUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._GisFormUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._GisFormUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 24);
            this._GisFormUnpinnedTabAreaTop.Name = "_GisFormUnpinnedTabAreaTop";
            this._GisFormUnpinnedTabAreaTop.Owner = this.ultraDockManager1;
            this._GisFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(583, 0);
            this._GisFormUnpinnedTabAreaTop.TabIndex = 15;
            // 
            // _GisFormUnpinnedTabAreaBottom
            // 
            this._GisFormUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._GisFormUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._GisFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 429);
            this._GisFormUnpinnedTabAreaBottom.Name = "_GisFormUnpinnedTabAreaBottom";
            this._GisFormUnpinnedTabAreaBottom.Owner = this.ultraDockManager1;
            this._GisFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(583, 0);
            this._GisFormUnpinnedTabAreaBottom.TabIndex = 16;
            // 
            // _GisFormAutoHideControl
            // 
            this._GisFormAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._GisFormAutoHideControl.Location = new System.Drawing.Point(483, 24);
            this._GisFormAutoHideControl.Name = "_GisFormAutoHideControl";
            this._GisFormAutoHideControl.Owner = this.ultraDockManager1;
            this._GisFormAutoHideControl.Size = new System.Drawing.Size(239, 419);
            this._GisFormAutoHideControl.TabIndex = 17;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(18, 18);
            this.imageList1.Images.AddStrip(new System.Drawing.Bitmap(90, 18)); // five blank 18x18 placeholders for the list icons
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "ContactGreen.gif");
            this.imageList1.Images.SetKeyName(1, "ContactYellow.gif");
            this.imageList1.Images.SetKeyName(2, "ContactRed.gif");
            this.imageList1.Images.SetKeyName(3, "CalendarGreen.gif");
            this.imageList1.Images.SetKeyName(4, "CalendarRed.gif");
            // 
            // ContextMenuContact
            // 
            this.ContextMenuContact.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ContextMenuContactInvite,
            this.toolStripSeparatorNewContact,
            this.ContextMenuContactMove,
            this.ContextMenuContactRemove,
            this.toolStripSeparatorCheckAll,
            this.ContextMenuContactCheckAll,
            this.ContextMenuContactUncheckAll});
            this.ContextMenuContact.Name = "ContextMenuContact";
            this.ContextMenuContact.Size = new System.Drawing.Size(235, 126);
            this.ContextMenuContact.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuContact_Opening);
            // 
            // ContextMenuContactInvite
            // 
            this.ContextMenuContactInvite.Name = "ContextMenuContactInvite";
            this.ContextMenuContactInvite.Size = new System.Drawing.Size(234, 22);
            this.ContextMenuContactInvite.Text = "Invite New Contact";
            this.ContextMenuContactInvite.Click += new System.EventHandler(this.InviteContact);
            // 
            // toolStripSeparatorNewContact
            // 
            this.toolStripSeparatorNewContact.Name = "toolStripSeparatorNewContact";
            this.toolStripSeparatorNewContact.Size = new System.Drawing.Size(231, 6);
            // 
            // ContextMenuContactMove
            // 
            this.ContextMenuContactMove.Name = "ContextMenuContactMove";
            this.ContextMenuContactMove.Size = new System.Drawing.Size(234, 22);
            this.ContextMenuContactMove.Text = "Move Contact To Group";
            // 
            // ContextMenuContactRemove
            // 
            this.ContextMenuContactRemove.Name = "ContextMenuContactRemove";
            this.ContextMenuContactRemove.Size = new System.Drawing.Size(234, 22);
            this.ContextMenuContactRemove.Text = "Remove Contact";
            this.ContextMenuContactRemove.Click += new System.EventHandler(this.RemoveContacts);
            // 
            // toolStripSeparatorCheckAll
            // 
            this.toolStripSeparatorCheckAll.Name = "toolStripSeparatorCheckAll";
            this.toolStripSeparatorCheckAll.Size = new System.Drawing.Size(231, 6);
            // 
            // ContextMenuContactCheckAll
            // 
            this.ContextMenuContactCheckAll.Name = "ContextMenuContactCheckAll";
            this.ContextMenuContactCheckAll.Size = new System.Drawing.Size(234, 22);
            this.ContextMenuContactCheckAll.Text = "Check All Contacts in Group";
            this.ContextMenuContactCheckAll.Click += new System.EventHandler(this.ContextMenuContactCheckAll_Click);
            // 
            // ContextMenuContactUncheckAll
            // 
            this.ContextMenuContactUncheckAll.Name = "ContextMenuContactUncheckAll";
            this.ContextMenuContactUncheckAll.Size = new System.Drawing.Size(234, 22);
            this.ContextMenuContactUncheckAll.Text = "Un-Check All Contacts in Group";
            this.ContextMenuContactUncheckAll.Click += new System.EventHandler(this.ContextMenuContactUncheckAll_Click);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Controls.Add(this.dockableWindow1);
            this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Right;
            this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea1.Location = new System.Drawing.Point(379, 24);
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Owner = this.ultraDockManager1;
            this.windowDockingArea1.Size = new System.Drawing.Size(204, 405);
            this.windowDockingArea1.TabIndex = 22;
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this.ultraExplorerBar1);
            this.dockableWindow1.Location = new System.Drawing.Point(5, 0);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.ultraDockManager1;
            this.dockableWindow1.Size = new System.Drawing.Size(199, 405);
            this.dockableWindow1.TabIndex = 26;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.AutoPopDelay = 100000;
            this.ultraToolTipManager1.ContainingControl = this;
            this.ultraToolTipManager1.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.Standard;
            this.ultraToolTipManager1.ToolTipImage = Infragistics.Win.ToolTipImage.None;
            this.ultraToolTipManager1.ToolTipTextStyle = Infragistics.Win.ToolTipTextStyle.Raw;
            appearance4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.ultraToolTipManager1.ToolTipTitleAppearance = appearance4;
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Controls.Add(this.dockableWindow2);
            this.windowDockingArea2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.windowDockingArea2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 272);
            this.windowDockingArea2.Name = "windowDockingArea2";
            this.windowDockingArea2.Owner = this.ultraDockManager1;
            this.windowDockingArea2.Size = new System.Drawing.Size(379, 157);
            this.windowDockingArea2.TabIndex = 23;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Controls.Add(this.PanelCalendar);
            this.dockableWindow2.Location = new System.Drawing.Point(0, 5);
            this.dockableWindow2.Name = "dockableWindow2";
            this.dockableWindow2.Owner = this.ultraDockManager1;
            this.dockableWindow2.Size = new System.Drawing.Size(379, 152);
            this.dockableWindow2.TabIndex = 27;
            // 
            // panelIntro
            // 
            this.panelIntro.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.panelIntro.Controls.Add(this.linkLabel4);
            this.panelIntro.Controls.Add(this.pictureBox1);
            this.panelIntro.Controls.Add(this.linkLabel3);
            this.panelIntro.Controls.Add(this.label3);
            this.panelIntro.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelIntro.Location = new System.Drawing.Point(0, 0);
            this.panelIntro.Name = "panelIntro";
            this.panelIntro.Size = new System.Drawing.Size(379, 229);
            this.panelIntro.TabIndex = 24;
            // 
            // linkLabel4
            // 
            this.linkLabel4.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.linkLabel4.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel4.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel4.LinkColor = System.Drawing.Color.Crimson;
            this.linkLabel4.Location = new System.Drawing.Point(-19, 196);
            this.linkLabel4.Name = "linkLabel4";
            this.linkLabel4.Size = new System.Drawing.Size(417, 29);
            this.linkLabel4.TabIndex = 13;
            this.linkLabel4.TabStop = true;
            this.linkLabel4.Text = "If you have been invited to use ZalbeZa, click here to sign in.";
            this.linkLabel4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.linkLabel4.Click += new System.EventHandler(this.SignIn);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.InitialImage")));
            this.pictureBox1.Location = new System.Drawing.Point(114, 26);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(150, 73);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 12;
            this.pictureBox1.TabStop = false;
            // 
            // linkLabel3
            // 
            this.linkLabel3.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.linkLabel3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel3.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel3.LinkColor = System.Drawing.Color.MidnightBlue;
            this.linkLabel3.Location = new System.Drawing.Point(-18, 115);
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.Size = new System.Drawing.Size(415, 23);
            this.linkLabel3.TabIndex = 11;
            this.linkLabel3.TabStop = true;
            this.linkLabel3.Text = "To get started now, click here to add your calendar.";
            this.linkLabel3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.linkLabel3.Click += new System.EventHandler(this.AddCalendar);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label3.Location = new System.Drawing.Point(87, 130);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0, 18);
            this.label3.TabIndex = 10;
            // 
            // ultraDayView1
            // 
            this.ultraDayView1.AutoAppointmentDialog = false;
            this.ultraDayView1.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraDayView1.CalendarInfo = this.ultraCalendarInfo1;
            this.ultraDayView1.CalendarLook = this.ultraCalendarLook1;
            this.ultraDayView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraDayView1.Location = new System.Drawing.Point(0, 0);
            this.ultraDayView1.Name = "ultraDayView1";
            appearance5.AlphaLevel = ((short)(100));
            appearance5.BackColor = System.Drawing.Color.White;
            appearance5.BackColorAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            this.ultraDayView1.SelectedTimeSlotAppearance = appearance5;
            this.ultraDayView1.ShowClickToAddIndicator = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDayView1.ShowOwnerHeader = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDayView1.Size = new System.Drawing.Size(379, 229);
            this.ultraDayView1.TabIndex = 19;
            this.ultraDayView1.Text = "ultraDayView1";
            this.ultraDayView1.TimeSlotInterval = Infragistics.Win.UltraWinSchedule.TimeSlotInterval.ThirtyMinutes;
            this.ultraDayView1.BeforeAppointmentToolTipDisplayed += new Infragistics.Win.UltraWinSchedule.BeforeAppointmentToolTipDisplayedEventHandler(this.ultraDayView1_BeforeAppointmentToolTipDisplayed);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1MinSize = 18;
            this.splitContainer1.Panel2.Controls.Add(this.panelIntro);
            this.splitContainer1.Panel2.Controls.Add(this.ultraDayView1);
            this.splitContainer1.Panel2MinSize = 18;
            this.splitContainer1.Size = new System.Drawing.Size(379, 248);
            this.splitContainer1.SplitterDistance = 18;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 25;
            // 
            // ContextMenuGroup
            // 
            this.ContextMenuGroup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ContextToolStripMenuItemGroupsNew,
            this.toolStripSeparatorNewGroup,
            this.ContextToolStripMenuItemGroupsConfig,
            this.ContextToolStripMenuItemGroupsRemove,
            this.toolStripSeparatorGroupCheckAll,
            this.ContextToolStripMenuItemGroupsCheckAll,
            this.ContextToolStripMenuItemGroupsUnCheckAll});
            this.ContextMenuGroup.Name = "ContextMenuGroup";
            this.ContextMenuGroup.Size = new System.Drawing.Size(235, 126);
            // 
            // ContextToolStripMenuItemGroupsNew
            // 
            this.ContextToolStripMenuItemGroupsNew.Name = "ContextToolStripMenuItemGroupsNew";
            this.ContextToolStripMenuItemGroupsNew.Size = new System.Drawing.Size(234, 22);
            this.ContextToolStripMenuItemGroupsNew.Text = "Add New Group";
            this.ContextToolStripMenuItemGroupsNew.Click += new System.EventHandler(this.NewGroup);
            // 
            // toolStripSeparatorNewGroup
            // 
            this.toolStripSeparatorNewGroup.Name = "toolStripSeparatorNewGroup";
            this.toolStripSeparatorNewGroup.Size = new System.Drawing.Size(231, 6);
            // 
            // ContextToolStripMenuItemGroupsConfig
            // 
            this.ContextToolStripMenuItemGroupsConfig.Name = "ContextToolStripMenuItemGroupsConfig";
            this.ContextToolStripMenuItemGroupsConfig.Size = new System.Drawing.Size(234, 22);
            this.ContextToolStripMenuItemGroupsConfig.Text = "Configure Group";
            this.ContextToolStripMenuItemGroupsConfig.Click += new System.EventHandler(this.ConfigureGroup);
            // 
            // ContextToolStripMenuItemGroupsRemove
            // 
            this.ContextToolStripMenuItemGroupsRemove.Name = "ContextToolStripMenuItemGroupsRemove";
            this.ContextToolStripMenuItemGroupsRemove.Size = new System.Drawing.Size(234, 22);
            this.ContextToolStripMenuItemGroupsRemove.Text = "Remove Group";
            this.ContextToolStripMenuItemGroupsRemove.Click += new System.EventHandler(this.RemoveGroup);
            // 
            // toolStripSeparatorGroupCheckAll
            // 
            this.toolStripSeparatorGroupCheckAll.Name = "toolStripSeparatorGroupCheckAll";
            this.toolStripSeparatorGroupCheckAll.Size = new System.Drawing.Size(231, 6);
            // 
            // ContextToolStripMenuItemGroupsCheckAll
            // 
            this.ContextToolStripMenuItemGroupsCheckAll.Name = "ContextToolStripMenuItemGroupsCheckAll";
            this.ContextToolStripMenuItemGroupsCheckAll.Size = new System.Drawing.Size(234, 22);
            this.ContextToolStripMenuItemGroupsCheckAll.Text = "Check All Contacts in Group";
            this.ContextToolStripMenuItemGroupsCheckAll.Click += new System.EventHandler(this.ContextMenuContactCheckAll_Click);
            // 
            // ContextToolStripMenuItemGroupsUnCheckAll
            // 
            this.ContextToolStripMenuItemGroupsUnCheckAll.Name = "ContextToolStripMenuItemGroupsUnCheckAll";
            this.ContextToolStripMenuItemGroupsUnCheckAll.Size = new System.Drawing.Size(234, 22);
            this.ContextToolStripMenuItemGroupsUnCheckAll.Text = "Un-Check All Contacts in Group";
            this.ContextToolStripMenuItemGroupsUnCheckAll.Click += new System.EventHandler(this.ContextMenuContactUncheckAll_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(215, 6);
            // 
            // GisForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.ClientSize = new System.Drawing.Size(583, 429);
            this.Controls.Add(this._GisFormAutoHideControl);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.windowDockingArea2);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this._GisFormUnpinnedTabAreaTop);
            this.Controls.Add(this._GisFormUnpinnedTabAreaBottom);
            this.Controls.Add(this._GisFormUnpinnedTabAreaLeft);
            this.Controls.Add(this._GisFormUnpinnedTabAreaRight);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "GisForm";
            this.Text = "ZalbeZa";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AppForm_FormClosing);
            this.Load += new System.EventHandler(this.GisForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraExplorerBar1)).EndInit();
            this.PanelCalendar.ResumeLayout(false);
            this.PanelCalendarAdd.ResumeLayout(false);
            this.PanelCalendarAdd.PerformLayout();
            this.ContextMenuCalendar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraMonthViewMulti1)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.ContextMenuContact.ResumeLayout(false);
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.panelIntro.ResumeLayout(false);
            this.panelIntro.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDayView1)).EndInit();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ContextMenuGroup.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

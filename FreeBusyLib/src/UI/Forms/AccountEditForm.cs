/*
 * Dialog that creates or edits one user calendar. It edits a clone of the account and writes to
 * the caller's object only on a successful Save. Picking a calendar type swaps in the matching
 * settings panel, reusing the clone's provider when its type already fits. On Save the name, the
 * type choice and the panel are all validated, and the panel writes into the clone's provider.
 * Only then are the provider and trimmed name copied onto the original account and the stored sync
 * times reset.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FreeBusyLib.UI.UserControls;
using FreeBusyLib.Service;
using FreeBusyLib.Data;
using FreeBusyLib.Util.Calendar;


namespace FreeBusyLib.UI.Forms {
    public class AccountEditForm : System.Windows.Forms.Form {
        private System.Windows.Forms.Button BtnSave;
        private System.Windows.Forms.Button BtnCancel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox ComboAccountType;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Working copy edited by the panels; _originalAccount is what the caller passed in, and it
        /// gets the results only on Save.
        /// </summary>
        private UserCalendar _account;
        private UserCalendar _originalAccount;

        private System.Windows.Forms.ErrorProvider errorProvider;

        FreeBusyUserDataProvider _userDataProvider = null;
        /// <summary>
        /// True for a new calendar; Save then also gives it default start and stop times.
        /// </summary>
        bool _isAdd = false;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox TxtUserName;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button BtnHelp;
        private System.Windows.Forms.Panel panelConfig;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private FreeBusyLib.UI.UserControls.CustomPropertiesUserControlBase _customControl;

        public UserCalendar Account {
            // Returns the caller's object, which holds the saved values after an OK result.
            get { return _originalAccount; }
        }
        public AccountEditForm(FreeBusyUserDataProvider userDataProvider, UserCalendar account, bool newAccount) {
            _userDataProvider = userDataProvider;
            _originalAccount = account;
            _isAdd = newAccount;
            _account = account.Clone();
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.ComboAccountType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.BtnSave = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.TxtUserName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.BtnHelp = new System.Windows.Forms.Button();
            this.panelConfig = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // ComboAccountType
            // 
            this.ComboAccountType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboAccountType.Location = new System.Drawing.Point(99, 40);
            this.ComboAccountType.Name = "ComboAccountType";
            this.ComboAccountType.Size = new System.Drawing.Size(268, 21);
            this.ComboAccountType.TabIndex = 1;
            this.ComboAccountType.SelectedIndexChanged += new System.EventHandler(this.ComboAccountType_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(84, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "Calendar Type:";
            // 
            // BtnSave
            // 
            this.BtnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnSave.BackColor = System.Drawing.SystemColors.Control;
            this.BtnSave.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.BtnSave.Location = new System.Drawing.Point(235, 227);
            this.BtnSave.Name = "BtnSave";
            this.BtnSave.Size = new System.Drawing.Size(75, 23);
            this.BtnSave.TabIndex = 4;
            this.BtnSave.Text = "Save";
            this.BtnSave.UseVisualStyleBackColor = false;
            this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.BtnCancel.Location = new System.Drawing.Point(319, 227);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(75, 23);
            this.BtnCancel.TabIndex = 5;
            this.BtnCancel.Text = "Cancel";
            this.BtnCancel.UseVisualStyleBackColor = false;
            this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.panel2.Controls.Add(this.TxtUserName);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.ComboAccountType);
            this.panel2.Location = new System.Drawing.Point(-1, 61);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(410, 66);
            this.panel2.TabIndex = 1;
            this.panel2.TabStop = true;
            // 
            // TxtUserName
            // 
            this.TxtUserName.Location = new System.Drawing.Point(99, 13);
            this.TxtUserName.MaxLength = 100;
            this.TxtUserName.Name = "TxtUserName";
            this.TxtUserName.Size = new System.Drawing.Size(268, 20);
            this.TxtUserName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Calendar Name:";
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.label3);
            this.panel3.Location = new System.Drawing.Point(-2, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(411, 62);
            this.panel3.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(14, 12);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(392, 45);
            this.label3.TabIndex = 0;
            this.label3.Text = "Configure your calendar to use with ZalbeZa.  After configuration, the free/bu" +
                "sy times in your calendar will be visible in ZalbeZa.";
            // 
            // BtnHelp
            // 
            this.BtnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnHelp.BackColor = System.Drawing.SystemColors.Control;
            this.BtnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.BtnHelp.Location = new System.Drawing.Point(16, 227);
            this.BtnHelp.Name = "BtnHelp";
            this.BtnHelp.Size = new System.Drawing.Size(75, 23);
            this.BtnHelp.TabIndex = 7;
            this.BtnHelp.Text = "Help";
            this.BtnHelp.UseVisualStyleBackColor = false;
            this.BtnHelp.Visible = false;
            this.BtnHelp.Click += new System.EventHandler(this.BtnHelp_Click);
            // 
            // panelConfig
            // 
            this.panelConfig.Location = new System.Drawing.Point(-1, 130);
            this.panelConfig.Name = "panelConfig";
            this.panelConfig.Size = new System.Drawing.Size(410, 82);
            this.panelConfig.TabIndex = 2;
            // 
            // AccountEditForm
            // 
            this.AcceptButton = this.BtnSave;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(253)))));
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(406, 262);
            this.Controls.Add(this.panelConfig);
            this.Controls.Add(this.BtnHelp);
            this.Controls.Add(this.BtnSave);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.BtnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccountEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ZalbeZa - Calendar Configuration";
            this.Load += new System.EventHandler(this.AccountEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        private void AccountEditForm_Load(object sender, System.EventArgs e) {
            InitAccountList();
            TxtUserName.Text = _account.CalendarName;
            // An empty name gets a default: with two calendars already stored it becomes
            // "Calendar(3)", with none it is just "Calendar".
            if (TxtUserName.Text.Length < 1) {
                TxtUserName.Text = "Calendar";
                int count = _userDataProvider.UserDataStore.UserCalendarCollection.Count;
                if (count > 0) {
                    TxtUserName.Text = TxtUserName.Text + "(" + (count + 1) + ")";
                }
            }
            // Setting SelectedItem fires SelectedIndexChanged, which builds the settings panel;
            // "Select..." maps to no panel.
            if (_account.Type == ProviderType.None) {
                ComboAccountType.SelectedItem = "Select...";
            }
            else {
                ComboAccountType.SelectedItem = UserCalendar.ProviderTypeName(_account.Type);
            }
            Activate();
        }

        private void InitAccountList() {
            // Adds one entry per ProviderType value in enum order. None is shown as "Select..."
            // and the rest by their display names, which SetCustomControl must match.
            foreach (ProviderType providerType in Enum.GetValues(typeof(ProviderType))) {
                if (providerType == ProviderType.None) {
                    // NotConfigured and Undefined are aliases of None, so "Select..." is added once.
                    if (!ComboAccountType.Items.Contains("Select..."))
                        ComboAccountType.Items.Add("Select...");
                }
                else {
                    string s = UserCalendar.ProviderTypeName(providerType);
                    ComboAccountType.Items.Add(s);
                }
            }
        }

        private void ComboAccountType_SelectedIndexChanged(object sender, System.EventArgs e) {
            SetCustomControl();
        }

        private void SetCustomControl() {
            // The old panel is taken off and released before a new one is built, so only one is
            // ever shown.
            if (_customControl != null) {
                panelConfig.Controls.Remove(_customControl);
                _customControl.Dispose();
            }
			// The case strings have to equal the names from UserCalendar.ProviderTypeName; any
			// other text, "Select..." included, falls to default and leaves no panel.
			switch (ComboAccountType.SelectedItem.ToString()) {
				case "Google Calendar":
                    // An existing provider of the same type is kept so its saved settings show in
                    // the panel; a different or missing one is replaced by a fresh provider.
                    if (_account.Provider == null || !(_account.Provider is CalendarProviderGoogle)) {
                        _account.Provider = new CalendarProviderGoogle();
                    }
					_customControl = new GoogleProperties(_account.Provider);
					break;
				case "SalesForce.com":
                 if (_account.Provider == null || !(_account.Provider is CalendarProviderSfdc)) {
                    _account.Provider = new CalendarProviderSfdc();
                 }
					_customControl = new SfdcProperties(_account.Provider);
                    break;
                case "iCalendar":
                    if (_account.Provider == null || !(_account.Provider is CalendarProviderIcalendar)) {
                        _account.Provider = new CalendarProviderIcalendar();
                    }
                    _customControl = new IcalendarProperties(_account.Provider);
                    break;
                case "Lotus Notes":
                    if (_account.Provider == null || !(_account.Provider is CalendarProviderLotusNotes)) {
                        _account.Provider = new CalendarProviderLotusNotes();
                    }
                    _customControl = new LotusNotesProperties(_account.Provider);
                    break;
                case "Microsoft Outlook":
                    if (_account.Provider == null || !(_account.Provider is CalendarProviderOutlook)) {
                        _account.Provider = new CalendarProviderOutlook();
                    }
                    _customControl = new OutlookProperties(_account.Provider);
                    break;
                default:
                    _customControl = null;
                    break;
            }
            InitCustomProperties();
        }

        private void InitCustomProperties() {
            if (_customControl != null) {
                // LoadData runs before the panel joins the form; the Outlook panel runs it again
                // in its own Load event once its list is filled.
                _customControl.LoadData();
                panelConfig.Controls.Add(_customControl);
                BtnHelp.Visible = _customControl.CanGiveHelp();
            }
        }
        private void BtnSave_Click(object sender, System.EventArgs e) {
            bool isValid = true;
            try {
                Cursor = Cursors.WaitCursor;
                // Nothing is saved unless every check passes; on failure the form stays open with
                // its error icons.
                isValid = ValidateForm();
                if (isValid) {
                    if (_customControl != null) {
                        // The panel writes its fields into the clone's provider, which the next
                        // line hands to the original account.
                        _customControl.SaveData();
                    }
                    _originalAccount.Provider = _account.Provider;
                    _originalAccount.CalendarName = TxtUserName.Text.Trim();
                    if (_isAdd) {
                        _originalAccount.DefaultStartStopTimes();
                    }
                    _originalAccount.Provider.ResetCacheTime();
                    // These three times are set to the earliest DateTime, so any comparison with a
                    // real time sees them as older.
                    _userDataProvider.LocalDataStorage.DataStore.UserSettings.LastSynchUserCalendarTime = DateTime.MinValue;
                    _userDataProvider.LocalDataStorage.DataStore.UserSettings.LastUserCalendarUpdatedDate = DateTime.MinValue;
                    _userDataProvider.LocalDataStorage.DataStore.UserSettings.LastPublishTime = DateTime.MinValue;
                    DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
			catch (Exception exc) {
                // Any failure while validating or saving is logged and reported to the user.
                new ExceptionLogger(exc);
				MessageForm mForm = new MessageForm("Unable to save at this time, please try again.");
				mForm.ShowDialog();
			}
			finally {
				Cursor = Cursors.Default;
			}		
        }

        /// <summary>
        /// Cancel writes nothing back, so the original account keeps its values.
        /// </summary>
        private void BtnCancel_Click(object sender, System.EventArgs e) {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private bool ValidateForm() {
            // All three checks always run with no early return, so every failing field gets its
            // error icon at once.
            bool isValid = true;

            if (!ValidateCalendarName()) {
                isValid = false;
            }

            if (!ValidateProvider()) {
                isValid = false;
            }

            if (_customControl != null && !_customControl.ValidateData(errorProvider)) {
                isValid = false;
            }

            return isValid;
        }
        private bool ValidateCalendarName() {
            string errorMessage = null;
            // The trimmed text is written back so the user sees, and Save stores, the same name
            // that was checked.
            TxtUserName.Text = TxtUserName.Text.Trim();
            if (TxtUserName.Text.Length < 1) {
                errorMessage = Constants.MESSAGE_CALENDAR_NAME_REQUIRED;
            }
            //
            // check to see if the user has used this name already
            //
            foreach (UserCalendar account in _userDataProvider.UserDataStore.UserCalendarCollection.ToArray()) {
                // Deleted calendars don't count and names compare case-insensitively, so "Work"
                // clashes with "WORK"; the reference check skips the account being edited.
                if (!account.Deleted) {
                    if (TxtUserName.Text.ToUpper() == account.CalendarName.ToUpper()) {
                        //
                        // ignore ourselves
                        //
                        if ((object)account != (object)_originalAccount) {
                            errorMessage = "This calendar name has already been used.  Please select a new calendar name.";
                        }
                    }
                }
            }
            // A null message clears the icon left by an earlier failed attempt.
            errorProvider.SetError(TxtUserName, errorMessage);
            return (errorMessage == null);
        }

        private bool ValidateProvider() {
            string errorMessage = null;
            // Fails while the placeholder entry is still chosen.
            if (ComboAccountType.SelectedItem.ToString() == "Select...") {
                errorMessage = "Please select a Calendar Type.";
            }
            errorProvider.SetError(ComboAccountType, errorMessage);
            return (errorMessage == null);
        }

        private void BtnHelp_Click(object sender, System.EventArgs e) {
            if (_customControl != null && _customControl.CanGiveHelp()) {
                _customControl.Help();
            }
        }
	}
}

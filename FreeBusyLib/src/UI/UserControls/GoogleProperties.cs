/*
 * Settings panel for a Google calendar, bound to the CalendarProviderGoogle passed to its constructor.
 * Two options choose the way in: a Google account (user name and password, read from the account's
 * default feed; the provider's simple mode) or a calendar address (a feed URL). Init shows the fields
 * of the chosen option whenever the panel loads or the option changes. LoadData copies the
 * provider's settings into the controls, ValidateData checks the required fields and tests the
 * entries through the provider (a failure is shown in a message dialog), and SaveData writes them
 * back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FreeBusyLib.Data;
using FreeBusyLib.UI.Forms;
using FreeBusyLib.Service;

namespace FreeBusyLib.UI.UserControls
{
    /// <summary>
    /// SaveData writes every field whichever option is chosen, so the provider keeps both the
    /// account values and the URL.
    /// </summary>
    public class GoogleProperties : FreeBusyLib.UI.UserControls.CustomPropertiesUserControlBase
    {
        #region Data Members
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.RadioButton RadioAccount;
        private System.Windows.Forms.RadioButton RadioAddress;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.Label labelUrl;
        private System.Windows.Forms.TextBox TxtUserName;
        private System.Windows.Forms.TextBox TxtPassword;
        private System.Windows.Forms.TextBox TxtUrl;
        /// <summary>
        /// Every override reads or writes this one provider, and nothing reaches it until SaveData.
        /// </summary>
        private CalendarProviderGoogle _dataProvider;
        #endregion

        #region Constructor
        public GoogleProperties(CalendarProvider account)
        {
            // The cast throws unless the account is a CalendarProviderGoogle.
            _dataProvider = (CalendarProviderGoogle)account;
            // RadioAccount starts checked here, so until LoadData says otherwise the account
            // fields are the ones shown.
            InitializeComponent();
        }
        #endregion

        #region Overrides
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// The user name row and the URL row sit at the same position, so Init must hide one set or
        /// they overlap.
        /// </summary>
        private void InitializeComponent()
        {
            this.RadioAccount = new System.Windows.Forms.RadioButton();
            this.RadioAddress = new System.Windows.Forms.RadioButton();
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelUrl = new System.Windows.Forms.Label();
            this.TxtUserName = new System.Windows.Forms.TextBox();
            this.TxtPassword = new System.Windows.Forms.TextBox();
            this.TxtUrl = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // RadioAccount
            // 
            this.RadioAccount.Checked = true;
            this.RadioAccount.Location = new System.Drawing.Point(11, 0);
            this.RadioAccount.Name = "RadioAccount";
            this.RadioAccount.Size = new System.Drawing.Size(119, 24);
            this.RadioAccount.TabIndex = 1;
            this.RadioAccount.TabStop = true;
            this.RadioAccount.Text = "Google Account";
            this.RadioAccount.CheckedChanged += new System.EventHandler(this.RadioAccount_CheckedChanged);
            // 
            // RadioAddress
            // 
            this.RadioAddress.Location = new System.Drawing.Point(136, 0);
            this.RadioAddress.Name = "RadioAddress";
            this.RadioAddress.Size = new System.Drawing.Size(164, 24);
            this.RadioAddress.TabIndex = 2;
            this.RadioAddress.Text = "Calendar Address (URL)";
            // 
            // labelUserName
            // 
            this.labelUserName.Location = new System.Drawing.Point(8, 33);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(84, 16);
            this.labelUserName.TabIndex = 0;
            this.labelUserName.Text = "User Name:";
            // 
            // TxtUserName
            // 
            this.TxtUserName.Location = new System.Drawing.Point(99, 30);
            this.TxtUserName.Name = "TxtUserName";
            this.TxtUserName.Size = new System.Drawing.Size(268, 20);
            this.TxtUserName.TabIndex = 3;
            // 
            // labelPassword
            // 
            this.labelPassword.Location = new System.Drawing.Point(8, 61);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(84, 16);
            this.labelPassword.TabIndex = 0;
            this.labelPassword.Text = "Password:";
            // 
            // TxtPassword
            // 
            this.TxtPassword.Location = new System.Drawing.Point(99, 58);
            this.TxtPassword.Name = "TxtPassword";
            this.TxtPassword.PasswordChar = '*';
            this.TxtPassword.Size = new System.Drawing.Size(268, 20);
            this.TxtPassword.TabIndex = 4;
            // 
            // labelUrl
            // 
            this.labelUrl.Location = new System.Drawing.Point(8, 33);
            this.labelUrl.Name = "labelUrl";
            this.labelUrl.Size = new System.Drawing.Size(84, 16);
            this.labelUrl.TabIndex = 0;
            this.labelUrl.Text = "Calendar URL:";
            // 
            // TxtUrl
            // 
            this.TxtUrl.Location = new System.Drawing.Point(99, 30);
            this.TxtUrl.Name = "TxtUrl";
            this.TxtUrl.Size = new System.Drawing.Size(268, 20);
            this.TxtUrl.TabIndex = 5;
            // 
            // GoogleProperties
            // 
            this.Controls.Add(this.RadioAccount);
            this.Controls.Add(this.RadioAddress);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.TxtUserName);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.TxtPassword);
            this.Controls.Add(this.labelUrl);
            this.Controls.Add(this.TxtUrl);
            this.Name = "GoogleProperties";
            this.Size = new System.Drawing.Size(392, 80);
            this.Load += new System.EventHandler(this.GoogleProperties_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Event Handlers
        private void GoogleProperties_Load(object sender, System.EventArgs e)
        {
            this.Init();
        }

        /// <summary>
        /// Clicking RadioAddress unchecks RadioAccount, so this single handler fires on a change in
        /// either direction and keeps the fields in step.
        /// </summary>
        private void RadioAccount_CheckedChanged(object sender, System.EventArgs e)
        {
            this.Init();
        }
        #endregion

        #region Methods

        private void Init()
        {
            // The account fields show while the account option is checked, the URL field otherwise.
            bool simple = RadioAccount.Checked;
            labelUserName.Visible = simple;
            TxtUserName.Visible = simple;
            labelPassword.Visible = simple;
            TxtPassword.Visible = simple;
            labelUrl.Visible = !simple;
            TxtUrl.Visible = !simple;
        }

        /// <summary>
        /// The password is stored untrimmed and the user name and URL trimmed; nothing is checked
        /// here, since checking is ValidateData's work.
        /// </summary>
        public override void SaveData()
        {
            _dataProvider.SimpleMode = RadioAccount.Checked;
            _dataProvider.UserName = TxtUserName.Text.Trim();
            _dataProvider.Password = TxtPassword.Text;
            _dataProvider.GooglePath = TxtUrl.Text.Trim();
        }

        public override void LoadData()
        {
            // A new provider (no user name and no path yet) starts on the account option.
            bool simple = _dataProvider.SimpleMode ||
                (_dataProvider.GooglePath == null || _dataProvider.GooglePath.Length == 0);
            // Setting Checked raises CheckedChanged when the state changes, which reruns Init.
            // Example: SimpleMode false with a GooglePath set selects the address option;
            // SimpleMode false with an empty path selects the account option.
            RadioAccount.Checked = simple;
            RadioAddress.Checked = !simple;
            TxtUserName.Text = _dataProvider.UserName;
            TxtPassword.Text = _dataProvider.Password;
            TxtUrl.Text = _dataProvider.GooglePath;
        }

        /// <summary>
        /// All three marks are cleared first, and the checks then stop at the first failure, so at
        /// most one field is marked. The provider's Test runs only once the required fields for the
        /// chosen option are filled, and its message is attached to no field.
        /// </summary>
        public override bool ValidateData(ErrorProvider errorProvider)
        {
            string retVal = null;
            try
            {
                this.ParentForm.Cursor = Cursors.WaitCursor;
                bool simple = RadioAccount.Checked;
                errorProvider.SetError(TxtUserName, null);
                errorProvider.SetError(TxtPassword, null);
                errorProvider.SetError(TxtUrl, null);
                // Example: on the account option, a user name of spaces trims to length 0 and
                // fails here, but a password of spaces passes the next check because it is not
                // trimmed.
                if (simple && TxtUserName.Text.Trim().Length == 0)
                {
                    retVal = "User Name is required";
                    errorProvider.SetError(TxtUserName, retVal);
                }
                else if (simple && TxtPassword.Text.Length == 0)
                {
                    retVal = "Password is required";
                    errorProvider.SetError(TxtPassword, retVal);
                }
                else if (!simple && TxtUrl.Text.Trim().Length == 0)
                {
                    retVal = "Calendar URL is required";
                    errorProvider.SetError(TxtUrl, retVal);
                }
                else
                {
                    // A non-null result is the provider's message, shown in a dialog.
                    retVal = _dataProvider.Test(TxtUserName.Text.Trim(), TxtPassword.Text, TxtUrl.Text.Trim(), simple);
                    if (retVal != null)
                    {
                        MessageForm mf = new MessageForm(retVal);
                        mf.ShowDialog();
                    }
                }
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
            finally
            {
                this.ParentForm.Cursor = Cursors.Default;
            }
            // True only when no required-field message was set and Test returned null.
            return retVal == null;
        }

        public override bool CanGiveHelp()
        {
            return true;
        }

        public override void Help()
        {
            try
            {
                // Any failure to start the help address is caught by the bare catch, which shows
                // the cannot-open message instead.
                System.Diagnostics.Process.Start(Constants.URL_HELP_GOOGLE);
            }
            catch
            {
                MessageForm mf = new MessageForm(Constants.CANNOT_OPEN_BROWSER);
                mf.ShowDialog();
            }
        }

        #endregion
    }
}

/*
 * Settings panel for an iCalendar source, bound to the CalendarProviderIcalendar passed to its
 * constructor. LoadData copies the provider's address into the text box, ValidateData checks that
 * it is filled and asks the provider to test it, and SaveData writes the trimmed address back.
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
    /// Implements the base class overrides to load, check, save and give help for one iCalendar
    /// provider.
    /// </summary>
    public class IcalendarProperties : CustomPropertiesUserControlBase
    {
        #region Data Members
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label labelUrl;
        private System.Windows.Forms.Label labelHint;
        private System.Windows.Forms.TextBox TxtUrl;
        /// <summary>
        /// The only provider this panel reads and writes.
        /// </summary>
        private CalendarProviderIcalendar _dataProvider;
        #endregion

        #region Constructor
        public IcalendarProperties(CalendarProvider account)
        {
            // The cast throws unless the account is a CalendarProviderIcalendar.
            _dataProvider = (CalendarProviderIcalendar)account;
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
        private void InitializeComponent()
        {
            this.labelUrl = new System.Windows.Forms.Label();
            this.labelHint = new System.Windows.Forms.Label();
            this.TxtUrl = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelUrl
            // 
            this.labelUrl.Location = new System.Drawing.Point(8, 3);
            this.labelUrl.Name = "labelUrl";
            this.labelUrl.Size = new System.Drawing.Size(84, 16);
            this.labelUrl.TabIndex = 0;
            this.labelUrl.Text = "Address:";
            // 
            // TxtUrl
            // 
            this.TxtUrl.Location = new System.Drawing.Point(99, 0);
            this.TxtUrl.Name = "TxtUrl";
            this.TxtUrl.Size = new System.Drawing.Size(268, 20);
            this.TxtUrl.TabIndex = 1;
            // 
            // labelHint
            // 
            this.labelHint.Location = new System.Drawing.Point(96, 24);
            this.labelHint.Name = "labelHint";
            this.labelHint.Size = new System.Drawing.Size(280, 32);
            this.labelHint.TabIndex = 2;
            this.labelHint.Text = "The web address (http://...) or the file of an iCalendar (.ics) calendar.";
            // 
            // IcalendarProperties
            // 
            this.Controls.Add(this.labelUrl);
            this.Controls.Add(this.TxtUrl);
            this.Controls.Add(this.labelHint);
            this.Name = "IcalendarProperties";
            this.Size = new System.Drawing.Size(392, 80);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Methods
        public override void SaveData()
        {
            // Whitespace around the address is dropped before it reaches the provider.
            _dataProvider.Url = TxtUrl.Text.Trim();
        }

        public override void LoadData()
        {
            // The stored address is shown as it is; trimming happens only on save.
            TxtUrl.Text = _dataProvider.Url;
        }

        /// <summary>
        /// Unlike the Google panel, a single SetError call after the branches both sets and clears
        /// the mark. Test is given the untrimmed text, while SaveData stores it trimmed.
        /// </summary>
        public override bool ValidateData(ErrorProvider errorProvider)
        {
            string retVal = null;
            try
            {
                this.ParentForm.Cursor = Cursors.WaitCursor;
                // Example: an address of only spaces trims to length 0 and fails here without a
                // dialog, leaving only the mark on the box.
                if (TxtUrl.Text.Trim().Length == 0)
                {
                    retVal = "Address is required";
                }
                else
                {
                    // A non-null result is an error message, shown in a dialog and attached to
                    // the address box; null clears any earlier error.
                    retVal = _dataProvider.Test(TxtUrl.Text);
                    if (retVal != null)
                    {
                        MessageForm mf = new MessageForm(retVal);
                        mf.ShowDialog();
                    }
                }
                errorProvider.SetError(TxtUrl, retVal);
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
            finally
            {
                // The cursor is restored even when Test or the dialog throws; the exception is
                // logged and the result comes from retVal as it stood.
                this.ParentForm.Cursor = Cursors.Default;
            }
            // True only when the address is filled and Test returned null.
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
                // A failure to open the help address shows the cannot-open message instead.
                System.Diagnostics.Process.Start(Constants.URL_HELP_ICALENDAR);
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

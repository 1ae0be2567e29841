/*
 * Settings panel for an Outlook calendar source. On load it fills a drop-down with the calendars
 * the Outlook provider reports, preselects the first one, then reselects the one already saved on
 * the provider. With zero or one calendar it hides the drop-down and shows a message instead.
 * Validation needs a selection and a passing provider test. Saving writes the selected calendar
 * back to the provider object passed to the constructor, which the owning form then keeps.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using FreeBusyLib.Data;
using FreeBusyLib.Service;
using FreeBusyLib.UI.Forms;
using FreeBusyLib.Util.Calendar;

namespace FreeBusyLib.UI.UserControls
{
	public class OutlookProperties : CustomPropertiesUserControlBase
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ComboBox ListBoxCalendars;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelError;

		CalendarProviderOutlook _dataProvider = null;

		public OutlookProperties(CalendarProvider account) {
			// The cast throws if the account's provider is not an Outlook provider, so the owner
			// must pass one; the form creates one before building this panel.
			_dataProvider = (CalendarProviderOutlook)account;
			InitializeComponent();		    
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.ListBoxCalendars = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.labelError = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ListBoxCalendars
            // 
            this.ListBoxCalendars.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ListBoxCalendars.Location = new System.Drawing.Point(99, 0);
            this.ListBoxCalendars.Name = "ListBoxCalendars";
            this.ListBoxCalendars.Size = new System.Drawing.Size(268, 21);
            this.ListBoxCalendars.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Calendar:";
            // 
            // labelError
            // 
            this.labelError.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelError.Location = new System.Drawing.Point(27, 24);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(340, 78);
            this.labelError.TabIndex = 2;
            this.labelError.Text = "error";
            this.labelError.Visible = false;
            this.labelError.Click += new System.EventHandler(this.labelError_Click);
            // 
            // OutlookProperties
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ListBoxCalendars);
            this.Controls.Add(this.labelError);
            this.Name = "OutlookProperties";
            this.Size = new System.Drawing.Size(392, 80);
            this.Load += new System.EventHandler(this.OutlookProperties_Load);
            this.ResumeLayout(false);

        }
		#endregion

		private void OutlookProperties_Load(object sender, System.EventArgs e)
		{
			try {
				Cursor.Current = Cursors.WaitCursor;
                bool isFirst = false;
                FreeBusyLib.Data.OutlookData outlookData = _dataProvider.OutlookData;
                if (_dataProvider != null && outlookData != null && outlookData.Calendars != null) {
                    foreach (OutlookCalendar calendar in outlookData.Calendars) {
                        ListBoxCalendars.Items.Add(calendar);
                        // Only the first calendar is selected here; LoadData below may move the
                        // selection to the saved calendar.
                        if (!isFirst) {
                            ListBoxCalendars.SelectedItem = calendar;
                            isFirst = true;
                        }
                    }
                }
				LoadData();
				// With zero calendars the message moves up into the space the hidden drop-down
				// leaves.
				if (ListBoxCalendars.Items.Count < 1) {
					labelError.Top = 2;
					labelError.Visible = true;
					labelError.Text = "Microsoft Outlook is not configured.  Please re-start Microsoft Outlook and then re-start ZalbeZa before configuring your calendar.  If you continue to receive this message, please contact ZalbeZa support.";
					label1.Visible = false;
					ListBoxCalendars.Visible = false;
				}
				else if (ListBoxCalendars.Items.Count == 1) {
					labelError.Visible = true;
					labelError.Text = "Your Microsoft Outlook calendar is ready to be configured.  Click Save to finish configuration.";	
					label1.Visible = false;
					ListBoxCalendars.Visible = false;
				}
			}
			finally {
				Cursor.Current = Cursors.Default;
			}
		}

		public override void SaveData() {
			// Stores whatever is selected, which is null when the list is empty; ValidateData
			// rejects that case before the form calls this.
			_dataProvider.UserCalendar = (OutlookCalendar)ListBoxCalendars.SelectedItem;
		}

		public override void LoadData() {
			try {
				// A calendar matches only when both EntryId and StoreId equal the saved ones. If
				// several match, the last one wins; with no match the current selection is left as
				// it is.
				int selectedIndex = -1;
				int index = 0;
				if (_dataProvider != null && _dataProvider.UserCalendar != null) {
					foreach (OutlookCalendar calendar in ListBoxCalendars.Items) {
						if (calendar.EntryId == _dataProvider.UserCalendar.EntryId && calendar.StoreId == _dataProvider.UserCalendar.StoreId) {
							selectedIndex = index;
						}
						index += 1;
					}
				}
				if (selectedIndex > -1) {
					ListBoxCalendars.SelectedIndex = selectedIndex;
				}
			}
			catch (System.Exception p) {
				// Any failure is logged and the panel keeps its current selection.
				new ExceptionLogger(p);
			}
		}

		public override bool ValidateData(ErrorProvider errorProvider) {
			string message = null;
			try {
				ParentForm.Cursor = Cursors.WaitCursor;
				// Checks run in order and stop at the first failure: no selection first, then the
				// provider's Test call.
				if (ListBoxCalendars.SelectedItem == null) {
					labelError.Visible = true;
					labelError.Text = "Microsoft Outlook is not configured.  Please re-start Microsoft Outlook and then re-start ZalbeZa before configuring your calendar.  If you continue to receive this message, please contact ZalbeZa support.";
					message = "No Microsoft Outlook calendar was found.";
				}
				else if (!_dataProvider.Test()) {
					labelError.Visible = true;
					labelError.Text = "Microsoft Outlook is not configured.  If you are using Microsoft Outlook, please contact ZalbeZa support.";
					message = "Unable to read Microsoft Outlook calendar.";
				}
			}
			catch (Exception e) {
				new ExceptionLogger(e);
				message = e.Message;
			}
			finally {
				ParentForm.Cursor = Cursors.Default;
			}
            // A null message clears any earlier error on the label, so a passing check removes a
            // stale icon.
            errorProvider.SetError(labelError, message);
            return (message == null);
		}

        public override bool CanGiveHelp() {
            return true;
        }

        public override void Help() {
            try {
                // open help in default browser
                System.Diagnostics.Process.Start("http://www.zalbeza.example/HelpConfigOutlook.aspx");
            }
            catch {
                // Reached when the browser cannot be started.
                MessageForm form = new MessageForm(Constants.CANNOT_OPEN_BROWSER);
                form.ShowDialog();
            }
        }
		#region DoOutlook
		private void BtnUpdateOutlook_Click(object sender, System.EventArgs e)
		{
			bool isFirst = false;
			if (_dataProvider != null && _dataProvider.OutlookData != null && _dataProvider.OutlookData.Calendars != null) {
				foreach (OutlookCalendar calendar in _dataProvider.OutlookData.Calendars) {
					ListBoxCalendars.Items.Add(calendar);
					if (!isFirst) {
						ListBoxCalendars.SelectedItem = calendar;
						isFirst = true;
					}
				}
			}
			if (ListBoxCalendars.Items.Count > 0) {
				labelError.Visible = false;
				label1.Visible = true;
				ListBoxCalendars.Visible = true;
			}
		}
		#endregion

		private void labelError_Click(object sender, System.EventArgs e)
		{
		
		}

	}
}

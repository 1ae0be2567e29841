/*
 * Modal dialog that, on load, asks the supplied FreeBusyUserDataProvider for the current user and
 * the locally stored settings. It then writes one subscription message into labelGroupStatus, with
 * the ServicePaidThrough date formatted into it. The first matching check on the user picks the
 * message. The OK button closes the dialog, and the link label opens Constants.MAIN_URL through
 * the shell.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

using FreeBusyLib.Report;
using FreeBusyLib.Data;
using FreeBusyLib.Service;

namespace FreeBusyLib.UI.Forms
{
	/// <summary>
	/// Summary description for AccountStatusForm.
	/// </summary>
	public class AccountStatusForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button BtnOK;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Supplied by the constructor and read only in the Load handler; if it is null, the access
        /// throws, the exception is logged, and the label stays blank.
        /// </summary>
        private FreeBusyLib.Service.FreeBusyUserDataProvider _userDataProvider;
        private System.Windows.Forms.Label labelGroupStatus;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Stores the provider before InitializeComponent, which wires up the Load handler that
		/// uses it.
		/// </summary>
		public AccountStatusForm(FreeBusyLib.Service.FreeBusyUserDataProvider userDataProvider)
		{
			//
			// Required for Windows Form Designer support
			//
			_userDataProvider = userDataProvider;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccountStatusForm));
			this.BtnOK = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.labelGroupStatus = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.label4 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// BtnOK
			// 
			this.BtnOK.BackColor = System.Drawing.SystemColors.Control;
			this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnOK.Location = new System.Drawing.Point(304, 146);
			this.BtnOK.Name = "BtnOK";
			this.BtnOK.Size = new System.Drawing.Size(75, 23);
			this.BtnOK.TabIndex = 0;
			this.BtnOK.Text = "OK";
			this.BtnOK.UseVisualStyleBackColor = false;
			this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 104);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(123, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "ZalbeZa Pro Status:";
			// 
			// labelGroupStatus
			// 
			this.labelGroupStatus.Location = new System.Drawing.Point(123, 104);
			this.labelGroupStatus.Name = "labelGroupStatus";
			this.labelGroupStatus.Size = new System.Drawing.Size(253, 23);
			this.labelGroupStatus.TabIndex = 3;
			
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(14, 6);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(150, 73);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(8, 80);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(368, 8);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			// 
			// linkLabel1
			// 
			this.linkLabel1.ActiveLinkColor = System.Drawing.Color.Navy;
			this.linkLabel1.LinkColor = System.Drawing.Color.Navy;
			this.linkLabel1.Location = new System.Drawing.Point(184, 48);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(140, 16);
			this.linkLabel1.TabIndex = 13;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "www.zalbeza.example";
			this.linkLabel1.VisitedLinkColor = System.Drawing.Color.Navy;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(184, 31);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(190, 17);
			this.label4.TabIndex = 12;
			this.label4.Text = "For more information, please visit:";
			// 
			// AccountStatusForm
			// 
			this.AcceptButton = this.BtnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(227)), ((System.Byte)(239)), ((System.Byte)(255)));
			this.CancelButton = this.BtnOK;
			this.ClientSize = new System.Drawing.Size(386, 175);
			this.Controls.Add(this.labelGroupStatus);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.BtnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AccountStatusForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ZalbeZa - Account Status";
			this.Load += new System.EventHandler(this.AccountStatusForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void AccountStatusForm_Load(object sender, System.EventArgs e)
		{
            try
            {
                
                FreeBusyLib.Data.User user = _userDataProvider.GetUser();
                FreeBusyLib.Data.UserSettings settings = _userDataProvider.LocalDataStorage.DataStore.UserSettings;
                // If the user or the settings are missing, nothing is written and the label keeps
                // its empty designer text.
                if (user != null && settings != null)
                {
                    
                    settings.ServicePaidThrough.ToString(Constants.SHORT_DATE_FORMAT);
                    string paidThrough = settings.ServicePaidThrough.ToString(Constants.SHORT_DATE_FORMAT);
                    // Checks run in this order and the first true one wins, so a paying user never
                    // sees a trial message; if none matches, the label stays empty.
                    if (user.IsPayingGroups())
                    {
                        labelGroupStatus.Text = String.Format(Constants.MESSAGE_PRO_ENABLED, paidThrough);
                    }
                    else if (user.IsTrialGroups())
                    {
                        labelGroupStatus.Text = String.Format(Constants.MESSAGE_PRO_TRIAL_STARTED, paidThrough);
                    }
                    else if (user.IsTrialGroupsNotStarted())
                    {
                        labelGroupStatus.Text = String.Format(Constants.MESSAGE_PRO_TRIAL_NOT_STARTED, paidThrough);
                    }
                    else if (user.IsTrialGroupsExpired())
                    {
                        labelGroupStatus.Text = String.Format(Constants.MESSAGE_PRO_TRIAL_ENDED, paidThrough);
                    }

                }

            }
            catch (Exception ex)
            {
                // Any failure from the provider, the user checks or formatting is only handed to
                // ExceptionLogger; the dialog still opens with whatever text was set.
                new ExceptionLogger(ex);
            }

		}

		/// <summary>
		/// BtnOK is also both AcceptButton and CancelButton with DialogResult Cancel, so Enter and
		/// Escape close the dialog too.
		/// </summary>
		private void BtnOK_Click(object sender, System.EventArgs e)
		{
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                new ExceptionLogger(ex);
            }
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start(Constants.MAIN_URL);	
			}
			catch
			{
				// The bare catch above turns any failure of Process.Start into a modal MessageForm
				// showing Constants.CANNOT_OPEN_BROWSER.
				MessageForm mf = new MessageForm(Constants.CANNOT_OPEN_BROWSER);
				mf.ShowDialog();
				mf.Dispose();
			}
		}
	}
}

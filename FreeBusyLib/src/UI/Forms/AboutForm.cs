/*
 * The About box: the program's name and version (UserSettings.Version), a link to
 * Constants.MAIN_URL, and a System Information button that opens the DiagnosticForm, from which
 * the user can mail the support report. OK closes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FreeBusyLib.Service;

namespace FreeBusyLib.UI.Forms
{
	/// <summary>
	/// About ZalbeZa.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		#region Fields
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The provider is kept only to hand the same instance to DiagnosticForm when System
		/// Information is clicked.
		/// </summary>
		private FreeBusyUserDataProvider _userDataProvider;

		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Button BtnSystemInfo;
		private System.Windows.Forms.Button BtnOK;
		#endregion
		#region Constructor & Dispose
		public AboutForm(FreeBusyUserDataProvider userDataProvider)
		{
			_userDataProvider = userDataProvider;
			InitializeComponent();
			// This runs after InitializeComponent, because labelVersion exists only from then on;
			// the version goes through a float cast, so its text follows float formatting in the
			// current culture.
			this.labelVersion.Text = "Version " + ((float)_userDataProvider.UserDataStore.UserSettings.Version).ToString();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows.Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.BtnSystemInfo = new System.Windows.Forms.Button();
			this.BtnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelName.Location = new System.Drawing.Point(12, 12);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(260, 26);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "ZalbeZa";
			// 
			// labelVersion
			// 
			this.labelVersion.Location = new System.Drawing.Point(12, 44);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(260, 17);
			this.labelVersion.TabIndex = 1;
			// 
			// linkLabel1
			// 
			this.linkLabel1.ActiveLinkColor = System.Drawing.Color.Navy;
			this.linkLabel1.LinkColor = System.Drawing.Color.Navy;
			this.linkLabel1.Location = new System.Drawing.Point(12, 66);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(260, 17);
			this.linkLabel1.TabIndex = 2;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "www.zalbeza.example";
			this.linkLabel1.VisitedLinkColor = System.Drawing.Color.Navy;
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// BtnSystemInfo
			// 
			this.BtnSystemInfo.BackColor = System.Drawing.SystemColors.Control;
			this.BtnSystemInfo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnSystemInfo.Location = new System.Drawing.Point(12, 100);
			this.BtnSystemInfo.Name = "BtnSystemInfo";
			this.BtnSystemInfo.Size = new System.Drawing.Size(120, 23);
			this.BtnSystemInfo.TabIndex = 3;
			this.BtnSystemInfo.Text = "System Information";
			this.BtnSystemInfo.UseVisualStyleBackColor = false;
			this.BtnSystemInfo.Click += new System.EventHandler(this.BtnSystemInfo_Click);
			// 
			// BtnOK
			// 
			this.BtnOK.BackColor = System.Drawing.SystemColors.Control;
			this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtnOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnOK.Location = new System.Drawing.Point(197, 100);
			this.BtnOK.Name = "BtnOK";
			this.BtnOK.Size = new System.Drawing.Size(75, 23);
			this.BtnOK.TabIndex = 4;
			this.BtnOK.Text = "OK";
			this.BtnOK.UseVisualStyleBackColor = false;
			// 
			// AboutForm
			// 
			this.AcceptButton = this.BtnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.CancelButton = this.BtnOK;
			this.ClientSize = new System.Drawing.Size(284, 135);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.BtnSystemInfo);
			this.Controls.Add(this.BtnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About ZalbeZa";
			this.ResumeLayout(false);

		}
		#endregion Windows.Form Designer generated code
		#region Form Specific EventHandlers
		private void BtnSystemInfo_Click(object sender, System.EventArgs e)
		{
			DiagnosticForm diagnosticForm = new DiagnosticForm(_userDataProvider);
			// The diagnostics dialog copies this box's TopMost so that, when the About box stays
			// on top, the dialog opened from it is not hidden behind it.
			diagnosticForm.TopMost = this.TopMost;
			diagnosticForm.ShowDialog();
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Process.Start opens the address through the shell, normally in the default
				// browser; any failure lands in the catch below and is shown as
				// CANNOT_OPEN_BROWSER instead of escaping the click handler.
				System.Diagnostics.Process.Start(Constants.MAIN_URL);	
			}
			catch
			{
				MessageForm mf = new MessageForm(Constants.CANNOT_OPEN_BROWSER);
				mf.ShowDialog();
			}
		}
		#endregion Form Specific EventHandlers
	}
}

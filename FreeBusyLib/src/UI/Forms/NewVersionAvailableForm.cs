/*
 * Tells the user that a new version of ZalbeZa is out. A required version (a higher whole-number
 * version on the server) says that ZalbeZa will close, which the caller then does; an optional one
 * is only a notice. Download opens Constants.DOWNLOAD_URL in the browser, or shows
 * MESSAGE_UNABLE_TO_OPEN_BROWSER when the browser cannot be started. Callers ignore the result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FreeBusyLib.Service;

namespace FreeBusyLib.UI.Forms
{
	/// <summary>
	/// New version notice, required or optional.
	/// </summary>
	public class NewVersionAvailableForm : System.Windows.Forms.Form
	{
		#region Fields
		private const string MESSAGE_VERSION_REQUIRED =
			"A new version of ZalbeZa is required.\n\n" +
			"This version can no longer be used and ZalbeZa will now close. " +
			"Click Download to get the new version.";

		private const string MESSAGE_VERSION_AVAILABLE =
			"A new version of ZalbeZa is available.\n\n" +
			"Click Download to get the new version.";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Label MainMessage;
		private System.Windows.Forms.Button BtnDownload;
		private System.Windows.Forms.Button BtnClose;
		#endregion
		#region Constructor & Dispose
		public NewVersionAvailableForm(bool required)
		{
			InitializeComponent();
			this.MainMessage.Text = required ? MESSAGE_VERSION_REQUIRED : MESSAGE_VERSION_AVAILABLE;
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
			this.MainMessage = new System.Windows.Forms.Label();
			this.BtnDownload = new System.Windows.Forms.Button();
			this.BtnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// MainMessage
			// 
			this.MainMessage.Location = new System.Drawing.Point(12, 12);
			this.MainMessage.Name = "MainMessage";
			this.MainMessage.Size = new System.Drawing.Size(336, 80);
			this.MainMessage.TabIndex = 0;
			// 
			// BtnDownload
			// 
			this.BtnDownload.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.BtnDownload.BackColor = System.Drawing.SystemColors.Control;
			this.BtnDownload.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnDownload.Location = new System.Drawing.Point(192, 100);
			this.BtnDownload.Name = "BtnDownload";
			this.BtnDownload.Size = new System.Drawing.Size(75, 23);
			this.BtnDownload.TabIndex = 1;
			this.BtnDownload.Text = "Download";
			this.BtnDownload.UseVisualStyleBackColor = false;
			this.BtnDownload.Click += new System.EventHandler(this.BtnDownload_Click);
			// 
			// BtnClose
			// 
			this.BtnClose.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.BtnClose.BackColor = System.Drawing.SystemColors.Control;
			this.BtnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnClose.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnClose.Location = new System.Drawing.Point(273, 100);
			this.BtnClose.Name = "BtnClose";
			this.BtnClose.Size = new System.Drawing.Size(75, 23);
			this.BtnClose.TabIndex = 2;
			this.BtnClose.Text = "Close";
			this.BtnClose.UseVisualStyleBackColor = false;
			// 
			// NewVersionAvailableForm
			// 
			this.AcceptButton = this.BtnDownload;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.CancelButton = this.BtnClose;
			this.ClientSize = new System.Drawing.Size(360, 135);
			this.Controls.Add(this.MainMessage);
			this.Controls.Add(this.BtnDownload);
			this.Controls.Add(this.BtnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewVersionAvailableForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ZalbeZa - New Version";
			this.ResumeLayout(false);

		}
		#endregion Windows.Form Designer generated code
		#region Form Specific EventHandlers
		/// <summary>
		/// Opens the download page and closes the notice.
		/// </summary>
		private void BtnDownload_Click(object sender, System.EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start(Constants.DOWNLOAD_URL);
			}
			catch
			{
				MessageForm messageForm = new MessageForm(Constants.MESSAGE_UNABLE_TO_OPEN_BROWSER);
				messageForm.ShowDialog();
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		#endregion Form Specific EventHandlers
	}
}

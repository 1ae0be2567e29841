/*
 * Tools > My Email Accounts: lists the e-mail addresses of the signed-in user's account, as the
 * background sync brings them down from the server (UserEmailCollection, deleted ones left out).
 * Close ends it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FreeBusyLib.Data;
using FreeBusyLib.Service;

namespace FreeBusyLib.UI.Forms
{
	/// <summary>
	/// The user's e-mail addresses.
	/// </summary>
	public class EmailAliasListForm : System.Windows.Forms.Form
	{
		#region Fields
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private FreeBusyUserDataProvider _userDataProvider;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox listEmails;
		private System.Windows.Forms.Button BtnClose;
		#endregion
		#region Constructor & Dispose
		public EmailAliasListForm(FreeBusyUserDataProvider userDataProvider)
		{
			_userDataProvider = userDataProvider;
			InitializeComponent();
			foreach (UserEmail email in _userDataProvider.UserDataStore.UserEmailCollection.ToArray())
			{
				if (!email.Deleted)
				{
					this.listEmails.Items.Add(email);
				}
			}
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
			this.label1 = new System.Windows.Forms.Label();
			this.listEmails = new System.Windows.Forms.ListBox();
			this.BtnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(336, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "Email accounts of your ZalbeZa account:";
			// 
			// listEmails
			// 
			this.listEmails.Location = new System.Drawing.Point(12, 34);
			this.listEmails.Name = "listEmails";
			this.listEmails.Size = new System.Drawing.Size(336, 108);
			this.listEmails.TabIndex = 1;
			// 
			// BtnClose
			// 
			this.BtnClose.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.BtnClose.BackColor = System.Drawing.SystemColors.Control;
			this.BtnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnClose.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnClose.Location = new System.Drawing.Point(273, 152);
			this.BtnClose.Name = "BtnClose";
			this.BtnClose.Size = new System.Drawing.Size(75, 23);
			this.BtnClose.TabIndex = 2;
			this.BtnClose.Text = "Close";
			this.BtnClose.UseVisualStyleBackColor = false;
			// 
			// EmailAliasListForm
			// 
			this.AcceptButton = this.BtnClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.CancelButton = this.BtnClose;
			this.ClientSize = new System.Drawing.Size(360, 187);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.listEmails);
			this.Controls.Add(this.BtnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EmailAliasListForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ZalbeZa - My Email Accounts";
			this.ResumeLayout(false);

		}
		#endregion Windows.Form Designer generated code
	}
}

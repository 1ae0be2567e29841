/*
 * Dialog that asks the user to confirm turning down a share from one attendee and lets them type
 * an optional message of up to 1000 characters. On load the label is filled from a format constant
 * with the attendee's display name and email. Reject sets the flag and closes; Cancel, Escape or
 * closing the window leave it false. The caller reads Reject and RejectMessage after the dialog
 * closes, since the Reject button sets no DialogResult of its own.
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
	/// Summary description for AttendeeRejectionForm.
	/// </summary>
	public class AttendeeRejectionForm : System.Windows.Forms.Form
	{
		#region Fields
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private FreeBusyLib.Data.ProfileMember _attendee;

		private System.Windows.Forms.Label MainMessage;
		private System.Windows.Forms.Button RejectButton;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.RichTextBox Message;

		// user response
		private bool _reject;
		#endregion
		#region Public Members
		public bool Reject
		{
			get
			{
				return _reject;
			}
		}
		public string RejectMessage
		{
			get
			{
				return this.Message.Text;
			}
		}
		#endregion Public Members
		#region Constructor & Dispose
		/// <summary>
		/// The attendee is read only in the Load handler, so a null attendee fails there, is
		/// logged, and leaves the label empty.
		/// </summary>
		public AttendeeRejectionForm(FreeBusyLib.Data.ProfileMember attendee)
		{
			InitializeComponent();
			_attendee = attendee;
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
			this.RejectButton = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.Message = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// MainMessage
			// 
			this.MainMessage.Location = new System.Drawing.Point(8, 12);
			this.MainMessage.Name = "MainMessage";
			this.MainMessage.Size = new System.Drawing.Size(316, 40);
			this.MainMessage.TabIndex = 0;
			// 
			// RejectButton
			// 
			this.RejectButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.RejectButton.BackColor = System.Drawing.SystemColors.Control;
			this.RejectButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.RejectButton.Location = new System.Drawing.Point(166, 170);
			this.RejectButton.Name = "RejectButton";
			this.RejectButton.Size = new System.Drawing.Size(75, 23);
			this.RejectButton.TabIndex = 2;
			this.RejectButton.Text = "Reject";
			this.RejectButton.UseVisualStyleBackColor = false;
			this.RejectButton.Click += new System.EventHandler(this.RejectButton_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.CancelBtn.BackColor = System.Drawing.SystemColors.Control;
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.CancelBtn.Location = new System.Drawing.Point(247, 170);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(75, 23);
			this.CancelBtn.TabIndex = 3;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.UseVisualStyleBackColor = false;
			this.CancelBtn.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// Message
			// 
			this.Message.Location = new System.Drawing.Point(11, 60);
			this.Message.MaxLength = 1000;
			this.Message.Name = "Message";
			this.Message.Size = new System.Drawing.Size(311, 96);
			this.Message.TabIndex = 1;
			this.Message.Text = "";
			// 
			// AttendeeRejectionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(334, 205);
			this.Controls.Add(this.Message);
			this.Controls.Add(this.MainMessage);
			this.Controls.Add(this.RejectButton);
			this.Controls.Add(this.CancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AttendeeRejectionForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ZalbeZa";
			this.Load += new System.EventHandler(this.AttendeeRejectionForm_Load);
			this.ResumeLayout(false);

		}
		#endregion Windows.Form Designer generated code
		#region Forms EventHandlers
		#region Form_Load
		private void AttendeeRejectionForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				// set the main message
				this.MainMessage.Text = string.Format(Constants.MESSAGE_REJECT_SHARE, _attendee.DisplayNameWithEmail);
			}
			catch(System.Exception ex)
			{
				// The exception is logged through the ExceptionLogger constructor and swallowed,
				// so the dialog still opens with a blank label.
				new ExceptionLogger(ex); 
			}
		}
		#endregion Form_Load
		#region Form Specific EventHandlers
		#region RejectButton_Click
		private void RejectButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				_reject = true;
				this.Close();
			}
			catch(System.Exception ex)
			{
				new ExceptionLogger(ex); 
			}
		}
		#endregion RejectButton_Click

		#region CancelButton_Click
		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// User hasn't made any final decision at this time
				_reject = false;
				this.Close();
			}
			catch(System.Exception ex)
			{
				new ExceptionLogger(ex); 
			}
		}
		#endregion CancelButton_Click
		#endregion Form Specific EventHandlers
		#endregion Form EventHandlers
    }
}

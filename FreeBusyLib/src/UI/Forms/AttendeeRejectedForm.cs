/*
 * Tells the user that a contact turned down the user's invitation to share availability, and
 * shows the note the contact sent with the rejection (read only; empty when there was none).
 * The caller acknowledges the rejection after the dialog closes, whatever the result.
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
	/// Notice of a rejected invitation.
	/// </summary>
	public class AttendeeRejectedForm : System.Windows.Forms.Form
	{
		#region Fields
		/// <summary>
		/// The placeholder {0} is filled in the Load handler with the contact's display name and
		/// e-mail address.
		/// </summary>
		private const string MESSAGE_REJECTED = "{0} has chosen not to share their availability with you.";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The contact is only stored here; its text is read in Load, when the form is first shown,
		/// not at construction.
		/// </summary>
		private FreeBusyLib.Data.ProfileMember _attendee;

		private System.Windows.Forms.Label MainMessage;
		private System.Windows.Forms.Label labelNote;
		private System.Windows.Forms.RichTextBox Message;
		private System.Windows.Forms.Button BtnOK;
		#endregion
		#region Constructor & Dispose
		public AttendeeRejectedForm(FreeBusyLib.Data.ProfileMember attendee)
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
			this.labelNote = new System.Windows.Forms.Label();
			this.Message = new System.Windows.Forms.RichTextBox();
			this.BtnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// MainMessage
			// 
			this.MainMessage.Location = new System.Drawing.Point(8, 12);
			this.MainMessage.Name = "MainMessage";
			this.MainMessage.Size = new System.Drawing.Size(316, 40);
			this.MainMessage.TabIndex = 0;
			// 
			// labelNote
			// 
			this.labelNote.Location = new System.Drawing.Point(8, 56);
			this.labelNote.Name = "labelNote";
			this.labelNote.Size = new System.Drawing.Size(316, 16);
			this.labelNote.TabIndex = 1;
			this.labelNote.Text = "Note:";
			// 
			// Message
			// 
			this.Message.Location = new System.Drawing.Point(11, 74);
			this.Message.Name = "Message";
			this.Message.ReadOnly = true;
			this.Message.Size = new System.Drawing.Size(311, 82);
			this.Message.TabIndex = 2;
			this.Message.Text = "";
			// 
			// BtnOK
			// 
			this.BtnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.BtnOK.BackColor = System.Drawing.SystemColors.Control;
			this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtnOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnOK.Location = new System.Drawing.Point(247, 170);
			this.BtnOK.Name = "BtnOK";
			this.BtnOK.Size = new System.Drawing.Size(75, 23);
			this.BtnOK.TabIndex = 3;
			this.BtnOK.Text = "OK";
			this.BtnOK.UseVisualStyleBackColor = false;
			// 
			// AttendeeRejectedForm
			// 
			this.AcceptButton = this.BtnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.CancelButton = this.BtnOK;
			this.ClientSize = new System.Drawing.Size(334, 205);
			this.Controls.Add(this.MainMessage);
			this.Controls.Add(this.labelNote);
			this.Controls.Add(this.Message);
			this.Controls.Add(this.BtnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AttendeeRejectedForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ZalbeZa";
			this.Load += new System.EventHandler(this.AttendeeRejectedForm_Load);
			this.ResumeLayout(false);

		}
		#endregion Windows.Form Designer generated code
		#region Form_Load
		private void AttendeeRejectedForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Any exception while reading the contact, a null one for instance, is logged, and
				// the dialog still opens with whatever text was set, so a bad record never stops
				// the caller from acknowledging the rejection.
				this.MainMessage.Text = string.Format(MESSAGE_REJECTED, _attendee.DisplayNameWithEmail);
				// The note goes into a read-only box, so the user can select and copy it but not
				// edit it.
				this.Message.Text = _attendee.AdditionResponseMessage;
			}
			catch(System.Exception ex)
			{
				new ExceptionLogger(ex); 
			}
		}
		#endregion Form_Load
	}
}

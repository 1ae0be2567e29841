/*
 * A one-off hint with a "Don't show this tip again" check box. The caller reads Dismiss after the
 * dialog closes and stores it as the tip's "don't show again" setting, so the tip keeps coming
 * back until the box is ticked. The TipType picks the text: after a calendar is added, after an
 * invitation is sent, and when every calendar is Not Configured on this computer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FreeBusyLib.UI.Forms
{
	/// <summary>
	/// Which tip a TipForm shows.
	/// </summary>
	public enum TipType
	{
		CalendarNew,
		ContactNew,
		CalendarInvaid
	}

	/// <summary>
	/// Shows one tip with a dismiss check box.
	/// </summary>
	public class TipForm : System.Windows.Forms.Form
	{
		#region Fields
		private const string TIP_CALENDAR_NEW =
			"Your calendar has been added.\n\n" +
			"The busy time of every ticked calendar in the Calendars list shows in My Schedule " +
			"and is shared with your contacts. Untick a calendar to hide it from the schedule.";

		private const string TIP_CONTACT_NEW =
			"Your invitation has been sent.\n\n" +
			"The contact is listed as pending until they accept your invitation. " +
			"Once they accept, their availability shows in Contacts Schedule.";

		private const string TIP_CALENDAR_INVALID =
			"Your calendars have not been configured on this computer.\n\n" +
			"Use Calendars > Configure Calendar to choose, for each calendar, " +
			"where its busy time is read from on this computer.";

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Label MainMessage;
		private System.Windows.Forms.CheckBox CheckDismiss;
		private System.Windows.Forms.Button BtnOK;
		#endregion
		#region Public Members
		/// <summary>
		/// True when the user ticked "Don't show this tip again".
		/// </summary>
		public bool Dismiss
		{
			get
			{
				return this.CheckDismiss.Checked;
			}
		}
		#endregion Public Members
		#region Constructor & Dispose
		public TipForm(TipType tipType)
		{
			InitializeComponent();
			switch (tipType)
			{
				case TipType.CalendarNew:
					this.MainMessage.Text = TIP_CALENDAR_NEW;
					break;
				case TipType.ContactNew:
					this.MainMessage.Text = TIP_CONTACT_NEW;
					break;
				case TipType.CalendarInvaid:
					this.MainMessage.Text = TIP_CALENDAR_INVALID;
					break;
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
			this.MainMessage = new System.Windows.Forms.Label();
			this.CheckDismiss = new System.Windows.Forms.CheckBox();
			this.BtnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// MainMessage
			// 
			this.MainMessage.Location = new System.Drawing.Point(12, 12);
			this.MainMessage.Name = "MainMessage";
			this.MainMessage.Size = new System.Drawing.Size(336, 100);
			this.MainMessage.TabIndex = 0;
			// 
			// CheckDismiss
			// 
			this.CheckDismiss.Location = new System.Drawing.Point(12, 118);
			this.CheckDismiss.Name = "CheckDismiss";
			this.CheckDismiss.Size = new System.Drawing.Size(240, 20);
			this.CheckDismiss.TabIndex = 1;
			this.CheckDismiss.Text = "Don\'t show this tip again";
			// 
			// BtnOK
			// 
			this.BtnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.BtnOK.BackColor = System.Drawing.SystemColors.Control;
			this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtnOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnOK.Location = new System.Drawing.Point(273, 145);
			this.BtnOK.Name = "BtnOK";
			this.BtnOK.Size = new System.Drawing.Size(75, 23);
			this.BtnOK.TabIndex = 2;
			this.BtnOK.Text = "OK";
			this.BtnOK.UseVisualStyleBackColor = false;
			// 
			// TipForm
			// 
			this.AcceptButton = this.BtnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.CancelButton = this.BtnOK;
			this.ClientSize = new System.Drawing.Size(360, 180);
			this.Controls.Add(this.MainMessage);
			this.Controls.Add(this.CheckDismiss);
			this.Controls.Add(this.BtnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TipForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ZalbeZa - Tip";
			this.ResumeLayout(false);

		}
		#endregion Windows.Form Designer generated code
	}
}

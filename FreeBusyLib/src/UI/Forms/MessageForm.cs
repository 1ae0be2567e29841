/*
 * The program's modal message box: one message, which may hold line breaks, under the normal
 * title, and an OK button that closes it. Callers ignore the result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FreeBusyLib.UI.Forms
{
	/// <summary>
	/// Shows a message with an OK button.
	/// </summary>
	public class MessageForm : System.Windows.Forms.Form
	{
		#region Fields
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Label MainMessage;
		private System.Windows.Forms.Button BtnOK;
		#endregion
		#region Constructor & Dispose
		public MessageForm(string message)
		{
			InitializeComponent();
			this.MainMessage.Text = message;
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
			this.BtnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// MainMessage
			// 
			this.MainMessage.Location = new System.Drawing.Point(12, 12);
			this.MainMessage.Name = "MainMessage";
			this.MainMessage.Size = new System.Drawing.Size(336, 120);
			this.MainMessage.TabIndex = 0;
			// 
			// BtnOK
			// 
			this.BtnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.BtnOK.BackColor = System.Drawing.SystemColors.Control;
			this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtnOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnOK.Location = new System.Drawing.Point(273, 140);
			this.BtnOK.Name = "BtnOK";
			this.BtnOK.Size = new System.Drawing.Size(75, 23);
			this.BtnOK.TabIndex = 1;
			this.BtnOK.Text = "OK";
			this.BtnOK.UseVisualStyleBackColor = false;
			// 
			// MessageForm
			// 
			this.AcceptButton = this.BtnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.CancelButton = this.BtnOK;
			this.ClientSize = new System.Drawing.Size(360, 175);
			this.Controls.Add(this.MainMessage);
			this.Controls.Add(this.BtnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Constants.MESSAGEBOX_TITLE_NORMAL;
			this.ResumeLayout(false);

		}
		#endregion Windows.Form Designer generated code
	}
}

/*
 * Asks the user to confirm an action: a header line, a bulleted list of what the action touches,
 * and OK/Cancel. OK returns DialogResult.OK, which the caller takes as "proceed"; Cancel, Escape
 * or closing the window return Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FreeBusyLib.UI.Forms
{
	/// <summary>
	/// Confirmation dialog with a header and a list of items.
	/// </summary>
	public class ConfirmForm : System.Windows.Forms.Form
	{
		#region Fields
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Label Header;
		private System.Windows.Forms.ListBox Items;
		private System.Windows.Forms.Button BtnOK;
		private System.Windows.Forms.Button CancelBtn;
		#endregion
		#region Constructor & Dispose
		public ConfirmForm(string header, List<string> items)
		{
			InitializeComponent();
			this.Header.Text = header;
			foreach (string item in items)
			{
				this.Items.Items.Add("\u2022 " + item);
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
			this.Header = new System.Windows.Forms.Label();
			this.Items = new System.Windows.Forms.ListBox();
			this.BtnOK = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// Header
			// 
			this.Header.Location = new System.Drawing.Point(12, 12);
			this.Header.Name = "Header";
			this.Header.Size = new System.Drawing.Size(336, 20);
			this.Header.TabIndex = 0;
			// 
			// Items
			// 
			this.Items.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.Items.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.Items.Location = new System.Drawing.Point(24, 36);
			this.Items.Name = "Items";
			this.Items.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this.Items.Size = new System.Drawing.Size(324, 95);
			this.Items.TabIndex = 1;
			// 
			// BtnOK
			// 
			this.BtnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.BtnOK.BackColor = System.Drawing.SystemColors.Control;
			this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtnOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.BtnOK.Location = new System.Drawing.Point(192, 140);
			this.BtnOK.Name = "BtnOK";
			this.BtnOK.Size = new System.Drawing.Size(75, 23);
			this.BtnOK.TabIndex = 2;
			this.BtnOK.Text = "OK";
			this.BtnOK.UseVisualStyleBackColor = false;
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.CancelBtn.BackColor = System.Drawing.SystemColors.Control;
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.CancelBtn.Location = new System.Drawing.Point(273, 140);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(75, 23);
			this.CancelBtn.TabIndex = 3;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.UseVisualStyleBackColor = false;
			// 
			// ConfirmForm
			// 
			this.AcceptButton = this.BtnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(360, 175);
			this.Controls.Add(this.Header);
			this.Controls.Add(this.Items);
			this.Controls.Add(this.BtnOK);
			this.Controls.Add(this.CancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfirmForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Constants.MESSAGEBOX_TITLE_CONFIRM;
			this.ResumeLayout(false);

		}
		#endregion Windows.Form Designer generated code
	}
}

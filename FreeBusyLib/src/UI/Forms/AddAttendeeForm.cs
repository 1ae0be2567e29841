/*
 * Dialog that collects a contact's email, the address to send the invitation from, a target group
 * and an optional message, and reports them through read-only properties. The caller builds it
 * with a data provider, an optional group and an optional default email, shows it, then reads
 * AddUser. Only a click on Add whose entry passes ValidateEmail sets AddUser before closing. On
 * load both combo boxes are filled from the stored data. Validation trims the entry, matches it
 * against the shared email pattern and rejects the user's own non-deleted addresses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FreeBusyLib.Data;
using FreeBusyLib.Service;
using FreeBusyLib.UI;


namespace FreeBusyLib.UI.Forms
{
	/// <summary>
	/// Dialog for inviting a contact to share their availability.
	/// </summary>
	public class AddAttendeeForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox Email;
		private System.Windows.Forms.Label labelEmail;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.RichTextBox MessageText;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.ComboBox comboBoxProfile;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// This stays false unless Add passes validation, so closing with Cancel, Escape or the
		/// title bar all read as no invitation.
		/// </summary>
		private bool _addUser = false;
		private FreeBusyLib.Service.FreeBusyUserDataProvider _userDataProvider;
		private FreeBusyLib.Data.Profile _group;
		private System.Windows.Forms.ComboBox comboBoxSendAs;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label labelSendAs;
		/// <summary>
		/// This outer height is applied when the send-as row is hidden. The group list, message and
		/// buttons are anchored to the bottom, so they move up with the shrunk edge.
		/// </summary>
		private const int HEIGHT_SMALL = 335;

		public bool AddUser
		{
			get{ return _addUser; }
		}

		public string EmailToAdd
		{
			get{ return Email.Text; }
		}

		public string Message
		{
			get{ return MessageText.Text; }
		}

		public Profile SelectedGroup
		{
			get{ return (Profile)comboBoxProfile.SelectedItem; }
		}

		public string SelectedSendAsUser
		{
			// Before any address has been confirmed by the server the list is empty, and the
			// invitation goes out from the account's own address.
			get{ return comboBoxSendAs.SelectedItem == null ? _userDataProvider.UserDataStore.User.Email : ((UserEmail)comboBoxSendAs.SelectedItem).EmailAddress; }
		}

		private string _emailDefault = "";
		public AddAttendeeForm(FreeBusyUserDataProvider userDataProvider, Profile group, string emailDefault)
		{
			_userDataProvider = userDataProvider;
			_group = group;

			// With no group passed, the store's default group is used, so InitProfileList still
			// has one to preselect.
			if (_group == null)
			{
				_group = _userDataProvider.LocalDataStorage.DataStore.GroupCollection.GetDefualtProfile();
			}
			
			InitializeComponent();

			// A null default keeps the field's initial value. The text reaches the box only in the
			// Load handler.
			if (emailDefault != null)
			{
				_emailDefault = emailDefault;
			}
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
			this.components = new System.ComponentModel.Container();
			this.Email = new System.Windows.Forms.TextBox();
			this.AddButton = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.labelEmail = new System.Windows.Forms.Label();
			this.MessageText = new System.Windows.Forms.RichTextBox();
			this.labelMessage = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.comboBoxProfile = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxSendAs = new System.Windows.Forms.ComboBox();
			this.labelSendAs = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// Email
			// 
			this.Email.Location = new System.Drawing.Point(100, 66);
			this.Email.MaxLength = 100;
			this.Email.Name = "Email";
			this.Email.Size = new System.Drawing.Size(266, 20);
			this.Email.TabIndex = 0;
			// 
			// AddButton
			// 
			this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.AddButton.BackColor = System.Drawing.SystemColors.Control;
			this.AddButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.AddButton.Location = new System.Drawing.Point(224, 307);
			this.AddButton.Name = "AddButton";
			this.AddButton.Size = new System.Drawing.Size(75, 23);
			this.AddButton.TabIndex = 6;
			this.AddButton.Text = "Add";
			this.AddButton.UseVisualStyleBackColor = false;
			this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CancelBtn.BackColor = System.Drawing.SystemColors.Control;
			this.CancelBtn.CausesValidation = false;
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.CancelBtn.Location = new System.Drawing.Point(308, 307);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(75, 23);
			this.CancelBtn.TabIndex = 7;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.UseVisualStyleBackColor = false;
			this.CancelBtn.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// labelEmail
			// 
			this.labelEmail.Location = new System.Drawing.Point(12, 69);
			this.labelEmail.Name = "labelEmail";
			this.labelEmail.Size = new System.Drawing.Size(88, 16);
			this.labelEmail.TabIndex = 4;
			this.labelEmail.Text = "Contact\'s Email:";
			// 
			// MessageText
			// 
			this.MessageText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.MessageText.CausesValidation = false;
			this.MessageText.Location = new System.Drawing.Point(12, 179);
			this.MessageText.MaxLength = 1000;
			this.MessageText.Name = "MessageText";
			this.MessageText.Size = new System.Drawing.Size(372, 120);
			this.MessageText.TabIndex = 5;
			this.MessageText.Text = "";
			// 
			// labelMessage
			// 
			this.labelMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelMessage.Location = new System.Drawing.Point(12, 159);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(212, 16);
			this.labelMessage.TabIndex = 6;
			this.labelMessage.Text = "Enter an introduction message (optional):";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// comboBoxProfile
			// 
			this.comboBoxProfile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.comboBoxProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxProfile.Location = new System.Drawing.Point(100, 120);
			this.comboBoxProfile.Name = "comboBoxProfile";
			this.comboBoxProfile.Size = new System.Drawing.Size(283, 21);
			this.comboBoxProfile.Sorted = true;
			this.comboBoxProfile.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.Location = new System.Drawing.Point(12, 123);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(76, 16);
			this.label1.TabIndex = 8;
			this.label1.Text = "Add to Group:";
			// 
			// comboBoxSendAs
			// 
			this.comboBoxSendAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSendAs.Location = new System.Drawing.Point(100, 92);
			this.comboBoxSendAs.Name = "comboBoxSendAs";
			this.comboBoxSendAs.Size = new System.Drawing.Size(282, 21);
			this.comboBoxSendAs.TabIndex = 2;
			// 
			// labelSendAs
			// 
			this.labelSendAs.Location = new System.Drawing.Point(12, 95);
			this.labelSendAs.Name = "labelSendAs";
			this.labelSendAs.Size = new System.Drawing.Size(84, 16);
			this.labelSendAs.TabIndex = 12;
			this.labelSendAs.Text = "Knows You As:";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.label2);
			this.panel1.Location = new System.Drawing.Point(-2, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(399, 54);
			this.panel1.TabIndex = 13;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(13, 12);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(381, 40);
			this.label2.TabIndex = 0;
			this.label2.Text = "Invite a contact to share their availability with you.  If your contact is not an " +
				"ZalbeZa user, they will be sent an invitation via email.";
			// 
			// AddAttendeeForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(227)), ((System.Byte)(239)), ((System.Byte)(255)));
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(394, 339);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.comboBoxSendAs);
			this.Controls.Add(this.comboBoxProfile);
			this.Controls.Add(this.Email);
			this.Controls.Add(this.labelSendAs);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.MessageText);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.labelEmail);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.AddButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddAttendeeForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ZalbeZa - Invite Contact";
			this.Closed += new System.EventHandler(this.AddAttendeeForm_Closed);
			this.Load += new System.EventHandler(this.AddAttendeeForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void AddAttendeeForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				Email.Text = _emailDefault;
				MessageText.Text = FreeBusyLib.UI.Constants.MESSAGE_INVITATION_DEFAULT;
				// An exception from InitSendAsList skips InitProfileList. The group list is then
				// left empty and SelectedGroup returns null.
				InitSendAsList();
				InitProfileList();
			}
			catch(Exception exc)
			{
				new ExceptionLogger(exc);
			}
		}

		private void AddButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// When validation fails, the error icon marks the box and the dialog stays open
				// for another try.
				if(ValidateEmail())
				{
					_addUser = true;
					Close();
				}
			}
			catch(Exception exc)
			{
				new ExceptionLogger(exc);
			}
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				_addUser = false;
				Close();
			}
			catch(Exception exc)
			{
				new ExceptionLogger(exc);
			}
		}

		private void AddAttendeeForm_Closed(object sender, System.EventArgs e)
		{		
		}

		private bool ValidateEmail()
		{					
			// The trimmed text is written back into the box, so EmailToAdd returns exactly what
			// the checks approved.
			Email.Text = Email.Text.Trim();
			string message = null;

			if (Email.Text.Length == 0)
			{
				message = FreeBusyLib.UI.Constants.MESSAGE_INVALID_EMAIL_ENTERED;
			}
			else if (!System.Text.RegularExpressions.Regex.IsMatch(Email.Text, FreeBusyLib.UI.Constants.EXPRESSION_VALID_EMAIL)) 
			{
				message = FreeBusyLib.UI.Constants.MESSAGE_INVALID_EMAIL_ENTERED;
			}
			else if (IsMyEmail(Email.Text))
			{
				message = "This is your email address, you cannot invite yourself!";
			}

			// A null message clears any earlier error icon, so a corrected entry loses its mark.
			errorProvider.SetError(Email, message);

			return message == null;
		}

		private bool IsMyEmail(string email)
		{
			try
			{
				// The comparison ignores case through ToUpper, and deleted addresses do not count.
				// If reading the collection throws, the error is logged and false is returned, so
				// the entry is accepted.
				foreach(UserEmail u in _userDataProvider.UserDataStore.UserEmailCollection.ToArray())
				{
					if(!u.Deleted && u.EmailAddress.ToUpper() == email.ToUpper())
					{
						return true;
					}
				}	
			}
			catch(Exception exc)
			{
				new ExceptionLogger(exc);
			}

			return false;
		}

		private void InitProfileList()
		{
			comboBoxProfile.Items.Clear();
			// The list is Sorted, so its order follows each item's text, not the store's order.
			// Selection uses ==, which is a reference match unless Profile overloads it. When
			// nothing matches, no item is selected.
			foreach(Profile group in _userDataProvider.LocalDataStorage.DataStore.GroupCollection.ToArray())
			{
				comboBoxProfile.Items.Add(group);

				if (group == _group)
				{
					comboBoxProfile.SelectedItem = group;
				}
			}
		}

		private void InitSendAsList()
		{
			foreach(UserEmail ue in _userDataProvider.LocalDataStorage.DataStore.UserEmailCollection.ToArray())
			{
				// Only addresses that are not deleted and have a positive Id are offered.
				if(!ue.Deleted && ue.Id > 0)
				{
					comboBoxSendAs.Items.Add(ue);
				}
			}

			// With zero or one address the row is hidden and the form shrunk. With exactly one, it
			// is still selected below, so SelectedSendAsUser returns that address rather than the
			// account's own email.
			if (comboBoxSendAs.Items.Count <= 1)
			{
				labelSendAs.Visible = false;
				comboBoxSendAs.Visible = false;
				this.Height = HEIGHT_SMALL;
			}

			if (comboBoxSendAs.Items.Count > 0)
			{
				comboBoxSendAs.SelectedIndex = 0;
			}
		}
	}
}

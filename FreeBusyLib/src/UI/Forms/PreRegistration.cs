/*
 * Verify Email Address, for new users: takes a name and an e-mail address typed twice, checks
 * them locally, and asks the FreeBusyService to send an activation mail (RequestActivation). On
 * success the user's name and address are kept, CodeRequested is set, the request-complete
 * message is shown and the dialog ends with OK. A failed request shows the failure message and
 * keeps the form open. The "I already have a password" link ends with Abort, which the caller
 * takes as "go to sign-in"; Cancel ends with Cancel.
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
	/// Shown modally; the caller reads DialogResult: OK after a successful request, Abort from the
	/// link, and Cancel from the Cancel button or the Escape key, since ExitButton is the
	/// CancelButton.
	/// </summary>
	public class PreRegistration : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox UserName;
		private System.Windows.Forms.Label labelEmail;
		private System.Windows.Forms.TextBox Email;
		private System.Windows.Forms.Label labelConfirmEmail;
		private System.Windows.Forms.TextBox ConfirmEmail;
		private System.Windows.Forms.LinkLabel LinkHavePassword;
		private System.Windows.Forms.Button SendButton;
		private System.Windows.Forms.Button ExitButton;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Supplies the User whose name and address prefill the form, and which receives them after
		/// a successful request.
		/// </summary>
		private FreeBusyUserDataProvider _provider = null;

		public PreRegistration(FreeBusyUserDataProvider provider)
		{
			_provider = provider;
			InitializeComponent();
			this.UserName.Text = _provider.UserDataStore.User.UserName;
			this.Email.Text = _provider.UserDataStore.User.Email;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components holds the ErrorProvider, which was created with it as its container,
				// so disposing it disposes the provider too.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.UserName = new System.Windows.Forms.TextBox();
			this.labelEmail = new System.Windows.Forms.Label();
			this.Email = new System.Windows.Forms.TextBox();
			this.labelConfirmEmail = new System.Windows.Forms.Label();
			this.ConfirmEmail = new System.Windows.Forms.TextBox();
			this.LinkHavePassword = new System.Windows.Forms.LinkLabel();
			this.SendButton = new System.Windows.Forms.Button();
			this.ExitButton = new System.Windows.Forms.Button();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Location = new System.Drawing.Point(-2, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(376, 47);
			this.panel1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(14, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(357, 33);
			this.label1.TabIndex = 0;
			this.label1.Text = "Enter your email address. ZalbeZa will send you an email to confirm it, " +
				"with the password you will use to sign in.";
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(12, 64);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(90, 16);
			this.labelName.TabIndex = 1;
			this.labelName.Text = "Name:";
			// 
			// UserName
			// 
			this.UserName.Location = new System.Drawing.Point(104, 61);
			this.UserName.MaxLength = 100;
			this.UserName.Name = "UserName";
			this.UserName.Size = new System.Drawing.Size(247, 20);
			this.UserName.TabIndex = 1;
			// 
			// labelEmail
			// 
			this.labelEmail.Location = new System.Drawing.Point(12, 90);
			this.labelEmail.Name = "labelEmail";
			this.labelEmail.Size = new System.Drawing.Size(90, 16);
			this.labelEmail.TabIndex = 2;
			this.labelEmail.Text = "Email:";
			// 
			// Email
			// 
			this.Email.Location = new System.Drawing.Point(104, 87);
			this.Email.MaxLength = 100;
			this.Email.Name = "Email";
			this.Email.Size = new System.Drawing.Size(247, 20);
			this.Email.TabIndex = 2;
			// 
			// labelConfirmEmail
			// 
			this.labelConfirmEmail.Location = new System.Drawing.Point(12, 116);
			this.labelConfirmEmail.Name = "labelConfirmEmail";
			this.labelConfirmEmail.Size = new System.Drawing.Size(90, 16);
			this.labelConfirmEmail.TabIndex = 3;
			this.labelConfirmEmail.Text = "Confirm Email:";
			// 
			// ConfirmEmail
			// 
			this.ConfirmEmail.Location = new System.Drawing.Point(104, 113);
			this.ConfirmEmail.MaxLength = 100;
			this.ConfirmEmail.Name = "ConfirmEmail";
			this.ConfirmEmail.Size = new System.Drawing.Size(247, 20);
			this.ConfirmEmail.TabIndex = 3;
			// 
			// LinkHavePassword
			// 
			this.LinkHavePassword.AutoSize = true;
			this.LinkHavePassword.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.LinkHavePassword.Location = new System.Drawing.Point(101, 144);
			this.LinkHavePassword.Name = "LinkHavePassword";
			this.LinkHavePassword.Size = new System.Drawing.Size(130, 13);
			this.LinkHavePassword.TabIndex = 4;
			this.LinkHavePassword.TabStop = true;
			this.LinkHavePassword.Text = "I already have a password";
			this.LinkHavePassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkHavePassword_LinkClicked);
			// 
			// SendButton
			// 
			this.SendButton.BackColor = System.Drawing.SystemColors.Control;
			this.SendButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.SendButton.Location = new System.Drawing.Point(178, 171);
			this.SendButton.Name = "SendButton";
			this.SendButton.Size = new System.Drawing.Size(81, 23);
			this.SendButton.TabIndex = 5;
			this.SendButton.Text = "Verify Email";
			this.SendButton.UseVisualStyleBackColor = false;
			this.SendButton.Click += new System.EventHandler(this.SendButton_Click);
			// 
			// ExitButton
			// 
			this.ExitButton.BackColor = System.Drawing.SystemColors.Control;
			this.ExitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ExitButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.ExitButton.Location = new System.Drawing.Point(272, 171);
			this.ExitButton.Name = "ExitButton";
			this.ExitButton.Size = new System.Drawing.Size(88, 23);
			this.ExitButton.TabIndex = 6;
			this.ExitButton.Text = "Cancel";
			this.ExitButton.UseVisualStyleBackColor = false;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// PreRegistration
			// 
			this.AcceptButton = this.SendButton;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(227)), ((System.Byte)(239)), ((System.Byte)(255)));
			this.CancelButton = this.ExitButton;
			this.ClientSize = new System.Drawing.Size(372, 206);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.UserName);
			this.Controls.Add(this.labelEmail);
			this.Controls.Add(this.Email);
			this.Controls.Add(this.labelConfirmEmail);
			this.Controls.Add(this.ConfirmEmail);
			this.Controls.Add(this.LinkHavePassword);
			this.Controls.Add(this.SendButton);
			this.Controls.Add(this.ExitButton);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.Name = "PreRegistration";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ZalbeZa - Verify Email Address";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region  private methods
		/// <summary>
		/// Checks the email (trimmed, required, EXPRESSION_VALID_EMAIL) and that the confirmation
		/// is the same (case-insensitive), marking each field with its error. True when both pass.
		/// </summary>
		private bool ValidateEmail()
		{
			// The trimmed text is written back into the boxes, so the user sees it and
			// RequestActivation can send Email.Text without trimming it again.
			Email.Text = Email.Text.Trim();
			ConfirmEmail.Text = ConfirmEmail.Text.Trim();
			string message = null;
			string confirmMessage = null;

			if (Email.Text.Length == 0 ||
				!System.Text.RegularExpressions.Regex.IsMatch(Email.Text, Constants.EXPRESSION_VALID_EMAIL))
			{
				message = Constants.MESSAGE_INVALID_EMAIL_ENTERED;
			}
			else if (string.Compare(Email.Text, ConfirmEmail.Text, true) != 0)
			{
				confirmMessage = Constants.MESSAGE_EMIAL_NO_MATCH;
			}

			// SetError with null removes a field's mark, so each call either shows the new message
			// or clears the one from an earlier attempt.
			errorProvider.SetError(Email, message);
			errorProvider.SetError(ConfirmEmail, confirmMessage);
			return message == null && confirmMessage == null;
		}

		/// <summary>
		/// Sends the activation request. OK keeps the name and address on the user, marks the code
		/// as requested and closes with OK; any other status or an exception shows the failure
		/// message and leaves the form open.
		/// </summary>
		private void RequestActivation()
		{
			// The wait cursor covers the service call and the message dialogs, and finally
			// restores it on every path.
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				Proxy.FreeBusyService service = new FreeBusyLib.Proxy.FreeBusyService();
				service.Timeout = AppConstants.ServiceTimeout();
				ActivationRequestResponse response = service.RequestActivation(UserName.Text.Trim(), Email.Text);

				if (response.Status == ServiceStatusCode.OK)
				{
					// The user's fields change only after an OK status; a failed or thrown request
					// leaves them as they were.
					User user = _provider.UserDataStore.User;
					user.UserName = UserName.Text.Trim();
					user.Email = Email.Text;
					user.CodeRequested = true;

					MessageForm messageForm = new MessageForm(Constants.MESSAGE_PREREGESTRATION_REQUEST_COMPLETE);
					messageForm.ShowDialog();
					this.DialogResult = DialogResult.OK;
					Close();
				}
				else
				{
					// The form stays open with its entries, so the user can correct them and press
					// Verify Email again.
					MessageForm messageForm = new MessageForm(Constants.MESSAGE_PREREGESTRATION_REQUEST_FAILED);
					messageForm.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				MessageForm messageForm = new MessageForm(Constants.MESSAGE_PREREGESTRATION_REQUEST_FAILED);
				messageForm.ShowDialog();
				new ExceptionLogger(ex);
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}
		#endregion

		/// <summary>
		/// Verify Email is also the AcceptButton, so Enter reaches this handler too; the request is
		/// sent only when both address checks pass.
		/// </summary>
		private void SendButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (ValidateEmail())
				{
					RequestActivation();
				}
			}
			catch (Exception ex)
			{
				new ExceptionLogger(ex);
			}
		}

		private void LinkHavePassword_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Abort tells the caller to show the sign-in dialog.
			DialogResult = DialogResult.Abort;
			// Unlike the OK path, nothing typed here is copied to the user.
			Close();
		}
	}
}

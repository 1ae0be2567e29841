/*
 * Collects an email and password, checks them locally, then asks the registration service to
 * validate them against the user object held in the provider's user data store. The constructor
 * remembers the email stored before the form opened, and a successful sign-in with a different
 * email resets the provider. The dialog ends with OK after a successful sign-in, with Cancel from
 * the Cancel button (which first saves dirty local data), or with Abort from the no-password link,
 * so the caller can branch on DialogResult. Failed sign-ins keep the form open and show a message.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FreeBusyLib.Data;
using FreeBusyLib.Service;

namespace FreeBusyLib.UI.Forms
{
    public class RegistrationForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelRegistrationCode;
        private System.Windows.Forms.TextBox RegistrationCode;
        private System.Windows.Forms.TextBox Email;
        private System.Windows.Forms.Label labelEmail;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.ComponentModel.IContainer components;
        private FreeBusyUserDataProvider _provider = null;
        private System.Windows.Forms.Button CompleteRegistrationButton;
        private System.Windows.Forms.LinkLabel LinkGetAccount;
        private System.Windows.Forms.LinkLabel LinkGetPassword;
        private System.Windows.Forms.Button ExitButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Captured at construction, before the user edits anything, and compared with the typed
        /// email after a successful sign-in to decide whether the provider must be reset.
        /// </summary>
        private string _lastRegisteredUserEmail;

        public RegistrationForm(FreeBusyUserDataProvider provider)
        {
            // A null user, a null email or an empty email all leave this field null, and a null
            // field means no reset can follow.
            if (provider.UserDataStore.User != null && provider.UserDataStore.User.Email != null && provider.UserDataStore.User.Email.Length > 0)
            {
                _lastRegisteredUserEmail = provider.UserDataStore.User.Email;
            }		
            _provider = provider;
            InitializeComponent();
        }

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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistrationForm));
            this.labelRegistrationCode = new System.Windows.Forms.Label();
            this.RegistrationCode = new System.Windows.Forms.TextBox();
            this.Email = new System.Windows.Forms.TextBox();
            this.labelEmail = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.LinkGetAccount = new System.Windows.Forms.LinkLabel();
            this.LinkGetPassword = new System.Windows.Forms.LinkLabel();
            this.CompleteRegistrationButton = new System.Windows.Forms.Button();
            this.ExitButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelRegistrationCode
            // 
            this.labelRegistrationCode.Location = new System.Drawing.Point(12, 90);
            this.labelRegistrationCode.Name = "labelRegistrationCode";
            this.labelRegistrationCode.Size = new System.Drawing.Size(59, 17);
            this.labelRegistrationCode.TabIndex = 2;
            this.labelRegistrationCode.Text = "Password:";
            // 
            // RegistrationCode
            // 
            this.RegistrationCode.CausesValidation = false;
            this.RegistrationCode.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.RegistrationCode.Location = new System.Drawing.Point(78, 87);
            this.RegistrationCode.MaxLength = 100;
            this.RegistrationCode.Name = "RegistrationCode";
            this.RegistrationCode.PasswordChar = '*';
            this.RegistrationCode.Size = new System.Drawing.Size(273, 20);
            this.RegistrationCode.TabIndex = 2;
            // 
            // Email
            // 
            this.Email.CausesValidation = false;
            this.Email.Location = new System.Drawing.Point(78, 61);
            this.Email.MaxLength = 100;
            this.Email.Name = "Email";
            this.Email.Size = new System.Drawing.Size(273, 20);
            this.Email.TabIndex = 1;
            // 
            // labelEmail
            // 
            this.labelEmail.Location = new System.Drawing.Point(12, 64);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Size = new System.Drawing.Size(48, 16);
            this.labelEmail.TabIndex = 1;
            this.labelEmail.Text = "Email:";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // LinkGetAccount
            // 
            this.LinkGetAccount.AutoSize = true;
            this.LinkGetAccount.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.LinkGetAccount.Location = new System.Drawing.Point(75, 120);
            this.LinkGetAccount.Name = "LinkGetAccount";
            this.LinkGetAccount.Size = new System.Drawing.Size(120, 13);
            this.LinkGetAccount.TabIndex = 3;
            this.LinkGetAccount.TabStop = true;
            this.LinkGetAccount.Text = "I don\'t have a password";
            this.LinkGetAccount.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkGetAccount_LinkClicked);
            // 
            // LinkGetPassword
            // 
            this.LinkGetPassword.AutoSize = true;
            this.LinkGetPassword.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.LinkGetPassword.Location = new System.Drawing.Point(75, 144);
            this.LinkGetPassword.Name = "LinkGetPassword";
            this.LinkGetPassword.Size = new System.Drawing.Size(104, 13);
            this.LinkGetPassword.TabIndex = 4;
            this.LinkGetPassword.TabStop = true;
            this.LinkGetPassword.Text = "I forgot my password";
            this.LinkGetPassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkGetPassword_LinkClicked);
            // 
            // CompleteRegistrationButton
            // 
            this.CompleteRegistrationButton.BackColor = System.Drawing.SystemColors.Control;
            this.CompleteRegistrationButton.CausesValidation = false;
            this.CompleteRegistrationButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.CompleteRegistrationButton.Location = new System.Drawing.Point(178, 171);
            this.CompleteRegistrationButton.Name = "CompleteRegistrationButton";
            this.CompleteRegistrationButton.Size = new System.Drawing.Size(81, 23);
            this.CompleteRegistrationButton.TabIndex = 5;
            this.CompleteRegistrationButton.Text = "Sign In";
            this.CompleteRegistrationButton.UseVisualStyleBackColor = false;
            this.CompleteRegistrationButton.Click += new System.EventHandler(this.CompleteRegistrationButton_Click);
            // 
            // ExitButton
            // 
            this.ExitButton.BackColor = System.Drawing.SystemColors.Control;
            this.ExitButton.CausesValidation = false;
            this.ExitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ExitButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ExitButton.Location = new System.Drawing.Point(272, 171);
            this.ExitButton.Name = "ExitButton";
            this.ExitButton.Size = new System.Drawing.Size(88, 23);
            this.ExitButton.TabIndex = 6;
            this.ExitButton.Text = "Cancel";
            this.ExitButton.UseVisualStyleBackColor = false;
            this.ExitButton.Click += new System.EventHandler(this.ExitButton_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(-2, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(376, 47);
            this.panel1.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(14, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(357, 33);
            this.label1.TabIndex = 0;
            this.label1.Text = "Sign In to ZalbeZa to view your contacts availability and share your ow" +
                "n availability with your contacts.";
            // 
            // RegistrationForm
            // 
            this.AcceptButton = this.CompleteRegistrationButton;
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(227)), ((System.Byte)(239)), ((System.Byte)(255)));
            this.CancelButton = this.ExitButton;
            this.ClientSize = new System.Drawing.Size(372, 206);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelEmail);
            this.Controls.Add(this.labelRegistrationCode);
            this.Controls.Add(this.Email);
            this.Controls.Add(this.RegistrationCode);
            this.Controls.Add(this.LinkGetPassword);
            this.Controls.Add(this.LinkGetAccount);
            this.Controls.Add(this.CompleteRegistrationButton);
            this.Controls.Add(this.ExitButton);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.MaximizeBox = false;
            this.Name = "RegistrationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ZalbeZa - Sign In";
            this.Closed += new System.EventHandler(this.RegistrationForm_Closed);
            this.Load += new System.EventHandler(this.Registration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void ExitButton_Click(object sender, System.EventArgs e)
        {
            // Saves only when local storage reports changes. The button's DialogResult is Cancel,
            // so the caller sees Cancel.
            if (_provider.LocalDataStorage.IsDirty())
            {
                _provider.LocalDataStorage.Save();
            }
            Close();
        }
        #region  private methods
        private void Registration_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Any failure while filling the fields is logged and swallowed, so the form still
                // opens.
                InitControls();	
            }
            catch (Exception ex)		
            {
                new ExceptionLogger(ex);
            }
        }
			
        private void RegistrationForm_Closed(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Validate the email field
        /// </summary>
        private bool VaidateEmail()
        {
            // The trimmed text is written back into the box, so the value later copied to the user
            // object is the trimmed one.
            Email.Text = Email.Text.Trim();
            string message = null;

            if (Email.Text.Length == 0)
            {
                message = Constants.MESSAGE_INVALID_EMAIL_ENTERED;
            }
            else if (!System.Text.RegularExpressions.Regex.IsMatch(Email.Text,
                Constants.EXPRESSION_VALID_EMAIL))
            {
                message = Constants.MESSAGE_INVALID_EMAIL_ENTERED;
            }
            // A null message clears an earlier error icon on the field, and a non-null one shows
            // it. The result is true exactly when no message was set.
            errorProvider.SetError(Email, message);
            return message == null;
        }	
				
        /// <summary>
        /// Validate the registration code
        /// </summary>
        private bool ValidateCode()
        {
            // Trimming happens first, so a password of only spaces becomes empty and fails the
            // check.
            RegistrationCode.Text = RegistrationCode.Text.Trim();
            string message = null;	

            if (RegistrationCode.Text.Length == 0)
            {
                message = Constants.MESSAGE_INVALID_REGISTRATION_CODE;
            }
			
            errorProvider.SetError(RegistrationCode, message);
			
            return message == null;
        }

        /// <summary>
        /// Initialize the controls
        /// </summary>
        private void InitControls()
        {
            Email.Text = _provider.UserDataStore.User.Email;
            RegistrationCode.Text = _provider.UserDataStore.User.Password;

            // When a stored email is present, focus moves to the password box so the user only has
            // to type the password.
            if (Email.Text.Trim().Length > 0)
            {
                RegistrationCode.Focus();
                RegistrationCode.Select();
            }
        }	    

        private void CompleteRegistration()
        {
            // The wait cursor is restored in the finally block even when the service call throws.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // populate user object
            _provider.UserDataStore.User.Email = Email.Text;
            // The typed values go into the shared user object before validation, so they stay
            // there even when sign-in fails.
            _provider.UserDataStore.User.Password = RegistrationCode.Text;

            try
            {
                FreeBusyLib.Service.UserRegistration regService = FreeBusyLib.Service.UserRegistration.CreateUserRegistration(this._provider.UserDataStore.User);
				
                // start registration
                ServiceStatusCode status = regService.ValidateRegistration(_provider.UserDataStore.User);
				
                // now check status
                switch (status)
                {
                    case ServiceStatusCode.OK:
                        // DialogResult is set before Close so the caller reads OK.
                        this.DialogResult = DialogResult.OK;
                        _provider.UserDataStore.UserSettings.HasSignedIn = true;
                        // A reset happens only when an earlier email existed and differs from the
                        // typed one. For example, stored "a@x" and typed "b@x" resets, while a
                        // first sign-in does not. The string comparison is case-sensitive, so
                        // "A@x" against "a@x" also resets.
                        if (_lastRegisteredUserEmail != null && 
                            _lastRegisteredUserEmail.Length > 0 && 
                            _lastRegisteredUserEmail != this.Email.Text)
                        {
                            _provider.Reset();	
                        }
                        Close();
                        break;
                    // A network failure leaves the form open so the user can retry.
                    case ServiceStatusCode.NetworkError:
                        MessageForm errorMessageForm = new MessageForm(Constants.MESSAGE_ERROR_SIGN_IN);
                        errorMessageForm.ShowDialog();
                        errorMessageForm.Dispose();
                        break;
                    case ServiceStatusCode.InvalidUser:
                    // InvalidUser and any status not listed share the invalid-credentials message.
                    default:
                        MessageForm messageForm = new MessageForm(Constants.MESSAGE_SIGN_IN_INVALID);
                        messageForm.ShowDialog();
                        messageForm.Dispose();
                        break;	
                }
            }
            catch (Exception ex)
            {
                // Exceptions from creating or calling the service show the same message as a
                // network error and are also logged.
                MessageForm errorMessageForm = new MessageForm(Constants.MESSAGE_ERROR_SIGN_IN);
                errorMessageForm.ShowDialog();
                errorMessageForm.Dispose();
                new ExceptionLogger(ex);				
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        #endregion

        private void CompleteRegistrationButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Both validators run before their results are combined, so both fields get their
                // error icons. Writing validEmail && ValidateCode() would skip the second check
                // whenever the email is invalid.
                bool validEmail = VaidateEmail();
                bool validPass = ValidateCode();

                if (validEmail && validPass)
                {
                    CompleteRegistration();
                }
            }
            catch (Exception ex)
            {
                new ExceptionLogger(ex);
            }
        }

        private void LinkGetPassword_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Passes the typed email, escaped as a query value, to the default browser. Any
                // failure to start the browser shows a message instead.
                System.Diagnostics.Process.Start("http://www.freebusy-portal.example/ForgottenPassword.aspx?Email=" + Uri.EscapeDataString(Email.Text));
            }
            catch
            {
                MessageForm messageForm = new MessageForm(Constants.CANNOT_OPEN_BROWSER);
                messageForm.ShowDialog();
                messageForm.Dispose();
            }
        }

        private void LinkGetAccount_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Abort lets the caller tell "no password" apart from Cancel.
            DialogResult = DialogResult.Abort;
            Close();
        }
    }
}

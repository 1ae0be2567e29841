/*
 * Provides the settings panel for an online calendar account's user name and password, bound to a
 * CalendarProviderSfdc that is passed in as a general provider. LoadData copies the stored
 * credentials into the text boxes. ValidateData checks that both fields are filled and tests the
 * entered credentials through the provider. SaveData writes the boxes back to the provider. Each
 * of these logs failures instead of throwing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using FreeBusyLib.Data;
using FreeBusyLib.Util.Calendar;
using FreeBusyLib.Service;
using FreeBusyLib.UI.Forms;

namespace FreeBusyLib.UI.UserControls
{
    public class SfdcProperties : CustomPropertiesUserControlBase
    {
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.TextBox TxtPassword;
        private System.Windows.Forms.TextBox TxtUserName;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set once in the constructor; every load, test and save goes through it.
        /// </summary>
        private FreeBusyLib.Data.CalendarProviderSfdc _dataProvider = null;

        public SfdcProperties(FreeBusyLib.Data.CalendarProvider account)
            :base()
        {

            // The cast throws InvalidCastException if the account is any other provider type.
            _dataProvider = (FreeBusyLib.Data.CalendarProviderSfdc)account;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public override bool CanGiveHelp()
        {
            return true;
        }

        /// <summary>
        /// Opens the help page in the default browser; if starting it fails for any reason, a
        /// message dialog is shown instead.
        /// </summary>
        public override void Help()
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.helpsite.example/HelpConfigSfdc.aspx");
            }
            catch
            {
                MessageForm dialog = new MessageForm(Constants.CANNOT_OPEN_BROWSER);
                dialog.ShowDialog();
            }
        }

        private void SfdcProperties_Load(object sender, System.EventArgs e)
        {   
        }


        public override void SaveData()
        {
            try
            {
                SaveSfdcData();
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
        }

        public override void LoadData()
        {
            try
            {
                LoadSfdcData();
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
            }
        }

        /// <summary>
        /// Returns true only when no failure was recorded: the local 'invalid' is set on each
        /// failure, so the return value inverts it. The credential test runs even when a field was
        /// empty, and a non-null result from Test is shown to the user as the error message. The
        /// wait cursor is restored in the finally on every path.
        /// </summary>
        public override bool ValidateData(ErrorProvider errorProvider)
        {
            bool invalid = false;
            try
            {
                this.ParentForm.Cursor = Cursors.WaitCursor;                
                if (!ValidateUserName(errorProvider))
                {
                    invalid = true;
                }
                if (!ValidatePassword(errorProvider))
                {
                    invalid = true;
                }

                // Tests the raw box text, while SaveSfdcData trims trailing white space before
                // storing.
                string test = _dataProvider.Test(this.TxtUserName.Text, this.TxtPassword.Text);

                if (test != null)
                {
                    MessageForm dialog = new MessageForm(test);
                    dialog.ShowDialog();

                    invalid = true;
                }
            }
            catch (Exception e)
            {
                new ExceptionLogger(e);
                invalid = true;
            }
            finally
            {
                this.ParentForm.Cursor = Cursors.Default;
            }

            return (!invalid);
        }

        /// <summary>
        /// Trim makes a name made only of spaces count as missing; passing a null error clears any
        /// earlier mark on the box.
        /// </summary>
        private bool ValidateUserName(ErrorProvider errorProvider)
        {
            string error = null;
            if (TxtUserName.Text.Trim().Length == 0)
            {
                error = "User Name is required";
            }
            errorProvider.SetError(TxtUserName, error);
            return (error == null);
        }

        private bool ValidatePassword(ErrorProvider errorProvider)
        {
            string error = null;
            if (TxtPassword.Text.Trim().Length == 0)
            {
                error = "Password is required";
            }
            errorProvider.SetError(TxtPassword, error);
            return (error == null);
        }

        /// <summary>
        /// Loads the stored values unchanged, password included, into the masked box.
        /// </summary>
        private void LoadSfdcData()
        {
            this.TxtUserName.Text = _dataProvider.UserName;
            this.TxtPassword.Text = _dataProvider.Password;
        }

        private void SaveSfdcData()
        {
            // TrimEnd with an empty array removes trailing white space only; leading spaces are
            // kept.
            _dataProvider.UserName = TxtUserName.Text.TrimEnd(new char[] { });
            _dataProvider.Password = TxtPassword.Text.TrimEnd(new char[] { });
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelUserName = new System.Windows.Forms.Label();
            this.TxtPassword = new System.Windows.Forms.TextBox();
            this.TxtUserName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelPassword
            // 
            this.labelPassword.Location = new System.Drawing.Point(8, 29);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(60, 16);
            this.labelPassword.TabIndex = 26;
            this.labelPassword.Text = "Password:";
            // 
            // labelUserName
            // 
            this.labelUserName.Location = new System.Drawing.Point(8, 3);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(64, 16);
            this.labelUserName.TabIndex = 25;
            this.labelUserName.Text = "User Name:";
            // 
            // TxtPassword
            // 
            this.TxtPassword.Location = new System.Drawing.Point(99, 26);
            this.TxtPassword.Name = "TxtPassword";
            this.TxtPassword.PasswordChar = '*';
            this.TxtPassword.Size = new System.Drawing.Size(268, 20);
            this.TxtPassword.TabIndex = 22;
            // 
            // TxtUserName
            // 
            this.TxtUserName.Location = new System.Drawing.Point(99, 0);
            this.TxtUserName.Name = "TxtUserName";
            this.TxtUserName.Size = new System.Drawing.Size(268, 20);
            this.TxtUserName.TabIndex = 20;
            // 
            // SfdcProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.labelUserName);
            this.Controls.Add(this.TxtPassword);
            this.Controls.Add(this.TxtUserName);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "SfdcProperties";
            this.Size = new System.Drawing.Size(392, 80);
            this.Load += new System.EventHandler(this.SfdcProperties_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}

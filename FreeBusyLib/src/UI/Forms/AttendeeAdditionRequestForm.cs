/*
 * Walks the user through pending share requests one at a time. On load and after each answer, it
 * asks the provider's attendee updater for the next pending addition and closes when none is left.
 * Accepting files the contact into the group picked in the drop-down and marks the relationship
 * accepted. Rejecting collects a message through a separate dialog and marks a rejection to send.
 * Every button handler changes the current request in _attendee in place, while Later records the
 * time and closes without touching the remaining requests.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FreeBusyLib.Data;
using FreeBusyLib.Service;

namespace FreeBusyLib.UI.Forms
{
	public class AttendeeAdditionRequestForm : System.Windows.Forms.Form
	{
		#region variables
		private System.Windows.Forms.Button Later;
		private System.Windows.Forms.Button Accept;
		private System.Windows.Forms.Button Reject;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.RichTextBox RequestMessage;
		private System.Windows.Forms.Label MainMessage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxProfile;

        /// <summary>
        /// The request now on screen. DisplayAttendeeRequest sets it, and it becomes null once no
        /// additions remain.
        /// </summary>
        private ProfileMember _attendee = null;
        private FreeBusyUserDataProvider _userDataProvider;
		#endregion
		public AttendeeAdditionRequestForm(FreeBusyUserDataProvider dataProvider)
		{		
            _userDataProvider = dataProvider;
            InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null ) 				
				    components.Dispose();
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
            this.Later = new System.Windows.Forms.Button();
            this.Accept = new System.Windows.Forms.Button();
            this.Reject = new System.Windows.Forms.Button();
            this.RequestMessage = new System.Windows.Forms.RichTextBox();
            this.MainMessage = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxProfile = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // Later
            // 
            this.Later.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.Later.BackColor = System.Drawing.SystemColors.Control;
            this.Later.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Later.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.Later.Location = new System.Drawing.Point(304, 204);
            this.Later.Name = "Later";
            this.Later.Size = new System.Drawing.Size(75, 23);
            this.Later.TabIndex = 5;
            this.Later.Text = "Later";
            this.Later.UseVisualStyleBackColor = false;
            this.Later.Click += new System.EventHandler(this.Later_Click);
            // 
            // Accept
            // 
            this.Accept.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.Accept.BackColor = System.Drawing.SystemColors.Control;
            this.Accept.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.Accept.Location = new System.Drawing.Point(131, 204);
            this.Accept.Name = "Accept";
            this.Accept.Size = new System.Drawing.Size(75, 23);
            this.Accept.TabIndex = 2;
            this.Accept.Text = "Accept";
            this.Accept.UseVisualStyleBackColor = false;
            this.Accept.Click += new System.EventHandler(this.Accept_Click);
            // 
            // Reject
            // 
            this.Reject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.Reject.BackColor = System.Drawing.SystemColors.Control;
            this.Reject.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.Reject.Location = new System.Drawing.Point(211, 204);
            this.Reject.Name = "Reject";
            this.Reject.Size = new System.Drawing.Size(75, 23);
            this.Reject.TabIndex = 3;
            this.Reject.Text = "Reject";
            this.Reject.UseVisualStyleBackColor = false;
            this.Reject.Click += new System.EventHandler(this.Reject_Click);
            // 
            // RequestMessage
            // 
            this.RequestMessage.BackColor = System.Drawing.Color.WhiteSmoke;
            this.RequestMessage.Location = new System.Drawing.Point(8, 52);
            this.RequestMessage.Name = "RequestMessage";
            this.RequestMessage.ReadOnly = true;
            this.RequestMessage.Size = new System.Drawing.Size(372, 112);
            this.RequestMessage.TabIndex = 0;
            this.RequestMessage.Text = "";
            // 
            // MainMessage
            // 
            this.MainMessage.Location = new System.Drawing.Point(8, 12);
            this.MainMessage.Name = "MainMessage";
            this.MainMessage.Size = new System.Drawing.Size(372, 32);
            this.MainMessage.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(12, 176);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 16);
            this.label1.TabIndex = 5;
            this.label1.Text = "Add to Group:";
            // 
            // comboBoxProfile
            // 
            this.comboBoxProfile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProfile.Location = new System.Drawing.Point(88, 172);
            this.comboBoxProfile.Name = "comboBoxProfile";
            this.comboBoxProfile.Size = new System.Drawing.Size(292, 21);
            this.comboBoxProfile.Sorted = true;
            this.comboBoxProfile.TabIndex = 1;
            // 
            // AttendeeAdditionRequestForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(227)), ((System.Byte)(239)), ((System.Byte)(255)));
            this.ClientSize = new System.Drawing.Size(386, 236);
            this.Controls.Add(this.comboBoxProfile);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.MainMessage);
            this.Controls.Add(this.RequestMessage);
            this.Controls.Add(this.Reject);
            this.Controls.Add(this.Accept);
            this.Controls.Add(this.Later);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AttendeeAdditionRequestForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ZalbeZa - Share Requested";
            this.Closed += new System.EventHandler(this.AttendeeAdditionRequestForm_Closed);
            this.Load += new System.EventHandler(this.AttendeeAdditionRequestForm_Load);
            this.ResumeLayout(false);

        }
		#endregion

		#region event handlers
		private void AttendeeAdditionRequestForm_Load(object sender, System.EventArgs e)
		{
			try
			{
                // DisplayAttendeeRequest rebuilds the list again. An exception here is logged, and
                // the form keeps whatever state it reached.
                InitProfileList();
			    DisplayAttendeeRequest();
			}
			catch(Exception ex)
			{
				new ExceptionLogger(ex);
			}
		}
		
		private void Accept_Click(object sender, System.EventArgs e)
		{
			try
			{
                Profile newProfile = (Profile)comboBoxProfile.SelectedItem;
                // The contact is added only when the chosen group is a different object from its
                // current group. Duplicates in the new group are then cleared.
                Profile currentAttendeeProfile = _userDataProvider.AttendeeUpdater.GetGroupForAttendee(_attendee);

                if (currentAttendeeProfile != newProfile)
                {
                    newProfile.ProfileMembers.Add(_attendee);
                    _userDataProvider.AttendeeUpdater.ClearDupeProfileMembers(newProfile);
                }            
			
				// These flags are set before DoAttendeeAdded so the updater sees the accepted
				// state.
				_attendee.RelationshipStatus = RelationshipStatus.AddAccepted;
				_attendee.RelationshipChanged = true;
                _attendee.MembershipChanged = true;
                _userDataProvider.AttendeeUpdater.DoAttendeeAdded(_attendee);
			    CloseOrContinue();
			}
			catch(Exception ex)
			{
				new ExceptionLogger(ex);
			}
		}

		private void Reject_Click(object sender, System.EventArgs e)
		{
			try
			{
				AttendeeRejectionForm rejectionForm = new AttendeeRejectionForm(this._attendee);
				
				// The rejection counts only when the modal dialog reports Reject. Otherwise the
				// same request stays on screen.
				rejectionForm.ShowDialog(this);

				if (rejectionForm.Reject)
				{
					// Only the attendee's fields change here. No updater method is called, unlike
					// Accept.
					_attendee.AdditionResponseMessage = rejectionForm.RejectMessage;
					_attendee.RelationshipChanged = true;
					_attendee.RelationshipStatus = RelationshipStatus.SendRejection;
					CloseOrContinue();
				}
				rejectionForm.Dispose();
			}
			catch(Exception ex)
			{
				new ExceptionLogger(ex);
			}
		}

		private void Ignore_Click(object sender, System.EventArgs e)
		{
			try
			{
				_attendee.RelationshipStatus = RelationshipStatus.AddIgnored;
				_attendee.RelationshipChanged = true;
                _userDataProvider.AttendeeUpdater.DoAttendeeUpdated(_attendee);
				CloseOrContinue();
			}
			catch(Exception ex)
			{
				new ExceptionLogger(ex);
			}
		}
		
		private void Later_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Stamps the current local time into user settings and closes without changing the
				// current request. The button's DialogResult is Cancel.
				_userDataProvider.UserDataStore.UserSettings.LastRemindMeLaterTime = DateTime.Now;
                this.Close();
			}
			catch(Exception ex)
			{
				new ExceptionLogger(ex);
			}
		}
		
		private void AttendeeAdditionRequestForm_Closed(object sender, System.EventArgs e)
		{

		}
		#endregion
		#region private methods
        private void InitProfileList()
        {
            // Cleared first because this runs before every request; without clearing, the groups
            // would repeat.
            comboBoxProfile.Items.Clear();

            // Iterates over a copied array. The combo box is sorted, so the display order follows
            // item text rather than collection order. The last default profile wins the selection,
            // and with no default nothing is selected.
            foreach (Profile profile in _userDataProvider.LocalDataStorage.DataStore.GroupCollection.ToArray())
            {
                comboBoxProfile.Items.Add(profile);
                if (profile.IsDefault)
                {
                    comboBoxProfile.SelectedItem = profile;
                }
            }
        }

		private void CloseOrContinue()
		{
			DisplayAttendeeRequest();
		}

		private void DisplayAttendeeRequest()
		{
            InitProfileList();
		    // Pulling the next pending addition is what moves the form forward after each answer.
		    _attendee = _userDataProvider.AttendeeUpdater.GetNextAttendeeAddition();
			
			if (_attendee == null)
			{
				Close();
				return;
			}
			else
			{
                MainMessage.Text = String.Format(Constants.MESSAGE_REQUESTED_SHARE, _attendee.DisplayNameWithEmail);
			    RequestMessage.Text = _attendee.AdditionRequestMessage.Trim();

                // The height depends on the message. 260 shows the message box, and 148 hides it
                // for a request without text.
                if (RequestMessage.Text.Length > 0)
                {
                    RequestMessage.Visible = true;
                    this.Height = 260;
                }
                else
                {
                    RequestMessage.Visible = false;
                    this.Height = 148;
                }
			}
		}
		#endregion
	}
}

/*
 * Dialog behind Tools > Email My Availability. It writes the user's free time for a date range,
 * as the given group sees it, into an editable message: the busy blocks of the user's calendars
 * are merged with the group's work hours and recurring blocks (Profile.GetUsersCalendar, in the
 * local time zone) and turned into text by FreeBusyTextWriter. Changing the dates rewrites the
 * text. Send hands recipient, subject and text to the mail client's compose dialog through
 * MapiMailMessage and closes with OK; a mail failure is logged, as Email Support does, and the
 * form stays open. Cancel sends nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FreeBusyLib.Service;
using FreeBusyLib.Data;
using FreeBusyLib.Util.Mail;
using TimeZoneInfo = FreeBusyLib.Util.Calendar.TimeZoneInfo;

namespace FreeBusyLib.UI.Forms {
    public class EmailAvailabilityForm : System.Windows.Forms.Form {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TxtTo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TxtSubject;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DateTimePicker PickerStart;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.DateTimePicker PickerStop;
        private System.Windows.Forms.TextBox TxtBody;
        private System.Windows.Forms.Button BtnSend;
        private System.Windows.Forms.Button BtnCancel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private FreeBusyUserDataProvider _userDataProvider;
        private Profile _group;

        /// <summary>
        /// The range starts today and covers the next seven days; recipient is the address put in
        /// the To box, and may be empty.
        /// </summary>
        public EmailAvailabilityForm(FreeBusyUserDataProvider userDataProvider, Profile group, string recipient) {
            _userDataProvider = userDataProvider;
            _group = group;
            InitializeComponent();
            TxtTo.Text = recipient;
            PickerStart.Value = DateTime.Today;
            PickerStop.Value = DateTime.Today.AddDays(7);
            this.PickerStart.ValueChanged += new System.EventHandler(this.Range_ValueChanged);
            this.PickerStop.ValueChanged += new System.EventHandler(this.Range_ValueChanged);
            RenderAvailability();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.TxtTo = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.TxtSubject = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.PickerStart = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.PickerStop = new System.Windows.Forms.DateTimePicker();
            this.TxtBody = new System.Windows.Forms.TextBox();
            this.BtnSend = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(23, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "To:";
            // 
            // TxtTo
            // 
            this.TxtTo.Location = new System.Drawing.Point(70, 12);
            this.TxtTo.Name = "TxtTo";
            this.TxtTo.Size = new System.Drawing.Size(330, 20);
            this.TxtTo.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Subject:";
            // 
            // TxtSubject
            // 
            this.TxtSubject.Location = new System.Drawing.Point(70, 38);
            this.TxtSubject.Name = "TxtSubject";
            this.TxtSubject.Size = new System.Drawing.Size(330, 20);
            this.TxtSubject.TabIndex = 3;
            this.TxtSubject.Text = "My Availability";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(33, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "From:";
            // 
            // PickerStart
            // 
            this.PickerStart.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.PickerStart.Location = new System.Drawing.Point(70, 64);
            this.PickerStart.Name = "PickerStart";
            this.PickerStart.Size = new System.Drawing.Size(110, 20);
            this.PickerStart.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(200, 67);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(23, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "To:";
            // 
            // PickerStop
            // 
            this.PickerStop.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.PickerStop.Location = new System.Drawing.Point(230, 64);
            this.PickerStop.Name = "PickerStop";
            this.PickerStop.Size = new System.Drawing.Size(110, 20);
            this.PickerStop.TabIndex = 7;
            // 
            // TxtBody
            // 
            this.TxtBody.Location = new System.Drawing.Point(15, 94);
            this.TxtBody.Multiline = true;
            this.TxtBody.Name = "TxtBody";
            this.TxtBody.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TxtBody.Size = new System.Drawing.Size(385, 250);
            this.TxtBody.TabIndex = 8;
            // 
            // BtnSend
            // 
            this.BtnSend.Location = new System.Drawing.Point(244, 354);
            this.BtnSend.Name = "BtnSend";
            this.BtnSend.Size = new System.Drawing.Size(75, 23);
            this.BtnSend.TabIndex = 9;
            this.BtnSend.Text = "Send...";
            this.BtnSend.UseVisualStyleBackColor = true;
            this.BtnSend.Click += new System.EventHandler(this.BtnSend_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(325, 354);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(75, 23);
            this.BtnCancel.TabIndex = 10;
            this.BtnCancel.Text = "Cancel";
            this.BtnCancel.UseVisualStyleBackColor = true;
            // 
            // EmailAvailabilityForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(415, 390);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TxtTo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TxtSubject);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.PickerStart);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.PickerStop);
            this.Controls.Add(this.TxtBody);
            this.Controls.Add(this.BtnSend);
            this.Controls.Add(this.BtnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailAvailabilityForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ZalbeZa - Email My Availability";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private void Range_ValueChanged(object sender, System.EventArgs e) {
            RenderAvailability();
        }

        /// <summary>
        /// The range runs from the start date's midnight to the midnight after the stop date, so
        /// both dates are covered in full.
        /// </summary>
        private void RenderAvailability() {
            try {
                DateTime start = PickerStart.Value.Date;
                DateTime stop = PickerStop.Value.Date.AddDays(1);

                TimeZoneInfo localTimeZone = TimeZoneInfo.GetTimeZoneInfo(System.TimeZone.CurrentTimeZone.StandardName);
                FreeBusyBlockCollection usersBlocks = _userDataProvider.UserDataStore.UserCalendarCollection.GetFreeBusyBlocks(start, stop);
                FreeBusyBlockCollection busyBlocks = _group.GetUsersCalendar(localTimeZone, start, stop, usersBlocks);

                TxtBody.Text = ("I am available at these times:" + FreeBusyTextWriter.RenderFreeBusyBlocks(busyBlocks, start, stop)).Replace("\n", Environment.NewLine);
            }
            catch (Exception exc) {
                new ExceptionLogger(exc);
            }
        }

        private void BtnSend_Click(object sender, System.EventArgs e) {
            try {
                MapiMailMessage message = new MapiMailMessage();
                if (TxtTo.Text.Trim().Length > 0) {
                    message.Recipients.Add(TxtTo.Text.Trim());
                }
                message.Subject = TxtSubject.Text;
                message.Body = TxtBody.Text;
                message.ShowDialog();

                DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception exc) {
                new ExceptionLogger(exc);
            }
        }
    }
}

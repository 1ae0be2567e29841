/*
 * The mail path: MapiMailMessage hands the message to MAPISendMail, here the stand-in of
 * stubs/mapi, which writes it into the MAPI_OUTBOX folder. The two jobs that send mail, Email My
 * Availability and System Information's Email Support, are run through their dialogs and the
 * message is read back from the outbox. One class, so the process-wide MAPI_OUTBOX is not shared
 * between tests running at once.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FreeBusyLib.Data;
using FreeBusyLib.Service;
using FreeBusyLib.UI.Forms;
using FreeBusyLib.Util.Mail;
using Xunit;

namespace ZalbeZa.Tests.Mail
{
    public class MailTests : IDisposable
    {
        class Provider : FreeBusyUserDataProvider
        {
            public Provider() { _userDataStore = new UserDataStore(); }
            public override FreeBusyData GetAttendeeResponse() { return null; }
        }

        readonly string _outbox = Path.Combine(Path.GetTempPath(), "outbox-" + Guid.NewGuid().ToString("N"));

        public MailTests()
        {
            Directory.CreateDirectory(_outbox);
            Environment.SetEnvironmentVariable("MAPI_OUTBOX", _outbox);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MAPI_OUTBOX", null);
            Directory.Delete(_outbox, true);
        }

        string SentMessage()
        {
            return File.ReadAllText(Assert.Single(Directory.GetFiles(_outbox)));
        }

        static void Click(Form form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        // Each recipient keeps its class and display name; subject and body go through unchanged.
        [Fact]
        public void MessageReachesOutbox()
        {
            MapiMailMessage message = new MapiMailMessage();
            message.Recipients.Add("ann@x.example");
            message.Recipients.Add("bob@x.example", "Bob", MapiMailMessage.RecipientType.CC);
            message.Subject = "Lunch";
            message.Body = "Tuesday\nat noon";
            message.ShowDialog();

            Assert.Equal("To: ann@x.example\nCC: Bob <bob@x.example>\nSubject: Lunch\n\nTuesday\nat noon", SentMessage());
        }

        // Without an outbox the mail client fails, and the failure reaches the caller.
        [Fact]
        public void MailClientFailureIsThrown()
        {
            Environment.SetEnvironmentVariable("MAPI_OUTBOX", null);
            MapiMailMessage message = new MapiMailMessage();
            message.Subject = "Lunch";

            Assert.Throws<Exception>(() => message.ShowDialog());
        }

        // Tools > Email My Availability: the free time around tomorrow's 10:00-11:00 busy block
        // of the user's calendar is the body of the mail.
        [Fact]
        public void EmailMyAvailabilitySendsFreeTime()
        {
            Provider provider = new Provider();
            DateTime busy = DateTime.Today.AddDays(1).AddHours(10);
            UserCalendar calendar = new UserCalendar();
            calendar.FreeBusyBlocks = new FreeBusyBlockCollection();
            calendar.FreeBusyBlocks.Add(new FreeBusyBlock(busy, busy.AddHours(1)));
            provider.UserDataStore.UserCalendarCollection.Add(calendar);
            Profile group = new Profile(1);
            group.Name = "Team";
            group.IsBasic = true;

            using (EmailAvailabilityForm form = new EmailAvailabilityForm(provider, group, "ann@x.example"))
            {
                Click(form, "BtnSend_Click");
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }

            string sent = SentMessage();
            Assert.StartsWith("To: ann@x.example\nSubject: My Availability\n\nI am available at these times:", sent);
            Assert.Contains(busy.ToString("D") + Environment.NewLine + "     Before " + busy.ToString("t")
                + Environment.NewLine + "     After " + busy.AddHours(1).ToString("t"), sent);
        }

        // Help > About > System Information > Email Support: the diagnostics report goes to
        // support with the user's address in the subject.
        [Fact]
        public void EmailSupportSendsDiagnostics()
        {
            Provider provider = new Provider();
            provider.UserDataStore.User.Email = "ann@x.example";
            using (DiagnosticForm form = new DiagnosticForm(provider))
            {
                form.Init();
                Click(form, "BtnEmail_Click");
            }

            string sent = SentMessage();
            Assert.StartsWith("To: support@helpdesk.example\nSubject: ZalbeZa Support Diagnostics For ann@x.example\n\nInstallation Dir: ", sent);
            Assert.Contains("OS Version: ", sent);
        }
    }
}

/*
 * Rules carried by the small dialogs: the e-mail check of Verify Email Address (PreRegistration),
 * and the worker-thread error message (ErrorForm) showing on the UI thread.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FreeBusyLib.Data;
using FreeBusyLib.Service;
using FreeBusyLib.UI;
using FreeBusyLib.UI.Forms;
using Xunit;

namespace ZalbeZa.Tests.Screens
{
    public class DialogTests
    {
        class Provider : FreeBusyUserDataProvider
        {
            public Provider() { _userDataStore = new UserDataStore(); }
            public override FreeBusyData GetAttendeeResponse() { return null; }
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        // An address that fails the pattern, or a confirmation that differs, stops the request
        // (no server is reached) and marks the field; the user is left unchanged.
        [Theory]
        [InlineData("ann.example", "ann.example", "Email")]
        [InlineData("ann@x.example", "bob@x.example", "ConfirmEmail")]
        public void VerifyEmailRejectsBadAddressBeforeAnyRequest(string email, string confirm, string field)
        {
            string message = field == "Email" ? Constants.MESSAGE_INVALID_EMAIL_ENTERED : Constants.MESSAGE_EMIAL_NO_MATCH;
            Provider provider = new Provider();
            using (PreRegistration form = new PreRegistration(provider))
            {
                Field<TextBox>(form, "Email").Text = email;
                Field<TextBox>(form, "ConfirmEmail").Text = confirm;
                form.GetType().GetMethod("SendButton_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { null, EventArgs.Empty });

                Assert.Equal(message, Field<ErrorProvider>(form, "errorProvider").GetError(Field<TextBox>(form, field)));
                Assert.False(provider.UserDataStore.User.CodeRequested);
            }
        }

        // The worker thread calls ShowDialog; the dialog must come up on the thread of the open
        // main window (its modal loop runs this thread's timer), and the worker waits until it
        // is closed.
        [Fact]
        public void ErrorFromWorkerShowsOnUiThread()
        {
            using (Form main = new Form())
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                main.Show();
                bool onUiThread = false;
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (open is ErrorForm && open.Visible)
                        {
                            onUiThread = !open.InvokeRequired;
                            open.Close();
                            break;
                        }
                    }
                };
                timer.Start();
                Thread worker = new Thread(() => new ErrorForm(Constants.MESSAGE_CONCURRENCY_ERROR).ShowDialog());
                worker.IsBackground = true;
                worker.Start();

                DateTime until = DateTime.Now.AddSeconds(20);
                while (worker.IsAlive && DateTime.Now < until)
                {
                    Application.DoEvents();
                }

                Assert.True(worker.Join(5000));
                Assert.True(onUiThread);
            }
        }
    }
}

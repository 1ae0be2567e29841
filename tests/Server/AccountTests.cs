/*
 * Accounts against the stand-in server: sign in (UserRegistration, as RegistrationForm does),
 * verify a new e-mail (RequestActivation mails the password), the diagnostics message, and the
 * heartbeat's service level and new-version notice.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using FreeBusyLib.Data;
using FreeBusyLib.Proxy;
using FreeBusyLib.Service;
using FreeBusyLib.UI.Forms;
using Xunit;
using ZalbeZa.StandIn;

namespace ZalbeZa.Tests.Server
{
    [Collection("StandInServer")]
    public class AccountTests
    {
        readonly ServerFixture _fixture;

        public AccountTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Uses the account seeded by the fixture, so "secret1" is the right password and "wrong"
        /// is refused.
        /// </summary>
        [Theory]
        [InlineData("secret1", ServiceStatusCode.OK)]
        [InlineData("wrong", ServiceStatusCode.InvalidUser)]
        public void SignIn_ChecksThePassword(string password, ServiceStatusCode expected)
        {
            User user = new User();
            user.Email = "anna@example.org";
            user.Password = password;

            Assert.Equal(expected, UserRegistration.CreateUserRegistration(user).ValidateRegistration(user));
            // ValidateRegistration writes its verdict onto the user: Validated ends up true only
            // when the status is OK.
            Assert.Equal(expected == ServiceStatusCode.OK, user.Validated);
        }

        [Fact]
        public void RequestActivation_MailsAPasswordThatSignsIn()
        {
            // SignUp has already called RequestActivation and read the password from the mailed
            // outbox file, so signing in here checks that the mailed password is the one the
            // server stored.
            Client client = _fixture.SignUp("ben");
            User user = client.UserDataStore.User;

            Assert.Equal(ServiceStatusCode.OK, UserRegistration.CreateUserRegistration(user).ValidateRegistration(user));
            // A freshly activated account starts without the paid service flag.
            Assert.False(user.HasService(ServiceLevel.ProServiceEnabled));
        }

        [Fact]
        public void GetDiagnostics_AnswersTheServersMessageAndVersion()
        {
            // The server takes its message from message.txt in its data folder, so writing the
            // file just before the call is enough for the response to carry it.
            File.WriteAllText(Path.Combine(_fixture.DataFolder, "message.txt"), "Maintenance at 22:00");

            DiagnosticsResponse response = new FreeBusyService().GetDiagnostics();

            Assert.Equal("Maintenance at 22:00", response.Message);
            Assert.Equal(4.1F, response.ServiceVersion);
            // The server runs in this process, so its clock and the local one should agree to well
            // within a minute.
            Assert.True(Math.Abs((response.ServerTime - DateTime.Now).TotalMinutes) < 1);
        }

        [Fact]
        public void Heartbeat_ReportsServiceLevelAndPaidThrough()
        {
            Client client = _fixture.SignUp("carl");
            Assert.True(client.Updater.Heartbeat());
            Assert.False(client.UserDataStore.User.HasService(ServiceLevel.ProServiceEnabled));

            DateTime paidThrough = DateTime.Today.AddMonths(1);
            // The new level has to be written while the server is stopped, so that the server
            // started afterwards loads the edited state.xml.
            _fixture.Restart(delegate
            {
                // Only the tests make an account paid, by writing its level into the server's state.xml.
                string path = Path.Combine(_fixture.DataFolder, "state.xml");
                XmlSerializer serializer = new XmlSerializer(typeof(ServerState));
                ServerState state;
                using (FileStream stream = File.OpenRead(path))
                    state = (ServerState)serializer.Deserialize(stream);
                Account account = state.Accounts.Find(a => a.Email == client.Email);
                account.ServiceLevel = ServiceLevel.ProServiceEnabled | ServiceLevel.ProServiceTrialEnded;
                account.ServicePaidThrough = paidThrough;
                using (FileStream stream = File.Create(path))
                    serializer.Serialize(stream, state);
            });
            // The second heartbeat brings the new level and paid-through date into the client's
            // User and UserSettings.
            Assert.True(client.Updater.Heartbeat());

            Assert.True(client.UserDataStore.User.IsPayingGroups());
            Assert.Equal(paidThrough, client.UserDataStore.UserSettings.ServicePaidThrough);
        }

        /// <summary>
        /// Depends on the server version in version.txt being higher than the program's own.
        /// Heartbeat then opens NewVersionAvailableForm with a message loop that runs
        /// Application.Idle, so the handler below can both record that the form appeared and close
        /// it, and Heartbeat returns.
        /// </summary>
        [Fact]
        public void Heartbeat_ServerVersionAboveTheProgram_ShowsNewVersionNotice()
        {
            Client client = _fixture.SignUp("dora");
            string version = Path.Combine(_fixture.DataFolder, "version.txt");
            bool shown = false;
            EventHandler closeNotice = delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is NewVersionAvailableForm)
                    {
                        shown = true;
                        form.Close();
                        return;
                    }
                }
            };
            File.WriteAllText(version, "4.2");
            Application.Idle += closeNotice;
            try
            {
                // Heartbeat needs a main form for the notice to attach to.
                client.MainForm = new GisForm(client);
                client.Updater.Heartbeat();
            }
            finally
            {
                // The finally block removes the handler, deletes version.txt so later tests on the
                // shared server see no newer version, and disposes the form.
                Application.Idle -= closeNotice;
                File.Delete(version);
                client.MainForm.Dispose();
            }
            Assert.True(shown);
        }
    }
}

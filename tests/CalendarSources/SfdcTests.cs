/*
 * Salesforce calendar source: CalendarProviderSfdc through the SforceService proxy against the
 * stand-in server's partner API (a listener for /services/Soap/ on the port that the tests'
 * FreeBusyLib_SfdcWebReference_SforceService setting names).
 */
using System;
using System.IO;
using System.Linq;
using FreeBusyLib.Data;
using Xunit;

namespace ZalbeZa.Tests.CalendarSources
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own temporary account
    /// folder and a freshly started server, and Dispose tears both down.
    /// </summary>
    public class SfdcTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "sfdc-" + Guid.NewGuid().ToString("N"));
        readonly ZalbeZa.StandIn.StandInServer _server;

        public SfdcTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "sfdc"));
            // Hours count from today's local midnight: a busy 09-10, a free 11-12, an
            // out-of-office block tomorrow 06:00-09:00 (hours 30-33), and a busy hour 960 hours
            // (40 days) back that lies outside the range the tests ask for.
            WriteEvents(Event(9, 10, "Busy") + Event(11, 12, "Free") + Event(30, 33, "OutOfOffice") +
                Event(-24 * 40, -24 * 40 + 1, "Busy"));
            // The address tests/App.config gives; set here as well, because Mono's settings provider
            // does not read a test assembly's config.
            FreeBusyLib.Properties.Settings.Default["FreeBusyLib_SfdcWebReference_SforceService"] = "http://127.0.0.1:18765/services/Soap/u/8.0";
            // The listener prefix is the path root of the setting's address on the same port, so
            // the proxy's /u/8.0 calls reach it.
            _server = new ZalbeZa.StandIn.StandInServer("http://127.0.0.1:18765/services/Soap/", _folder);
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            // The recursive delete removes the sfdc subfolder and the account file along with the
            // temporary folder.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Overwrites the whole account file on each call; its name is the user name plus .xml, and
        /// its password matches the one Provider signs in with.
        /// </summary>
        void WriteEvents(string events)
        {
            File.WriteAllText(Path.Combine(_folder, "sfdc", "bob@example.com.xml"),
                "<account password='pw'>" + events + "</account>");
        }

        static string Event(int fromHour, int toHour, string showAs)
        {
            // The id is built from the start hour, so Event(9, 10, "Busy") gives id 'e9'; events
            // in one file need distinct start hours to keep distinct ids.
            return "<event id='e" + fromHour + "' start='" + Utc(fromHour) + "' end='" + Utc(toHour) +
                "' showAs='" + showAs + "'/>";
        }

        static string Utc(int hour)
        {
            // Converts local time to UTC before formatting with a literal Z; in a UTC+1 zone, hour
            // 9 becomes 08:00:00Z of today.
            return DateTime.Today.AddHours(hour).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
        }

        static int[] StartHours(FreeBusyData data)
        {
            // Block starts are measured from local midnight and the cast truncates, so the
            // assertions expect local times back: tomorrow 06:00 reads as 30.
            return data.FreeBusyBlocks
                .Select(b => (int)(b.Start - DateTime.Today).TotalHours).OrderBy(h => h).ToArray();
        }

        CalendarProviderSfdc Provider()
        {
            CalendarProviderSfdc sfdc = new CalendarProviderSfdc();
            sfdc.UserName = "bob@example.com";
            sfdc.Password = "pw";
            return sfdc;
        }

        [Fact]
        public void AccountEventsInRangeAreBusyExceptFree()
        {
            FreeBusyData data = Provider().GetFreeBusyData(15);

            // The free event at 11 is left out and the one 40 days back falls outside the range;
            // out-of-office counts as busy and keeps its full 30-33 span.
            Assert.Equal(new[] { 9, 30 }, StartHours(data));
            Assert.Contains(data.FreeBusyBlocks,
                b => b.Start == DateTime.Today.AddHours(30) && b.Stop == DateTime.Today.AddHours(33));
        }

        [Fact]
        public void EventsAreReadAgainOnlyAfterTheCacheAgeOrAReset()
        {
            CalendarProviderSfdc sfdc = Provider();
            // The first call fills the provider's cache, so the next call does not see the
            // rewritten file until ResetCacheTime.
            sfdc.GetFreeBusyData(15);
            WriteEvents(Event(8, 9, "Busy"));

            Assert.Equal(new[] { 9, 30 }, StartHours(sfdc.GetFreeBusyData(15)));
            sfdc.ResetCacheTime();
            Assert.Equal(new[] { 8 }, StartHours(sfdc.GetFreeBusyData(15)));
        }

        [Theory]
        [InlineData("pw", "http://127.0.0.1:18765/services/Soap/u/8.0", null)]
        [InlineData("wrong", "http://127.0.0.1:18765/services/Soap/u/8.0", "your UserName and Password are correct")]
        [InlineData("pw", "http://127.0.0.1:1/services/Soap/u/8.0", "a connection to the internet")]
        public void TestChecksTheSignIn(string password, string url, string expected)
        {
            // Changes the process-wide setting; the constructor sets the good address again for
            // each test, so the port 1 address does not carry into later tests of this class.
            FreeBusyLib.Properties.Settings.Default["FreeBusyLib_SfdcWebReference_SforceService"] = url;
            string message = new CalendarProviderSfdc().Test("bob@example.com", password);

            // A null message means the sign-in succeeded; failures come back as text rather than
            // as exceptions.
            if (expected == null)
                Assert.Null(message);
            else
                Assert.Contains(expected, message);
        }
    }
}

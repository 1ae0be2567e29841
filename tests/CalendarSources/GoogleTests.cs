/*
 * Google calendar source: CalendarProviderGoogle through the GData stand-in against the stand-in
 * server's feeds (a listener for /calendar/feeds/ on the port that the tests' GoogleHost setting
 * names, so that simple mode's www.google.com address reaches it).
 */
using System;
using System.IO;
using System.Linq;
using FreeBusyLib.Data;
using Xunit;

namespace ZalbeZa.Tests.CalendarSources
{
    /// <summary>
    /// Each test gets a fresh temp folder holding one account file, plus a server on Feeds that
    /// reads it. Dispose stops the server and deletes the folder, and xUnit builds a new instance
    /// per test, so no test sees another's files.
    /// </summary>
    public class GoogleTests : IDisposable
    {
        /// <summary>
        /// Base address the server listens on. The theory's URLs are built from it, and its port-1
        /// case swaps in an address that cannot connect.
        /// </summary>
        const string Feeds = "http://127.0.0.1:18765/calendar/feeds/";
        /// <summary>
        /// A random folder name keeps concurrent runs from sharing files.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "google-" + Guid.NewGuid().ToString("N"));
        readonly ZalbeZa.StandIn.StandInServer _server;

        public GoogleTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "google"));
            // The account file is named after the user name. Hours count from today's local
            // midnight: 9–10 and 13–14 are busy, 11–12 is transparent, 30–31 is tomorrow
            // 06:00–07:00, and -960 hours is 40 days back.
            File.WriteAllText(Path.Combine(_folder, "google", "alice@example.com.xml"),
                "<account password='pw' cookie='c1'>" +
                Event(9, 10, "") + Event(11, 12, "transparent") + Event(13, 14, "opaque") +
                Event(30, 31, "") + Event(-24 * 40, -24 * 40 + 1, "") + "</account>");
            _server = new ZalbeZa.StandIn.StandInServer(Feeds, _folder);
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            // The recursive flag is needed because the folder still holds the google subfolder and
            // its file; a plain Delete throws on a non-empty directory.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The id is "e" plus the start hour, so ids stay unique while start hours differ; for
        /// example, Event(13, 14, "opaque") gives id e13. An empty transparency is written as an
        /// empty attribute.
        /// </summary>
        static string Event(int fromHour, int toHour, string transparency)
        {
            return "<event id='e" + fromHour + "' start='" + Utc(fromHour) + "' end='" + Utc(toHour) +
                "' transparency='" + transparency + "'/>";
        }

        static string Utc(int hour)
        {
            // Local midnight plus the hours is converted to UTC and written with a literal Z, so
            // the feed holds UTC while the assertions compare local times.
            return DateTime.Today.AddHours(hour).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
        }

        [Fact]
        public void SignedInAccountGivesOpaqueEventsInRangeFromEveryPage()
        {
            CalendarProviderGoogle google = new CalendarProviderGoogle();
            google.SimpleMode = true;
            google.UserName = "alice@example.com";
            google.Password = "pw";

            FreeBusyData data = google.GetFreeBusyData(15);

            // Three opaque events in range over two pages of two; the transparent one and the one
            // 40 days back are left out.
            Assert.Equal(new[] { 9, 13, 30 }, data.FreeBusyBlocks
                .Select(b => (int)(b.Start - DateTime.Today).TotalHours).OrderBy(h => h));
            // Checks the stop time too, not just the start, for the 13:00–14:00 event.
            Assert.Contains(data.FreeBusyBlocks,
                b => b.Start == DateTime.Today.AddHours(13) && b.Stop == DateTime.Today.AddHours(14));
        }

        /// <summary>
        /// A null expected value means Test must report no problem; otherwise the returned message
        /// must contain the phrase. The wrong cookie zz and the unreachable port 1 each give their
        /// own message.
        /// </summary>
        [Theory]
        [InlineData(true, "pw", Feeds + "x", null)]
        [InlineData(false, "", Feeds + "alice%40example.com/private-c1/basic", null)]
        [InlineData(true, "wrong", Feeds + "x", "your UserName and Password are correct")]
        [InlineData(false, "", Feeds + "alice%40example.com/private-zz/full", "your URL is correct")]
        [InlineData(false, "", "http://127.0.0.1:1/calendar/feeds/alice%40example.com/private-c1/full", "a connection to the internet")]
        public void TestReportsWhatIsWrong(bool simpleMode, string password, string url, string expected)
        {
            string message = new CalendarProviderGoogle().Test("alice@example.com", password, url, simpleMode);

            if (expected == null)
                Assert.Null(message);
            else
                Assert.Contains(expected, message);
        }
    }
}

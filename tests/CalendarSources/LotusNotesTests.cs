/*
 * Lotus Notes calendar source: CalendarProviderLotusNotes through LotusNotesReader and the Notes
 * session stand-in, whose mail files live under the tests' NotesDataDirectory setting.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using FreeBusyLib.Data;
using Xunit;

namespace ZalbeZa.Tests.CalendarSources
{
    public class LotusNotesTests : IDisposable
    {
        /// <summary>
        /// The Notes data directory setting, server name Mail01, folder "mail" and a random .nsf
        /// name. Server "Mail01" and Database "mail/&lt;name&gt;" in the test resolve to this path.
        /// If the setting is absolute, Path.Combine drops the base directory.
        /// </summary>
        readonly string _file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["NotesDataDirectory"].Value, "Mail01", "mail", Guid.NewGuid().ToString("N") + ".nsf");

        public LotusNotesTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            // The mail file is a text file with a ($Calendar) section and entries separated by
            // blank lines. The repeating entry lists instances on days 1, 8 and 100, and the day-2
            // entry carries $BusyPriority=2.
            File.WriteAllText(_file, "[($Calendar)]\n" +
                Entry(0, "09:00", "10:00", "") +
                Entry(1, "14:00", "15:00", "Repeats=1\nRepeatInstanceDates=" + Day(1) + ";" + Day(8) + ";" + Day(100) + "\n") +
                Entry(2, "11:00", "12:00", "$BusyPriority=2\n") +
                Entry(100, "09:00", "10:00", ""));
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        /// <summary>
        /// A date only, such as today plus 8 days, as yyyy-MM-dd.
        /// </summary>
        static string Day(int days)
        {
            return DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");
        }

        static string Entry(int days, string from, string to, string more)
        {
            // Start and end fall on the same day. The "more" text goes before the entry's closing
            // blank line, so it must end with its own newline.
            return "AppointmentType=0\nStartDate=" + Day(days) + "\nStartTime=" + from + "\nEndDate=" + Day(days) +
                "\nEndTime=" + to + "\n" + more + "\n";
        }

        [Fact]
        public void MailFileCalendarGivesBusyBlocksInRange()
        {
            CalendarProviderLotusNotes notes = new CalendarProviderLotusNotes();
            notes.Server = "Mail01";
            notes.Database = "mail/" + Path.GetFileName(_file);

            FreeBusyData data = notes.GetFreeBusyData(15);

            // The single entry and two repeat instances in range; the entry marked free and
            // everything 100 days ahead are left out.
            Assert.Equal(new[] { "0 09:00-10:00", "1 14:00-15:00", "8 14:00-15:00" }, data.FreeBusyBlocks
                .Select(b => (b.Start.Date - DateTime.Today).Days + " " + b.Start.ToString("HH:mm") + "-" + b.Stop.ToString("HH:mm")).ToArray());
        }

        [Fact]
        public void TestNamesAMailFileThatCannotBeOpened()
        {
            CalendarProviderLotusNotes notes = new CalendarProviderLotusNotes();
            // The server name has a trailing space, and Test is still expected to return null for
            // an existing file.
            Assert.Null(notes.Test("Mail01 ", "mail/" + Path.GetFileName(_file)));
            // The message for a missing file must name the database path it tried.
            Assert.Contains("mail/none.nsf", notes.Test("Mail01", "mail/none.nsf"));
        }
    }
}

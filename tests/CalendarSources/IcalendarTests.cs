/*
 * iCalendar source: CalendarProviderIcalendar reading an .ics file the test writes.
 */
using System;
using System.IO;
using System.Linq;
using FreeBusyLib.Data;
using Xunit;

namespace ZalbeZa.Tests.CalendarSources
{
    /// <summary>
    /// Each test gets its own .ics path and Dispose deletes it. File.Delete does not throw on a
    /// missing file, and the second test never creates one.
    /// </summary>
    public class IcalendarTests : IDisposable
    {
        readonly string _file = Path.Combine(Path.GetTempPath(), "ical-" + Guid.NewGuid().ToString("N") + ".ics");

        public void Dispose()
        {
            File.Delete(_file);
        }

        /// <summary>
        /// Writes a floating local time with no Z; for example, Time(2, 13) is 13:00 the day after
        /// tomorrow as yyyyMMddTHHmmss.
        /// </summary>
        static string Time(int days, int hour)
        {
            return DateTime.Today.AddDays(days).AddHours(hour).ToString("yyyyMMdd'T'HHmmss");
        }

        [Fact]
        public void IcsFileGivesBusyBlocksInRange()
        {
            // The RRULE is folded: "\r\n COUNT=3" is a continuation line starting with a space, so
            // it must be unfolded for COUNT to apply. The third event has TZID=Local and no DTEND,
            // so its end comes from DURATION PT30M: 13:00 plus 30 minutes gives 13:30.
            File.WriteAllText(_file, "BEGIN:VCALENDAR\r\nVERSION:2.0\r\n" +
                "BEGIN:VEVENT\r\nDTSTART:" + Time(0, 9) + "\r\nDTEND:" + Time(0, 10) + "\r\nRRULE:FREQ=DAILY;\r\n COUNT=3\r\nEND:VEVENT\r\n" +
                "BEGIN:VEVENT\r\nDTSTART:" + Time(0, 12) + "\r\nDTEND:" + Time(0, 13) + "\r\nTRANSP:TRANSPARENT\r\nEND:VEVENT\r\n" +
                "BEGIN:VEVENT\r\nDTSTART;TZID=Local:" + Time(2, 13) + "\r\nDURATION:PT30M\r\nEND:VEVENT\r\n" +
                "BEGIN:VEVENT\r\nDTSTART:" + Time(100, 13) + "\r\nDURATION:PT1H\r\nEND:VEVENT\r\n" +
                "END:VCALENDAR\r\n");
            CalendarProviderIcalendar ical = new CalendarProviderIcalendar();
            // The provider takes a file URI here, built from the temp path.
            ical.Url = new Uri(_file).AbsoluteUri;

            FreeBusyData data = ical.GetFreeBusyData(15);

            // Three daily instances and the half-hour event; the transparent event and the one 100
            // days ahead are left out.
            Assert.Equal(new[] { "0 09:00-10:00", "1 09:00-10:00", "2 09:00-10:00", "2 13:00-13:30" }, data.FreeBusyBlocks
                .OrderBy(b => b.Start)
                .Select(b => (b.Start.Date - DateTime.Today).Days + " " + b.Start.ToString("HH:mm") + "-" + b.Stop.ToString("HH:mm")).ToArray());
        }

        [Fact]
        public void TestGivesAMessageForAnAddressThatCannotBeRead()
        {
            CalendarProviderIcalendar ical = new CalendarProviderIcalendar();
            Assert.StartsWith("Unable to read", ical.Test("http://127.0.0.1:1/calendar.ics"));
            // _file has not been written in this test, so both the port-1 address and the local
            // path fail to read.
            Assert.StartsWith("Unable to read", ical.Test(_file));
        }
    }
}

using System;
using System.Linq;
using IcalendarSharp;
using Xunit;

namespace ZalbeZa.Tests.IcalendarSharp
{
    public class RecurTests
    {
        [Fact]
        public void WeeklyRuleListsItsOccurrencesInTheWindow()
        {
            Recur recur = new Recur("FREQ=WEEKLY;BYDAY=MO,FR;UNTIL=20240119T000000Z");
            var dates = recur.GetOccurrences(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), 100);
            // UNTIL is inclusive (RFC 5545): Friday the 19th at 00:00 is the last instance.
            Assert.Equal(new[] { 1, 5, 8, 12, 15, 19 }, dates.Select(d => d.Day).ToArray());
        }

        [Theory]
        // COUNT limits the occurrences
        [InlineData("FREQ=DAILY;COUNT=5", "2024-01-01", "2024-01-11", 100, "2024-01-01 2024-01-02 2024-01-03 2024-01-04 2024-01-05")]
        // an ordinal BYDAY in a monthly rule without BYMONTH
        [InlineData("FREQ=MONTHLY;BYDAY=2TU", "2024-01-01", "2024-04-30", 100, "2024-01-09 2024-02-13 2024-03-12 2024-04-09")]
        [InlineData("FREQ=MONTHLY;BYDAY=-1FR", "2024-01-01", "2024-03-31", 100, "2024-01-26 2024-02-23 2024-03-29")]
        [InlineData("FREQ=MONTHLY;BYDAY=MO", "2024-01-01", "2024-02-10", 100, "2024-01-01 2024-01-08 2024-01-15 2024-01-22 2024-01-29 2024-02-05")]
        // dates before the window do not count toward maxCount
        [InlineData("FREQ=YEARLY;BYMONTH=3;BYDAY=-1SU", "2024-04-01", "2030-01-01", 2, "2025-03-30 2026-03-29")]
        // the start's day of month comes back after a short month
        [InlineData("FREQ=MONTHLY", "2024-01-31", "2024-04-30", 100, "2024-01-31 2024-02-29 2024-03-31 2024-04-30")]
        [InlineData("FREQ=YEARLY", "2024-02-29", "2028-03-01", 100, "2024-02-29 2025-02-28 2026-02-28 2027-02-28 2028-02-29")]
        // INTERVAL counts weeks from the start's week
        [InlineData("FREQ=WEEKLY;INTERVAL=2;BYDAY=MO,WE", "2024-01-03", "2024-01-31", 100, "2024-01-03 2024-01-15 2024-01-17 2024-01-29 2024-01-31")]
        // BYMONTH and BYMONTHDAY limit a daily or weekly rule, which still runs on to the window's end
        [InlineData("FREQ=DAILY;BYMONTHDAY=15", "2024-01-10", "2024-04-30", 100, "2024-01-15 2024-02-15 2024-03-15 2024-04-15")]
        [InlineData("FREQ=WEEKLY;BYMONTH=3", "2024-01-10", "2024-12-31", 100, "2024-03-06 2024-03-13 2024-03-20 2024-03-27")]
        public void RuleGivesTheExpectedDates(string rule, string start, string end, int maxCount, string expected)
        {
            var dates = new Recur(rule).GetOccurrences(DateTime.Parse(start), DateTime.Parse(end), maxCount);
            Assert.Equal(expected, string.Join(" ", dates.Select(d => d.ToString("yyyy-MM-dd"))));
        }
    }
}

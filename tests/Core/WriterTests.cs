/*
 * The text the program writes: a contact's busy time as a .vfb (iCalendar VFREEBUSY) file for
 * Outlook, and the free-time text of "Email my availability".
 */
using System;
using System.IO;
using FreeBusyLib.Data;
using FreeBusyLib.Service;
using Xunit;

namespace ZalbeZa.Tests.Core
{
    public class WriterTests
    {
        [Fact]
        public void VfbFileHoldsTheMembersBusyTimeWithAStamp()
        {
            var member = new ProfileMember { FriendEmailAddress = "ann@example.com", UserEmailAddress = "me@example.com" };
            // The range and the block use UTC times, so the file's Z-suffixed values match the
            // test's hours without any zone shift.
            var day = new DateTime(2024, 1, 15, 0, 0, 0, DateTimeKind.Utc);
            member.RangeStart = day;
            member.RangeStop = day.AddDays(7);
            member.AddFreeBusyBlock(day.AddHours(9), day.AddHours(10));
            string dir = Path.Combine(Path.GetTempPath(), "vfb-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The test does not create the folder, so ToFile has to create it; the file is
                // named after the friend's address with a .vfb extension.
                string file = new FreeBusyWriter(member).ToFile(dir);
                Assert.Equal(Path.Combine(dir, "ann@example.com.vfb"), file);
                // iCalendar lines end in CRLF, so splitting on it gives the fixed line positions
                // checked below.
                string[] lines = File.ReadAllText(file).Split(new[] { "\r\n" }, StringSplitOptions.None);
                Assert.Equal("ORGANIZER:/o=ZALBEZA.COM/ou=FIRST ADMINISTRATIVE", lines[5]);
                // the folded ORGANIZER line carries the recipient's name and ends, so DTSTAMP follows on its own line
                Assert.Equal("  GROUP/cn=RECIPIENTS/cn=ann@example.com", lines[6]);
                // DTSTAMP is the time of writing, so only its UTC shape is checked.
                Assert.Matches("^DTSTAMP:[0-9]{8}T[0-9]{6}Z$", lines[7]);
                // DTSTART and DTEND come from the member's RangeStart and RangeStop, and FREEBUSY
                // comes from its one busy block.
                Assert.Equal("DTSTART:20240115T000000Z", lines[8]);
                Assert.Equal("DTEND:20240122T000000Z", lines[9]);
                Assert.Equal("FREEBUSY:20240115T090000Z/20240115T100000Z", lines[10]);
                Assert.Equal("END:VCALENDAR", lines[12]);
            }
            finally
            {
                // Runs even when an assertion fails, so the temporary folder never stays behind.
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FreeTimeTextListsTheGapsDayByDay()
        {
            var day = new DateTime(2024, 1, 19); // a Friday
            var blocks = new FreeBusyBlockCollection();
            blocks.Add(new FreeBusyBlock(day.AddHours(9), day.AddHours(14)));
            blocks.Add(new FreeBusyBlock(day.AddHours(16), day.AddDays(1).AddHours(17)));
            // From Friday 08:00 to Monday 12:00: Friday is free 08-09 and 14-16, Saturday is busy
            // until 17:00, Sunday is wholly free and Monday is free until noon.
            string text = FreeBusyTextWriter.RenderFreeBusyBlocks(blocks, day.AddHours(8), day.AddDays(3).AddHours(12));
            // The expected text uses the current culture's "D" and "t" patterns, so the test does
            // not depend on one culture.
            string Day(int d) { return "\n\n" + day.AddDays(d).ToString("D"); }
            string T(int d, int h) { return day.AddDays(d).AddHours(h).ToString("t"); }
            Assert.Equal(
                Day(0) + "\n     Between " + T(0, 8) + " and " + T(0, 9)
                + "\n     Between " + T(0, 14) + " and " + T(0, 16)
                + Day(1) + "\n     After " + T(1, 17)
                + Day(2) + "\n     Anytime"
                + Day(3) + "\n     Before " + T(3, 12),
                text);
        }
    }
}

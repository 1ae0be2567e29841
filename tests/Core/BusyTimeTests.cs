/*
 * The busy-time rules: FreeBusyBlockCollection's union, compress, trim and clear range, a group's
 * (Profile's) busy time from its work days, hours and recurrences, a user profile's weekly blocks
 * and the next free window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FreeBusyLib.Data;
using Xunit;
using TimeZoneInfo = FreeBusyLib.Util.Calendar.TimeZoneInfo;

namespace ZalbeZa.Tests.Core
{
    public class BusyTimeTests
    {
        static readonly DateTime Day = new DateTime(2024, 1, 15); // a Monday, far from DST changes

        static FreeBusyBlockCollection Blocks(params double[] hours)
        {
            var c = new FreeBusyBlockCollection();
            for (int i = 0; i < hours.Length; i += 2)
                c.Add(new FreeBusyBlock(Day.AddHours(hours[i]), Day.AddHours(hours[i + 1])));
            return c;
        }

        static string Text(FreeBusyBlockCollection c)
        {
            return string.Join(" ", c.Select(b => (b.Start - Day).TotalHours + "-" + (b.Stop - Day).TotalHours));
        }

        [Fact]
        public void UnionIsANewSortedMergedCollectionOfCopies()
        {
            var a = Blocks(13, 14, 9, 10);
            var b = Blocks(9.5, 11, 15, 16);
            var u = a.Union(b);
            Assert.Equal("9-11 13-14 15-16", Text(u));
            Assert.Equal("13-14 9-10", Text(a));
            u[0].Stop = Day.AddHours(20);
            Assert.Equal("13-14 9-10", Text(a)); // the union holds copies
        }

        [Fact]
        public void CompressMergesOverlappingAndTouchingBlocks()
        {
            var c = Blocks(10, 11, 9, 17, 12, 13, 18, 19, 17, 18);
            c.Compress();
            Assert.Equal("9-19", Text(c));
        }

        [Fact]
        public void TrimDropsOutsideBlocksAndCutsTheEdges()
        {
            var c = Blocks(6, 8, 8, 10, 12, 13, 16, 18, 19, 20);
            c.Trim(Day.AddHours(9), Day.AddHours(17));
            Assert.Equal("9-10 12-13 16-17", Text(c));
        }

        [Fact]
        public void ClearRangeSplitsCutsAndRemoves()
        {
            var c = Blocks(0, 24);
            c.ClearRange(Day.AddHours(9), Day.AddHours(17));
            Assert.Equal("0-9 17-24", Text(c));
            c = Blocks(8, 10, 11, 12, 16, 18);
            c.ClearRange(Day.AddHours(9), Day.AddHours(17));
            Assert.Equal("8-9 17-18", Text(c));
        }

        static Profile WorkProfile()
        {
            var p = new Profile(1);
            p.TimeZone = TimeZoneInfo.GetTimeZoneInfo("GMT Standard Time").Index;
            p.WorkDays = new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Tuesday };
            p.WorkDayStart = 540;
            p.WorkDayStop = 1020;
            return p;
        }

        [Fact]
        public void ProfileIsBusyOutsideItsWorkHoursOnWorkDays()
        {
            var blocks = WorkProfile().GetFreeBusyBlocksForWorkdays(Day, Day.AddDays(3));
            Assert.Equal("0-9 17-33 41-72", Text(blocks)); // Wednesday is not a work day
        }

        [Fact]
        public void BasicProfileAddsNoBusyTime()
        {
            var p = WorkProfile();
            p.IsBasic = true;
            Assert.Empty(p.GetFreeBusyBlocksForWorkdays(Day, Day.AddDays(3)));
            Assert.Empty(p.GetFreeBusyDataForRange(Day, Day.AddDays(3)));
        }

        [Fact]
        public void ProfileRecurrencesAddBusyTimeInsideTheWorkHours()
        {
            var p = WorkProfile();
            var r = p.ProfileRecurrences.Add();
            r.Start = Day.AddHours(12);  // daily lunch, 12:00-13:00, twice
            r.Duration = 60;
            r.Frequency = 0;             // daily
            r.RecurrenceType = 0;        // every Interval days
            r.Interval = 1;
            r.Occurrences = 2;
            var blocks = p.GetFreeBusyDataForRange(Day, Day.AddDays(2));
            Assert.Equal("0-9 12-13 17-33 36-37 41-48", Text(blocks));
            Assert.Equal(Day.AddHours(12), r.Start); // the recurrence is left in its own zone
        }

        [Fact]
        public void ProfileBlocksSpillingInFromTheNeighbourDaysAreFreed()
        {
            // a Sunday window running past midnight and a Tuesday one starting before it, as an
            // offset leaves them, both free part of Monday
            var blocks = new ProfileBlockCollection();
            blocks.Add(new ProfileBlock { ProfileDayOfWeekType = ProfileDayOfWeekType.Sunday, Start = 1380, Stop = 1500 });
            blocks.Add(new ProfileBlock { ProfileDayOfWeekType = ProfileDayOfWeekType.Tuesday, Start = -60, Stop = 60 });
            Assert.Equal("1-23", Text(blocks.GetFreeBusyBlocksForRange(Day, Day.AddDays(1))));
        }

        [Fact]
        public void GroupRecurrenceKeepsItsHourInTheUsersCalendar()
        {
            // the group keeps Tokyo time, the machine its own (any but Tokyo's): a 12:00 Tokyo lunch, once
            var p = WorkProfile();
            p.IsBasic = true;
            p.TimeZone = TimeZoneInfo.GetTimeZoneInfo("Tokyo Standard Time").Index;
            p.ProfileRecurrences.Add(new ProfileRecurrence { Start = Day.AddHours(12), Duration = 60, Interval = 1, Occurrences = 1 });
            var local = TimeZoneInfo.GetTimeZoneInfo(System.TimeZone.CurrentTimeZone.StandardName);
            var busy = p.GetUsersCalendar(local, Day.AddDays(-1), Day.AddDays(2), new FreeBusyBlockCollection());
            Assert.Equal(TimeZoneInfo.ConvertTimeZoneToTimeZone(Day.AddHours(12), TimeZoneInfo.GetTimeZoneInfo(p.TimeZone), local), busy.Single().Start);
        }

        [Fact]
        public void StoredGmtBusyTimeReachesTheStartOfTheLocalRange()
        {
            // no work hours, so the whole day is busy; fails only east of GMT (TZ=Asia/Tokyo)
            Assert.Equal("0-24", Text(new UserProfile(1).GetUserProfileBlocks(Day, Day.AddDays(1), null)));
        }

        [Fact]
        public void NextAvailableTimeSkipsBackToBackBlocks()
        {
            // after a block covering now, a block starting where it ends extends the busy run:
            // the next free window opens after the last of the two
            DateTime now = DateTime.Now;
            var data = new FreeBusyData(now.AddHours(-3), now.AddHours(5));
            data.AddFreeBusyBlock(now.AddMinutes(-60), now.AddMinutes(30));
            data.AddFreeBusyBlock(now.AddMinutes(30), now.AddMinutes(60));
            data.AddFreeBusyBlock(now.AddMinutes(120), now.AddMinutes(180));
            DateTime start = DateTime.MinValue, stop = DateTime.MinValue;
            data.GetNextAvailableTime(ref start, ref stop);
            Assert.Equal(now.AddMinutes(60), start);
            Assert.Equal(now.AddMinutes(120), stop);
        }
    }
}

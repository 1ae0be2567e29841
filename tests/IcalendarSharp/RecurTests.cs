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
            Assert.Equal(new[] { 1, 5, 8, 12, 15 }, dates.Select(d => d.Day).ToArray());
        }
    }
}

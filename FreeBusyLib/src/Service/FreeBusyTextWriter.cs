/*
 * Turns a collection of busy blocks into readable free-time text, grouped under long-date
 * headings. RenderFreeBusyBlocks walks the blocks in pairs, bracketed by a dummy block that ends
 * at start and another that begins at stop, and RenderFreeTime describes each gap between one
 * block's end and the next block's start. RenderDays writes the After and Anytime lines for the
 * days a gap spans. EnsureDayRendered writes each date heading only once, tracked in a list of
 * dates shared by every call.
 */
using FreeBusyLib.Data;
using System.Text;
using System;
using System.Collections.Generic;

namespace FreeBusyLib.Service
{
    /// <summary>
    /// Outputs the free time in a string
    /// </summary>
    /// <remarks>
    /// Free times are the inverse of the 'FreeBusyBlock's, which hold times that are busy.
    /// Creating the inverse for free time is more difficult because you must take 
    /// into account the day(s) in between the FreeBusyBlock's start and stop times  
    /// 
    /// Note: all dates use long format, and all times use short format 
    /// '6:00 PM' so no need to create static format list
    /// </remarks>    
    internal class FreeBusyTextWriter
    {
        #region Methods

        /// <summary>
        /// Renders a string of times free from a collection of blocks of time busy
        /// </summary>
        /// <param name="freeBusyBlocks">
        /// list of FreeBusyBlocks to provide a inverted list of free-time from
        /// </param>
        /// <param name="start">
        /// used to determine # of days in between blocks, 
        /// the first FreeBusyBlock and the last FreeBusyBlock
        /// </param>
        /// <param name="stop">
        /// used to determine # of days in between blocks
        /// </param>
        /// <returns>
        /// A string with times free, for example:
        /// "
        /// 
        /// Friday, January 19, 2007
        ///     After 6:30 AM
        ///     Between 2:15 PM and 4:15 PM
        /// 
        /// Saturday, January 20, 2007
        ///     Between 5:00 PM and 6:00 PM
        /// 
        /// Sunday, January 21, 2007
        ///     Anytime
        /// 
        /// Monday, January 22, 2007
        ///     Anytime
        /// 
        /// Tuesday, January 23, 2007
        ///     Before 5:00 PM
        /// "
        /// </returns>
        public static string RenderFreeBusyBlocks(FreeBusyBlockCollection freeBusyBlocks, DateTime start, DateTime stop)
        {
            StringBuilder result = new StringBuilder();

            // The dummy block ends at start, so free time from start up to the first busy block
            // becomes the first gap; with no blocks at all, the only gap runs from start to stop.
            FreeBusyBlock previousBlock = new FreeBusyBlock(DateTime.MinValue, start);
            List<DateTime> daysRendered = new List<DateTime>();
            foreach (FreeBusyBlock nextBlock in freeBusyBlocks)
            {
                RenderFreeTime(result, previousBlock, nextBlock, daysRendered);

                previousBlock = nextBlock;
            }

            // Last block, must sandwich in a dummy block, End the time that was RANGED for this availability
            // Start the corresponding date & time that RANGED + 1 Day
            RenderFreeTime(result, previousBlock, new FreeBusyBlock(stop, DateTime.MaxValue), daysRendered);

            return result.ToString();
        }

        private static void RenderFreeTime(StringBuilder output, FreeBusyBlock previousBlock, FreeBusyBlock nextBlock, List<DateTime> daysRendered)
        {
            // Touching or overlapping blocks leave no gap and produce no text.
            if (previousBlock.Stop < nextBlock.Start)
            {
                // Covers each date from the previous stop's date up to, but not including, the
                // next start's date; when both fall on the same date it writes nothing.
                RenderDays(output, previousBlock.Stop, nextBlock.Start, daysRendered);
                // True when the gap crosses midnight into the next start's day. For example, a
                // stop at Fri 11:00 and a next start at Sat 9:00 give Friday "After 11:00 AM" and
                // Saturday "Before 9:00 AM"; a stop at Fri 8:00 and a next start at Fri 10:00 give
                // "Between 8:00 AM and 10:00 AM".
                if (previousBlock.Stop < nextBlock.Start.Date)
                {
                    // When the next block starts at 12:00 AM there is nothing to render before it, for example:
                    // "2/10\n   After 5:30PM\n 2/11\n   Anytime\n 2/12"
                    //
                    // NOT: "2/10\n   After 5:30PM\n 2/11\n   Anytime\n 2/12\n   Before 12:00AM"
                    if (nextBlock.Start > nextBlock.Start.Date)
                    {
                        EnsureDayRendered(output, nextBlock.Start, daysRendered);
                        // Times use ToString("t") and headings use ToString("D"), both in the
                        // current culture, so the text follows the machine's regional settings.
                        output.AppendFormat("\n     Before {0}", nextBlock.Start.ToString("t"));
                    }
                }
                else
                {
                    EnsureDayRendered(output, nextBlock.Start, daysRendered);
                    output.AppendFormat("\n     Between {0} and {1}", previousBlock.Stop.ToString("t"), nextBlock.Start.ToString("t"));
                }
            }
        }

        private static void RenderDays(StringBuilder output, DateTime lastStop, DateTime nextStart, List<DateTime> daysRendered)
        {
            for (DateTime currentDay = lastStop.Date; currentDay < nextStart.Date; currentDay = currentDay.AddDays(1))
            {
                // Only the first day of the span shows After; the later days before the next
                // start's date are wholly free and show Anytime.
                if (currentDay == lastStop.Date)
                {
                    EnsureDayRendered(output, currentDay, daysRendered);
                    output.AppendFormat("\n     After {0}", lastStop.ToString("t"));
                }
                else
                {
                    EnsureDayRendered(output, currentDay, daysRendered);
                    output.Append("\n     Anytime");
                }
            }
        }

        private static void EnsureDayRendered(StringBuilder output, DateTime currentDay, List<DateTime> daysRendered)
        {
            // A linear search of the list. Headings appear in the order their dates are first
            // touched, each after a blank line, so the result begins with two newlines.
            if (!daysRendered.Contains(currentDay.Date))
            {
                daysRendered.Add(currentDay.Date);
                output.AppendFormat("\n\n{0}", currentDay.ToString("D"));
            }
        }
        #endregion Methods
    }
}

/*
 * A list of busy blocks with the set operations the busy-time code is built on: Union gives a new
 * sorted list of copies with overlaps merged, Compress merges overlapping or touching blocks in
 * place, Trim keeps only what lies inside a range and cuts the edges, and ClearRange frees a range
 * out of the blocks, splitting a block that spans it. The time-zone calls convert every block.
 */
using System;
using System.Collections.Generic;

namespace FreeBusyLib.Data
{
    [Serializable]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class FreeBusyBlockCollection : List<FreeBusyBlock>
    {
        #region Methods

        /// <summary>
        /// Appends an empty block and returns it for the caller to fill.
        /// </summary>
        public FreeBusyBlock Add()
        {
            FreeBusyBlock block = new FreeBusyBlock();
            Add(block);
            return block;
        }

        /// <summary>
        /// A deep copy: each block is copied by its own Clone.
        /// </summary>
        public FreeBusyBlockCollection Clone()
        {
            FreeBusyBlockCollection clone = new FreeBusyBlockCollection();
            foreach (FreeBusyBlock block in this)
            {
                clone.Add(block.Clone());
            }
            return clone;
        }

        /// <summary>
        /// Returns a new collection holding copies of the blocks of both, sorted by start with
        /// overlapping and touching blocks merged; neither input is changed. Example: 09:00-10:00
        /// and 11:00-12:00 united with 09:30-11:00 give one block 09:00-12:00.
        /// </summary>
        public FreeBusyBlockCollection Union(FreeBusyBlockCollection other)
        {
            FreeBusyBlockCollection result = Clone();
            if (other != null)
            {
                result.AddRange(other.Clone());
            }
            result.Compress();
            return result;
        }

        /// <summary>
        /// Sorts by start and merges each block into the one before it when it starts at or before
        /// that block's stop. Example: 09:00-10:00, 10:00-11:00 and 10:30-10:45 become 09:00-11:00.
        /// </summary>
        public void Compress()
        {
            Sort();
            int i = 1;
            while (i < Count)
            {
                FreeBusyBlock previous = this[i - 1];
                if (this[i].Start <= previous.Stop)
                {
                    if (this[i].Stop > previous.Stop)
                    {
                        previous.Stop = this[i].Stop;
                    }
                    RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// Drops the blocks that lie wholly outside start-stop and cuts the others to it. Example:
        /// with 08:00-10:00 and 17:00-18:00 trimmed to 09:00-17:00, only 09:00-10:00 is left.
        /// </summary>
        public void Trim(DateTime start, DateTime stop)
        {
            RemoveAll(delegate(FreeBusyBlock b) { return b.Stop <= start || b.Start >= stop; });
            foreach (FreeBusyBlock block in this)
            {
                if (block.Start < start)
                {
                    block.Start = start;
                }
                if (block.Stop > stop)
                {
                    block.Stop = stop;
                }
            }
        }

        /// <summary>
        /// Frees start-stop: a block inside it is removed, a block reaching into it is cut back,
        /// and a block spanning it is split in two. Example: clearing 09:00-17:00 out of one block
        /// 00:00-24:00 leaves 00:00-09:00 and 17:00-24:00.
        /// </summary>
        public void ClearRange(DateTime start, DateTime stop)
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                FreeBusyBlock block = this[i];
                if (block.Start >= stop || block.Stop <= start)
                {
                    continue;
                }
                if (block.Start < start && block.Stop > stop)
                {
                    Insert(i + 1, new FreeBusyBlock(stop, block.Stop));
                    block.Stop = start;
                }
                else if (block.Start < start)
                {
                    block.Stop = start;
                }
                else if (block.Stop > stop)
                {
                    block.Start = stop;
                }
                else
                {
                    RemoveAt(i);
                }
            }
        }

        public void SetToLocalTime()
        {
            foreach (FreeBusyBlock block in this)
            {
                block.SetToLocalTime();
            }
        }

        public void SetToUniversalTime()
        {
            foreach (FreeBusyBlock block in this)
            {
                block.SetToUniversalTime();
            }
        }

        public void SetToTimeZone(FreeBusyLib.Util.Calendar.TimeZoneInfo zone)
        {
            foreach (FreeBusyBlock block in this)
            {
                block.SetToTimeZone(zone);
            }
        }

        public void SetToTimeZone(FreeBusyLib.Util.Calendar.TimeZoneInfo baseZone, FreeBusyLib.Util.Calendar.TimeZoneInfo targetZone)
        {
            foreach (FreeBusyBlock block in this)
            {
                block.SetToTimeZone(baseZone, targetZone);
            }
        }

        #endregion
    }
}

/*
 * Placeholder source for a calendar that has no source yet: a new calendar before its type is
 * chosen, or a calendar known only to the server. It publishes nothing, has no data and clones
 * itself.
 */
using System;

namespace FreeBusyLib.Data
{
    [Serializable()]
    public class CalendarProviderMissing : CalendarProvider
    {
        public CalendarProviderMissing()
        {
        }

        public override bool CanPublish()
        {
            return false;
        }

        public override FreeBusyData GetFreeBusyData(int cacheMinutes)
        {
            return null;
        }

        public override CalendarProvider Clone()
        {
            return new CalendarProviderMissing();
        }

        public override void ResetCacheTime()
        {
        }
    }
}

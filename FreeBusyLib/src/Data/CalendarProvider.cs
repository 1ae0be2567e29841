/*
 * Abstract base for calendar sources: a provider returns free/busy data within a cache age in
 * minutes, clones itself, reports whether it can publish and resets its cache time.
 */
using System;
using System.Xml.Serialization;

namespace FreeBusyLib.Data
{
    [System.Serializable()]
    public abstract class CalendarProvider : BaseContainer
    {
        public abstract FreeBusyData GetFreeBusyData(int cacheMinutes);
        public abstract CalendarProvider Clone();
        public abstract bool CanPublish();
        public abstract void ResetCacheTime();

        public CalendarProvider()
        {
        }
    }
}

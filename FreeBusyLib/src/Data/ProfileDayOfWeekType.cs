/*
 * The days a legacy ProfileBlock applies to: one weekday, every day (Week), Monday to Friday
 * (WeekDays) or Saturday and Sunday (WeekEnd).
 */
namespace FreeBusyLib.Data
{
    public enum ProfileDayOfWeekType
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Week,
        WeekDays,
        WeekEnd
    }
}

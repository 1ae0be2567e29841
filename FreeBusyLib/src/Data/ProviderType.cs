/*
 * The kind of source a user calendar reads its busy time from. "No source" has one value under
 * the three names the callers use: None (the account form's "Select..."), NotConfigured (the
 * calendar list's red icon) and Undefined (UserCalendar.Type's fallback).
 */
namespace FreeBusyLib.Data
{
    public enum ProviderType
    {
        None = 0,
        Google,
        SFDC,
        Icalendar,
        Lotus,
        Outlook,
        NotConfigured = None,
        Undefined = None
    }
}

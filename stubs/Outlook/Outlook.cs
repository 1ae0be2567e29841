/*
 * Stand-in for the Outlook object model (namespace Microsoft.Office.Interop.Outlook), written from
 * the add-in's calls: only the types and members NorriTo uses. As in the real interop assembly
 * these are interfaces; Outlook itself (here the host example in stubs/OutlookHost) implements
 * them. The enum values are Outlook's.
 */
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0,
        olAppointmentItem = 1
    }

    public enum OlBusyStatus
    {
        olFree = 0,
        olTentative = 1,
        olBusy = 2,
        olOutOfOffice = 3
    }

    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ItemsEvents_ItemChangeEventHandler(object Item);
    public delegate void ItemsEvents_ItemRemoveEventHandler();

    public interface _Application
    {
        NameSpace GetNamespace(string Type);
        string Version { get; }
    }

    public interface NameSpace
    {
        Folders Folders { get; }
        MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore);
    }

    /// <summary>
    /// Enumerates MAPIFolder.
    /// </summary>
    public interface Folders : IEnumerable
    {
    }

    public interface MAPIFolder
    {
        Folders Folders { get; }
        OlItemType DefaultItemType { get; }
        Items Items { get; }
        string EntryID { get; }
        string StoreID { get; }
        string Name { get; }
    }

    /// <summary>
    /// Enumerates the folder's items (AppointmentItem in a calendar folder).
    /// </summary>
    public interface Items : IEnumerable
    {
        bool IncludeRecurrences { get; set; }
        void Sort(string Property, object Descending);
        Items Restrict(string Filter);
        event ItemsEvents_ItemAddEventHandler ItemAdd;
        event ItemsEvents_ItemChangeEventHandler ItemChange;
        event ItemsEvents_ItemRemoveEventHandler ItemRemove;
    }

    public interface AppointmentItem
    {
        DateTime Start { get; }
        DateTime End { get; }
        OlBusyStatus BusyStatus { get; }
    }
}

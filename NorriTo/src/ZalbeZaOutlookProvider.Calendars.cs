/*
 * The other half of ZalbeZaOutlookProvider: turns each calendar folder found by FindCalendars into
 * an OutlookCalendar, and keeps the folder's Items alive in _calendars (and in _eventHash by the
 * folder's entry id) with ItemAdd, ItemChange and ItemRemove attached, so a change in the folder
 * writes the Outlook data file again.
 */
using System;

using Microsoft.Office.Interop.Outlook;
using FreeBusyLib.Data;

namespace NorriTo
{
    public partial class ZalbeZaOutlookProvider
    {
        private OutlookCalendar AddCalendar(MAPIFolder f)
        {
            OutlookCalendar cal = new OutlookCalendar(f.EntryID, f.StoreID, f.Name);

            Items items = f.Items;
            items.ItemAdd += new ItemsEvents_ItemAddEventHandler(Items_ItemAdd);
            items.ItemChange += new ItemsEvents_ItemChangeEventHandler(Items_ItemChange);
            items.ItemRemove += new ItemsEvents_ItemRemoveEventHandler(Items_ItemRemove);
            _calendars.Add(items);
            _eventHash[cal.EntryId] = items;

            return cal;
        }
    }
}

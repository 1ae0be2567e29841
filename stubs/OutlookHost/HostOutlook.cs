/*
 * Outlook's side of the Outlook object model, as the host example keeps it (stands in for
 * Outlook itself): the application, its MAPI namespace, the stores with their nested folders, and
 * each folder's items. Entry ids are worked out from the store name and folder path, so they stay
 * the same from one start to the next, as Outlook's do. Items.Restrict evaluates the filter
 * (ItemFilter) on a copy of the items and, when IncludeRecurrences is set, on each occurrence of a
 * recurring appointment (expanded through IcalendarSharp.Recur) instead of on the appointment
 * itself. Adding an appointment to a folder raises ItemAdd on the folder's Items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using IcalendarSharp;
using Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    /// <summary>
    /// Keeps Outlook's side in memory: stores and their nested folders are reached by path or by
    /// entry id. Each folder's Items answers Restrict with a new filtered list, which holds
    /// generated occurrences in place of recurring appointments when IncludeRecurrences is set.
    /// </summary>
    public class OutlookApplication : _Application
    {
        private HostNameSpace _nameSpace = new HostNameSpace();
        /// <summary>
        /// A fixed version string, unlike Outlook, whose Version reports the running release.
        /// </summary>
        private readonly string _version = "16.0.0.0";

        public string Version
        {
            get { return _version; }
        }

        public NameSpace GetNamespace(string Type)
        {
            if (Type != "MAPI")
                throw new ArgumentException("Unknown namespace " + Type);
            return _nameSpace;
        }

        public HostNameSpace Session
        {
            get { return _nameSpace; }
        }
    }

    public class HostNameSpace : NameSpace
    {
        private HostFolders _stores = new HostFolders();

        public Folders Folders
        {
            get { return _stores; }
        }

        public HostFolder AddStore(string name)
        {
            HostFolder store = new HostFolder(null, name, Id("store:" + name), OlItemType.olMailItem);
            _stores.List.Add(store);
            return store;
        }

        /// <summary>
        /// Finds a folder by its path, store name first, parts split by '/'.
        /// </summary>
        public HostFolder FindFolder(string path)
        {
            string[] parts = path.Split('/');
            List<HostFolder> level = _stores.List;
            HostFolder found = null;
            foreach (string part in parts)
            {
                found = level.Find(delegate(HostFolder f) { return f.Name == part; });
                if (found == null)
                    throw new ArgumentException("No folder " + path);
                level = found.SubFolders.List;
            }
            return found;
        }

        public MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore)
        {
            foreach (HostFolder store in _stores.List)
            {
                if (EntryIDStore != null && store.StoreID != (string)EntryIDStore)
                    continue;
                HostFolder f = store.FindById(EntryIDFolder);
                if (f != null)
                    return f;
            }
            throw new System.Runtime.InteropServices.COMException("The operation failed. An object could not be found.");
        }

        /// <summary>
        /// Entry ids are an MD5 hash of a store name or folder path behind a fixed prefix, unlike
        /// Outlook, where the store provider assigns them.
        /// </summary>
        internal static string Id(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                return "00000000" + BitConverter.ToString(hash).Replace("-", "");
            }
        }
    }

    public class HostFolders : Folders
    {
        internal List<HostFolder> List = new List<HostFolder>();

        public IEnumerator GetEnumerator()
        {
            return List.GetEnumerator();
        }
    }

    public class HostFolder : MAPIFolder
    {
        private HostFolder _store;
        private string _name;
        private string _entryId;
        private OlItemType _defaultItemType;
        private HostFolders _folders = new HostFolders();
        private HostItems _items = new HostItems();

        internal HostFolder(HostFolder store, string name, string entryId, OlItemType type)
        {
            _store = store;
            _name = name;
            _entryId = entryId;
            _defaultItemType = type;
        }

        public Folders Folders { get { return _folders; } }
        public HostFolders SubFolders { get { return _folders; } }
        public OlItemType DefaultItemType { get { return _defaultItemType; } }
        public Items Items { get { return _items; } }
        public HostItems HostItems { get { return _items; } }
        public string EntryID { get { return _entryId; } }
        public string StoreID { get { return (_store ?? this)._entryId; } }
        public string Name { get { return _name; } }

        public HostFolder AddFolder(string name, OlItemType type)
        {
            HostFolder f = new HostFolder(_store ?? this, name, HostNameSpace.Id(StoreID + "/" + _entryId + "/" + name), type);
            _folders.List.Add(f);
            return f;
        }

        internal HostFolder FindById(string entryId)
        {
            if (_entryId == entryId)
                return this;
            foreach (HostFolder f in _folders.List)
            {
                HostFolder found = f.FindById(entryId);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class HostAppointment : AppointmentItem
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public OlBusyStatus BusyStatus { get; set; }
        public string Subject { get; set; }
        /// <summary>
        /// An RRULE value (FREQ=...); null for a single appointment.
        /// </summary>
        public string RecurrenceRule { get; set; }

        internal object Value(string property)
        {
            switch (property.ToLowerInvariant())
            {
                case "start": return Start;
                case "end": return End;
                default: throw new ArgumentException("Unknown property [" + property + "]");
            }
        }
    }

    public class HostItems : Items
    {
        private readonly List<HostAppointment> _list;
        private bool _includeRecurrences;

        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        /// <summary>
        /// ItemChange and ItemRemove are never raised in this stub, unlike Outlook, which raises
        /// them when an item is changed or deleted.
        /// </summary>
        public event ItemsEvents_ItemChangeEventHandler ItemChange;
        public event ItemsEvents_ItemRemoveEventHandler ItemRemove;

        public HostItems() : this(new List<HostAppointment>()) { }

        private HostItems(List<HostAppointment> list)
        {
            _list = list;
        }

        public bool IncludeRecurrences
        {
            get { return _includeRecurrences; }
            set { _includeRecurrences = value; }
        }

        public int Count
        {
            get { lock (_list) return _list.Count; }
        }

        /// <summary>
        /// Descending is ignored and only Start and End can be keys, unlike Outlook, which sorts in
        /// descending order on request and accepts other properties.
        /// </summary>
        public void Sort(string Property, object Descending)
        {
            string property = Property.Trim('[', ']');
            lock (_list)
            {
                _list.Sort(delegate(HostAppointment a, HostAppointment b)
                {
                    return ((IComparable)a.Value(property)).CompareTo(b.Value(property));
                });
            }
        }

        public Items Restrict(string Filter)
        {
            ItemFilter filter = new ItemFilter(Filter);
            List<HostAppointment> result = new List<HostAppointment>();
            foreach (HostAppointment item in Snapshot())
            {
                if (_includeRecurrences && item.RecurrenceRule != null)
                {
                    TimeSpan duration = item.End - item.Start;
                    foreach (DateTime start in new Recur(item.RecurrenceRule).GetOccurrences(item.Start, filter.Horizon(item.Start), int.MaxValue))
                    {
                        HostAppointment occurrence = new HostAppointment();
                        occurrence.Start = start;
                        occurrence.End = start + duration;
                        occurrence.BusyStatus = item.BusyStatus;
                        occurrence.Subject = item.Subject;
                        if (filter.Matches(occurrence))
                            result.Add(occurrence);
                    }
                }
                else if (filter.Matches(item))
                {
                    result.Add(item);
                }
            }
            return new HostItems(result);
        }

        public IEnumerator GetEnumerator()
        {
            return Snapshot().GetEnumerator();
        }

        /// <summary>
        /// Adds the appointment to the folder and raises ItemAdd, as Outlook does when an
        /// appointment is saved.
        /// </summary>
        public void Add(HostAppointment item)
        {
            lock (_list)
                _list.Add(item);
            if (ItemAdd != null)
                ItemAdd(item);
        }

        private List<HostAppointment> Snapshot()
        {
            lock (_list)
                return new List<HostAppointment>(_list);
        }
    }
}

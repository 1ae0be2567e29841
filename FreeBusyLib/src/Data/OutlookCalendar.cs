/*
 * One Outlook calendar folder as the add-in found it: the folder's entry id and store id (the
 * keys Outlook's GetFolderFromID takes and the desktop program matches on), its name, and the
 * busy time the add-in last read from it. ToString gives the name, which is what the Outlook
 * settings panel lists.
 */
using System;

namespace FreeBusyLib.Data
{
    [Serializable()]
    public class OutlookCalendar
    {
        #region Fields
        private string _entryId;
        private string _storeId;
        private string _name;
        private FreeBusyData _freeBusyData;
        #endregion

        #region Constructor
        public OutlookCalendar()
        {
        }

        public OutlookCalendar(string entryId, string storeId, string name)
        {
            _entryId = entryId;
            _storeId = storeId;
            _name = name;
        }
        #endregion

        #region Public Properties
        public string EntryId
        {
            get { return _entryId; }
            set { _entryId = value; }
        }

        public string StoreId
        {
            get { return _storeId; }
            set { _storeId = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public FreeBusyData FreeBusyData
        {
            get { return _freeBusyData; }
            set { _freeBusyData = value; }
        }
        #endregion

        public override string ToString()
        {
            return _name;
        }
    }
}

/*
 * Serializable record for one user calendar sent to the web service, extending FreeBusyData with a
 * local id, deletion, naming and change flags. Public backing fields carry the XML element names.
 * Setters keep these fields in step with their Specified flags and the inherited Dirty flag;
 * renaming also sets CalendarNameChanged, and swapping Provider sets CalendarTypeChanged. Type is
 * derived from Provider's runtime class, and ProviderTypeName turns it into display text. Clone,
 * SaveNecessary and IsMatch cover copying, the save decision and pairing two instances of the same
 * calendar.
 */
using System;

using System.ComponentModel;
using System.Xml.Schema;
using System.Xml.Serialization;
using Google.GData.Client;
using Google.GData.Extensions;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinSchedule;

namespace FreeBusyLib.Data
{
    [SerializableAttribute()]
    public class UserCalendar : FreeBusyData
    {
        // ====== WEB SERVICE STRUCTURES ======

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlElementAttribute(ElementName = "LocalId", IsNullable = false, Form = XmlSchemaForm.Qualified, DataType = "string")]
        public string _localId;

        /// <summary>
        /// A plain string with no Specified flag, so a null is simply not written. A changed value
        /// sets Dirty, and IsMatch falls back to it when this calendar has no positive Id.
        /// </summary>
        [XmlIgnoreAttribute()]
        public string LocalId
        {
            get
            {
                return this._localId;
            }
            set
            {
                if (this._localId != value)
                {
                    this._localId = value;
                    Dirty = true;
                }
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlElementAttribute(ElementName = "Deleted", IsNullable = false, Form = XmlSchemaForm.Qualified, DataType = "boolean")]
        public bool __deleted;

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlIgnoreAttribute()]
        public bool __deletedSpecified;

        /// <summary>
        /// Any assignment marks __deletedSpecified, so Deleted is sent even when false; only a real
        /// change sets Dirty.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool Deleted
        {
            get
            {
                return this.__deleted;
            }
            set
            {
                this.__deletedSpecified = true;
                if (this.__deleted != value)
                {
                    this.__deleted = value;
                    Dirty = true;
                }
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlElementAttribute(ElementName = "CalendarName", IsNullable = false, Form = XmlSchemaForm.Qualified, DataType = "string")]
        public string _calendarName;

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlElementAttribute(ElementName = "LastCalendarChange", IsNullable = false, Form = XmlSchemaForm.Qualified, DataType = "dateTime")]
        public System.DateTime __lastCalendarChange;

        /// <summary>
        /// CalendarNameChanged is raised before the new name is stored, and this setter never
        /// clears it; assigning the current name changes nothing.
        /// </summary>
        [XmlIgnoreAttribute()]
        public string CalendarName
        {
            get
            {
                return this._calendarName;
            }
            set
            {
                if (this._calendarName != value)
                {
                    this.CalendarNameChanged = true;
                    this._calendarName = value;
                    Dirty = true;
                }
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlIgnoreAttribute()]
        public bool __lastCalendarChangeSpecified;

        /// <summary>
        /// Setting it always marks the element for writing but never sets Dirty, so updating only
        /// this timestamp does not flag the record.
        /// </summary>
        [XmlIgnoreAttribute()]
        public System.DateTime LastCalendarChange
        {
            get
            {
                return this.__lastCalendarChange;
            }
            set
            {
                this.__lastCalendarChangeSpecified = true;
                this.__lastCalendarChange = value;
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlElementAttribute(ElementName = "CalendarNameChanged", IsNullable = false, Form = XmlSchemaForm.Qualified, DataType = "boolean")]
        public bool __calendarNameChanged;

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlIgnoreAttribute()]
        public bool __calendarNameChangedSpecified;

        /// <summary>
        /// A plain flag with no change check and no Dirty; even assigning false sets its Specified
        /// flag, so the explicit value is sent. CalendarTypeChanged and SnapshotChanged behave the
        /// same way.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool CalendarNameChanged
        {
            get
            {
                return this.__calendarNameChanged;
            }
            set
            {
                this.__calendarNameChangedSpecified = true;
                this.__calendarNameChanged = value;
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlElementAttribute(ElementName = "CalendarTypeChanged", IsNullable = false, Form = XmlSchemaForm.Qualified, DataType = "boolean")]
        public bool __calendarTypeChanged;
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlIgnoreAttribute()]
        public bool __calendarTypeChangedSpecified;

        [XmlIgnoreAttribute()]
        public bool CalendarTypeChanged
        {
            get
            {
                return this.__calendarTypeChanged;
            }
            set
            {
                this.__calendarTypeChangedSpecified = true;
                this.__calendarTypeChanged = value;
            }
        }

        private Data.CalendarProvider _provider;

        /// <summary>
        /// Replacing the provider sets both Dirty and CalendarTypeChanged; assigning the one
        /// already held does nothing.
        /// </summary>
        public Data.CalendarProvider Provider
        {
            get
            {
                return this._provider;
            }
            set
            {
                if (this._provider != value)
                {
                    this._provider = value;
                    Dirty = true;
                    this.CalendarTypeChanged = true;
                }
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlElementAttribute(ElementName = "SnapshotChanged", IsNullable = false, Form = XmlSchemaForm.Qualified, DataType = "boolean")]
        public bool __snapshotChanged;

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlIgnoreAttribute()]
        public bool __snapshotChangedSpecified;

        [XmlIgnoreAttribute()]
        public bool SnapshotChanged
        {
            get
            {
                return this.__snapshotChanged;
            }
            set
            {
                this.__snapshotChangedSpecified = true;
                this.__snapshotChanged = value;
            }
        }

        #region ==== FUNCTIONS ====

        public override string ToString()
        {
            return this.CalendarName;
        }

        /// <summary>
        /// Builds a fresh instance from selected state. The name goes through the CalendarName
        /// setter, so a non-null name leaves the copy with CalendarNameChanged set. Provider and
        /// LocalId are written straight to the fields and raise no flags. Provider must be non-null
        /// here, since its Clone is called directly. Deleted, SnapshotChanged and
        /// LastCalendarChange are not copied and keep their defaults.
        /// </summary>
        public UserCalendar Clone()
        {
            UserCalendar cal = new UserCalendar();
            if (FreeBusyBlocks != null)
                cal.FreeBusyBlocks = FreeBusyBlocks.Clone();
            cal.CalendarName = this.CalendarName;
            cal.FreeBusyHash = this.FreeBusyHash;
            cal.Id = this.Id;
            cal.RangeStart = this.RangeStart;
            cal.RangeStop = this.RangeStop;
            cal.SnapshotDate = this.SnapshotDate;
            cal._provider = this._provider.Clone();
            cal.NeedsServerUpdate = this.NeedsServerUpdate;
            cal.CalendarInfo = _calendarInfo;
            cal._localId = this.LocalId;
            return cal;
        }

        /// <summary>
        /// Tests the provider's runtime class in a fixed order and returns the first match; a null
        /// provider or any other class gives ProviderType.Undefined.
        /// </summary>
        public ProviderType Type
        {
            get
            {
                if (this.Provider != null)
                {
                    if (this.Provider is CalendarProviderGoogle)
                        return ProviderType.Google;
                    else if (this.Provider is CalendarProviderSfdc)
                        return ProviderType.SFDC;
                    else if (this.Provider is CalendarProviderOutlook)
                        return ProviderType.Outlook;
                    else if (this.Provider is CalendarProviderIcalendar)
                        return ProviderType.Icalendar;
                    else if (this.Provider is CalendarProviderLotusNotes)
                        return ProviderType.Lotus;
                }
                return ProviderType.Undefined;
            }
        }
        /// <summary>
        /// Sits outside the change tracking: setting it never sets Dirty, though any non-null value
        /// makes SaveNecessary return true.
        /// </summary>
        private string _calendarInfo;

        public string CalendarInfo
        {
            get
            {
                return _calendarInfo;
            }
            set
            {
                _calendarInfo = value;
            }
        }


        /// <summary>
        /// Maps a ProviderType, such as the result of Type, to display text; Undefined and any
        /// value not listed fall to "Not Configured".
        /// </summary>
        public static String ProviderTypeName(ProviderType pType)
        {
            switch (pType)
            {
                case ProviderType.Google:
                    return "Google Calendar";
                case ProviderType.SFDC:
                    return "SalesForce.com";
                case ProviderType.Icalendar:
                    return "iCalendar";
                case ProviderType.Lotus:
                    return "Lotus Notes";
                case ProviderType.Outlook:
                    return "Microsoft Outlook";
                default:
                    return "Not Configured";
            }

        }

        /// <summary>
        /// Tests presence, not change, for the name and info: any calendar with a non-null
        /// CalendarName returns true. For example, with name and info null, SnapshotChanged false
        /// and Deleted true, the result is true; with all four unset, it is false.
        /// </summary>
        public bool SaveNecessary()
        {
            return (this.SnapshotChanged || this.CalendarName != null || _calendarInfo != null || Deleted);
        }

        /// <summary>
        /// A null cal never matches. A positive Id equal on both sides matches; failing that, a
        /// non-null LocalId equal to cal.LocalId matches. Example: Id 0 with LocalId "a" against
        /// cal Id 5 with LocalId "a" gives true, while two calendars with Id 0 and null LocalIds
        /// give false.
        /// </summary>
        public bool IsMatch(UserCalendar cal)
        {
            if (cal != null)
            if ((this.Id > 0 && this.Id == cal.Id) || (this.LocalId != null && this.LocalId == cal.LocalId))
                return true;

            return false;
        }
        #endregion

    }
}

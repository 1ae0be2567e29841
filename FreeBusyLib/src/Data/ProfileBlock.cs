/*
 * One window of a legacy weekly profile: the days it applies to and its start and stop in minutes
 * after midnight (a stop past 1440 runs into the next day). XmlSerializer writes the public __x
 * fields; the setters raise the Specified flags and mark Dirty on a real change.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace FreeBusyLib.Data
{
    [Serializable()]
    public class ProfileBlock : BaseContainer
    {
        [XmlElement(ElementName = "ProfileDayOfWeekType", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ProfileDayOfWeekType __profileDayOfWeekType;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __profileDayOfWeekTypeSpecified;

        [XmlElement(ElementName = "Start", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __start;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __startSpecified;

        [XmlElement(ElementName = "Stop", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "int")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int __stop;
        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __stopSpecified;

        [XmlIgnore]
        public ProfileDayOfWeekType ProfileDayOfWeekType
        {
            get { return __profileDayOfWeekType; }
            set { __profileDayOfWeekTypeSpecified = true; if (__profileDayOfWeekType != value) { __profileDayOfWeekType = value; Dirty = true; } }
        }

        [XmlIgnore]
        public int Start
        {
            get { return __start; }
            set { __startSpecified = true; if (__start != value) { __start = value; Dirty = true; } }
        }

        [XmlIgnore]
        public int Stop
        {
            get { return __stop; }
            set { __stopSpecified = true; if (__stop != value) { __stop = value; Dirty = true; } }
        }

        /// <summary>
        /// A separate copy that ends with this block's flags.
        /// </summary>
        public ProfileBlock Clone()
        {
            ProfileBlock block = new ProfileBlock();
            block.ProfileDayOfWeekType = ProfileDayOfWeekType;
            block.Start = Start;
            block.Stop = Stop;
            block.Dirty = Dirty;
            block.NeedsServerUpdate = NeedsServerUpdate;
            return block;
        }
    }
}

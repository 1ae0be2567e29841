/*
 * Base of every stored and exchanged data object. It carries the two change flags: Dirty (the
 * object changed since the last local save) and NeedsServerUpdate (the change still has to reach
 * the server). Raising Dirty also raises NeedsServerUpdate, since a local change is a change the
 * server has not seen; clearing Dirty after a save leaves NeedsServerUpdate alone. Both follow the
 * XML pattern of the classes beside it: public __x fields carry the elements, the properties are
 * XmlIgnore'd and raise the matching Specified flags.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace FreeBusyLib.Data
{
    [Serializable()]
    public class BaseContainer
    {
        #region Fields

        [XmlElement(ElementName = "Dirty", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __dirty;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __dirtySpecified;

        [XmlElement(ElementName = "NeedsServerUpdate", IsNullable = false, Form = System.Xml.Schema.XmlSchemaForm.Qualified, DataType = "boolean")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __needsServerUpdate;

        [XmlIgnore()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool __needsServerUpdateSpecified;

        #endregion

        #region Properties

        [XmlIgnore]
        public bool Dirty
        {
            get { return __dirty; }
            set
            {
                __dirtySpecified = true;
                __dirty = value;
                if (value)
                {
                    NeedsServerUpdate = true;
                }
            }
        }

        [XmlIgnore]
        public bool NeedsServerUpdate
        {
            get { return __needsServerUpdate; }
            set
            {
                __needsServerUpdateSpecified = true;
                __needsServerUpdate = value;
            }
        }

        #endregion
    }
}

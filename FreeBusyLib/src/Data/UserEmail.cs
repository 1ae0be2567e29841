/*
 * Models one e-mail address record exchanged with the web service by XML serialization. Public
 * backing fields carry the element names, and properties wrap them for code. Each setter compares
 * against the stored value and sets the inherited Dirty flag only on an actual change. The
 * value-type properties also raise a companion Specified flag, so the serializer writes those
 * elements once they have been assigned. ToString builds display text and marks records that have
 * no positive Id.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;

namespace FreeBusyLib.Data
{
    // ====== WEB SERVICE STRUCTURES ======

    [SerializableAttribute()]
    public class UserEmail : BaseContainer
    {
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlElementAttribute(ElementName = "Id", IsNullable = false, Form = XmlSchemaForm.Qualified, DataType = "int")]
        public int __id;

        /// <summary>
        /// Setting Id always raises __idSpecified, even when the value is unchanged or 0, so the
        /// element is written from then on; Dirty is set only when the number differs.
        /// </summary>
        [XmlIgnoreAttribute()]
        public int Id
        {
            get
            {
                return this.__id;
            }
            set
            {
                
                this.__idSpecified = true;
                if (this.__id != value)
                {
                    this.__id = value;
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// XmlSerializer treats a public bool named after a member plus Specified as the switch for
        /// writing that member; while this is false, __id is left out of the XML.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlIgnoreAttribute()]
        public bool __idSpecified;

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlElementAttribute(ElementName = "EmailAddress", IsNullable = false, Form = XmlSchemaForm.Qualified, DataType = "string")]
        public string _emailAddress;

        [XmlIgnoreAttribute()]
        public string EmailAddress
        {
            get
            {
                return this._emailAddress;
            }
            set
            {
                if (this._emailAddress != value)
                {
                    this._emailAddress = value;
                    Dirty = true;
                }
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [XmlElementAttribute(ElementName = "UserName", IsNullable = false, Form = XmlSchemaForm.Qualified, DataType = "string")]
        public string _userName;

        /// <summary>
        /// Reading UserName replaces a null with an empty string in the field itself, so ToString
        /// can test Length without a null check.
        /// </summary>
        [XmlIgnoreAttribute()]
        public string UserName
        {
            get
            {
                if (_userName == null)
                {
                    _userName = string.Empty;
                }
                return this._userName;
            }
            set
            {
                if (this._userName != value)
                {
                    this._userName = value;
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
        /// Follows the same pattern as Id: any assignment marks __deletedSpecified, so an explicit
        /// false is sent, and only a real change sets Dirty.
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

        #region ==== FUNCTIONS ====

        /// <summary>
        /// Example: UserName "Ann" and Id 0 give "Ann (", then the address, then ")" and " -
        /// Pending Verification"; an empty UserName with Id 7 gives just the address.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (this.UserName.Length > 0)
            {
                sb.Append(this.UserName);
                sb.Append(" (");
                sb.Append(this.EmailAddress);
                sb.Append(")");
            }
            else
            {
                sb.Append(this.EmailAddress);
            }

            // Any Id below 1 adds the suffix, including the default 0 of a freshly created
            // instance.
            if (Id < 1)
            {
                sb.Append(" - Pending Verification");
            }
            return sb.ToString();
        }

        #endregion
    }
}

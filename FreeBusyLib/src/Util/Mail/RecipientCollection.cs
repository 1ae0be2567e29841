/*
 * Stores a typed list of mail recipients. The Add overloads build a Recipient from an address plus
 * an optional display name and To/CC/BCC type. GetInteropRepresentation copies the current list
 * into native memory for the mail interface.
 */
namespace FreeBusyLib.Util.Mail
{
    /// <summary>
    /// Summary description for RecipientCollection.
    /// </summary>
    public class RecipientCollection : System.Collections.CollectionBase
    {
        #region Methods (7) 

        // Public Methods (6) 

        public void Add(Recipient value)
        {
            List.Add(value);
        }

        public void Add(string address)
        {
            this.Add(new Recipient(address));
        }

        public void Add(string address, string displayName)
        {
            this.Add(new Recipient(address, displayName));
        }

        public void Add(string address, MapiMailMessage.RecipientType recipientType)
        {
            this.Add(new Recipient(address, recipientType));
        }

        public void Add(string address, string displayName, MapiMailMessage.RecipientType recipientType)
        {
            this.Add(new Recipient(address, displayName, recipientType));
        }

        /// <summary>
        /// The returned struct holds native memory, and the caller must Dispose it. Recipients
        /// added afterwards are not in that copy.
        /// </summary>
        internal InteropRecipientCollection GetInteropRepresentation()
        {
            return new InteropRecipientCollection(this);
        }


        // Internal Properties (1) 

        public Recipient this[int index]
        {
            // An index out of range throws from the underlying CollectionBase list.
            get
            {
                return (Recipient)List[index];
            }
        }


        #endregion Methods 
    }
}

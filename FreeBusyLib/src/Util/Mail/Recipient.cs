/*
 * Describes one mail recipient: an address, an optional display name and a recipient type that
 * starts as To. GetInteropRepresentation turns it into the MapiRecipDesc struct that
 * InteropRecipientCollection lays out in native memory.
 */
namespace FreeBusyLib.Util.Mail
{
    /// <summary>
    /// An email recipient. Note that the recipient type defaults to MapiMailMessage.TO.
    /// </summary>
    public class Recipient
    {
        #region Fields (2) 

        /// <summary>
        /// Email address.
        /// </summary>
        public string Address;

        /// <summary>
        /// The user's name to display in their mail client. This isn't checked in so spoofing is
        /// quite possible.
        /// </summary>
        public string DisplayName;


        #endregion Fields 

        #region Public Properties (1) 

        /// <summary>
        /// Indicates if the recipient is a To/CC/BCC recipient.
        /// </summary>
        public MapiMailMessage.RecipientType RecipientType = MapiMailMessage.RecipientType.To;


        #endregion Public Properties 

        #region Constructors (4) 

        /// <summary>
        /// DisplayName stays null here, which makes the conversion put the address in the Name
        /// field. RecipientType keeps its To default.
        /// </summary>
        public Recipient(string address)
        {
            Address = address;
        }


        public Recipient(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }


        /// <summary>
        /// DisplayName stays null, so the conversion uses the address as the name.
        /// </summary>
        public Recipient(string address, MapiMailMessage.RecipientType recipientType)
        {
            Address = address;
            RecipientType = recipientType;
        }


        public Recipient(string address, string displayName, MapiMailMessage.RecipientType recipientType)
        {
            Address = address;
            DisplayName = displayName;
            RecipientType = recipientType;
        }

        #endregion Constructors 

        #region Methods (1) 

        // Internal Methods (1) 

        internal MapiMailMessage.MAPIHelperInterop.MapiRecipDesc GetInteropRepresentation()
        {
            MapiMailMessage.MAPIHelperInterop.MapiRecipDesc interop_recip = new MapiMailMessage.MAPIHelperInterop.MapiRecipDesc();

            // Without a display name, only Name is set, to the address, and the Address field is
            // left unset. For example, Recipient("a@b") gives Name "a@b" and a null Address. An
            // empty-string DisplayName is not null, so it takes the else branch.
            if (DisplayName == null)
            {
                interop_recip.Name = Address;
            }
            else
            {
                interop_recip.Name = DisplayName;
                interop_recip.Address = Address;
            }

            // The enum's integer value is passed through unchanged as the recipient class.
            interop_recip.RecipientClass = (int)RecipientType;

            return interop_recip;
        }

        #endregion Methods 
    }
}

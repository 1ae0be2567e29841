/*
 * A mail message handed to the mail client's compose dialog through Simple MAPI: the recipients,
 * subject and body are copied into a MapiMessage and passed to MAPI32.DLL's MAPISendMail with the
 * dialog flag, so the user sees the message and sends it from the mail client. Under Mono the
 * library name is mapped by FreeBusyLib.dll.config.
 */
using System;
using System.Runtime.InteropServices;

namespace FreeBusyLib.Util.Mail
{
    /// <summary>
    /// A message to open in the mail client's compose window.
    /// </summary>
    public class MapiMailMessage
    {
        #region Nested Types

        /// <summary>
        /// The value is the MAPI recipient class, passed through unchanged.
        /// </summary>
        public enum RecipientType : int
        {
            To = 1,
            CC = 2,
            BCC = 3
        }

        /// <summary>
        /// The Simple MAPI structures and entry point.
        /// </summary>
        internal class MAPIHelperInterop
        {
            /// <summary>
            /// Shows the mail client's compose dialog and lets it ask for a logon.
            /// </summary>
            public const int MAPI_LOGON_UI = 0x1;
            public const int MAPI_DIALOG = 0x8;

            public const int SUCCESS_SUCCESS = 0;
            public const int MAPI_USER_ABORT = 1;

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public class MapiMessage
            {
                public int Reserved = 0;
                public string Subject;
                public string NoteText;
                public string MessageType = null;
                public string DateReceived = null;
                public string ConversationID = null;
                public int Flags = 0;
                public IntPtr Originator = IntPtr.Zero;
                public int RecipientCount;
                public IntPtr Recipients = IntPtr.Zero;
                public int FileCount = 0;
                public IntPtr Files = IntPtr.Zero;
            }

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public struct MapiRecipDesc
            {
                public int Reserved;
                public int RecipientClass;
                public string Name;
                public string Address;
                public int eIDSize;
                public IntPtr EntryID;
            }

            [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
            public static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flg, int rsv);
        }

        #endregion Nested Types

        #region Fields

        private string _subject;
        private string _body;
        private RecipientCollection _recipients;

        #endregion Fields

        #region Constructors

        public MapiMailMessage()
        {
            _recipients = new RecipientCollection();
        }

        #endregion Constructors

        #region Public Properties

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }

        public RecipientCollection Recipients
        {
            get { return _recipients; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Opens the compose dialog and returns when the mail client closes it. A cancelled dialog
        /// is not an error; any other MAPI error code is thrown.
        /// </summary>
        public void ShowDialog()
        {
            MAPIHelperInterop.MapiMessage message = new MAPIHelperInterop.MapiMessage();
            message.Subject = _subject;
            message.NoteText = _body;

            using (InteropRecipientCollection interopRecipients = _recipients.GetInteropRepresentation())
            {
                message.Recipients = interopRecipients.Handle;
                message.RecipientCount = _recipients.Count;

                int error = MAPIHelperInterop.MAPISendMail(IntPtr.Zero, IntPtr.Zero, message,
                    MAPIHelperInterop.MAPI_DIALOG | MAPIHelperInterop.MAPI_LOGON_UI, 0);

                if (error != MAPIHelperInterop.SUCCESS_SUCCESS && error != MAPIHelperInterop.MAPI_USER_ABORT)
                {
                    throw new Exception("MAPISendMail failed with error " + error);
                }
            }
        }

        #endregion Public Methods
    }
}

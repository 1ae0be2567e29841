/*
 * Copies a RecipientCollection into one contiguous block of unmanaged memory, laid out as an array
 * of MapiRecipDesc structs. Native code reads that array through Handle. Dispose releases the
 * per-element data and then the block. Because this is a struct, copies share one handle, so only
 * one copy may be disposed.
 */
using System;
using System.Runtime.InteropServices;

namespace FreeBusyLib.Util.Mail
{
    /// <summary>
    /// This private class encapsulates a MAPI representation of a collection of recipients in
    /// native memory.
    /// </summary>
    internal struct InteropRecipientCollection : IDisposable
    {
        #region Fields (2) 

        /// <summary>
        /// Stays IntPtr.Zero for an empty collection, so Handle is then a null pointer.
        /// </summary>
        private IntPtr _handle;


        private int _count;


        #endregion Fields 

        #region Constructors (1) 

        public InteropRecipientCollection(RecipientCollection outer)
        {
            _count = outer.Count;

            if (_count == 0)
            {
                this._handle = IntPtr.Zero;
            }
            else
            {
                // Elements sit back to back; for 3 recipients of size S, the block is 3*S bytes
                // with elements at offsets 0, S and 2S.
                int size = Marshal.SizeOf(typeof(MapiMailMessage.MAPIHelperInterop.MapiRecipDesc));
                this._handle = Marshal.AllocHGlobal(this._count * size);

                IntPtr ptr = this._handle;

                foreach (Recipient r in outer)
                {
                    MapiMailMessage.MAPIHelperInterop.MapiRecipDesc m = r.GetInteropRepresentation();
                    // fDeleteOld is false because freshly allocated memory holds no earlier
                    // structure to release.
                    Marshal.StructureToPtr(m, ptr, false);
                    ptr += size;
                }
            }
        }


        #endregion Constructors 

        #region Public Properties (1) 

        public IntPtr Handle
        {
            get { return _handle; }
        }

        #endregion Public Properties 

        #region Public Methods (1) 

        /// <summary>
        /// DestroyStructure frees memory the marshaler allocated for each element's fields before
        /// the block itself is freed. Zeroing the handle and count makes a second Dispose do
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (_handle != IntPtr.Zero)
            {
                Type t = typeof(MapiMailMessage.MAPIHelperInterop.MapiRecipDesc);
                int size = Marshal.SizeOf(t);

                IntPtr ptr = _handle;
                for (int i = 0; i < _count; i++)
                {
                    Marshal.DestroyStructure(ptr, t);
                    ptr += size;
                }
                Marshal.FreeHGlobal(_handle);
                _handle = IntPtr.Zero;
                _count = 0;
            }
        }

        #endregion Public Methods 
    }
}

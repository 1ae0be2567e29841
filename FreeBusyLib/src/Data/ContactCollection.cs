/*
 * The address-book entries read from Lotus Notes, as a typed list.
 */
using System.Collections.Generic;

namespace FreeBusyLib.Data
{
    public class ContactCollection : List<Contact>
    {
    }
}

/*
 * One address-book entry read from Lotus Notes. The texts start empty, never null, since the
 * reader trims them to tell an empty entry from a real one.
 */
using System;

namespace FreeBusyLib.Data
{
    public class Contact
    {
        private string _firstName = "";
        private string _lastName = "";
        private string _businessName = "";
        private string _email = "";

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        public string BusinessName
        {
            get { return _businessName; }
            set { _businessName = value; }
        }

        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }
    }
}

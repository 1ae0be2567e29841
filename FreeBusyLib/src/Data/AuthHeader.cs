/*
 * The SOAP header that signs every UpdateService call with the user's e-mail address and
 * password. XmlSerializer needs the parameterless constructor and the public fields.
 */
using System;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace FreeBusyLib.Data
{
    [XmlRoot(Namespace = "http://zalbeza.com/webservices/")]
    [XmlType(Namespace = "http://zalbeza.com/webservices/")]
    public class AuthHeader : SoapHeader
    {
        public string Email;
        public string Password;

        public AuthHeader()
        {
        }

        public AuthHeader(string email, string password)
        {
            Email = email;
            Password = password;
        }
    }
}

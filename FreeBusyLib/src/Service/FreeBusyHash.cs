/*
 * Produces a change-detection fingerprint by serializing an object to XML with its runtime type
 * and hashing that text with SHA-1. It returns 28 Base64 characters, or null for null input.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;

namespace FreeBusyLib.Service
{
    public class FreeBusyHash
    {
        public static string GetHash(object itemToHash)
        {
            if (itemToHash == null)
            {
                return null;
            }
            XmlSerializer encoder = new XmlSerializer(itemToHash.GetType());
            StringWriter buffer = new StringWriter(new StringBuilder());
            encoder.Serialize(buffer, itemToHash);

            SHA1 hasher = new SHA1Managed();
            // StringWriter reports UTF-16, so the hash covers the UTF-16 bytes of the XML text.
            byte[] hashResult = hasher.ComputeHash(buffer.Encoding.GetBytes(buffer.ToString()));

            return Convert.ToBase64String(hashResult);
        }
    }
}

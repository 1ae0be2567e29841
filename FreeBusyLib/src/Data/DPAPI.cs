/*
 * Encrypts stored passwords with the Windows data protection API (through
 * System.Security.Cryptography.ProtectedData); UserKey ties the text to the current user. Text
 * goes in as plain UTF-8 and comes out as Base64, and back.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace FreeBusyLib.Data
{
    public class DPAPI
    {
        public enum KeyType
        {
            UserKey
        }

        public static string Encrypt(KeyType keyType, string plainText)
        {
            byte[] cipher = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(cipher);
        }

        public static string Decrypt(string cipherText)
        {
            byte[] plain = ProtectedData.Unprotect(Convert.FromBase64String(cipherText), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plain);
        }
    }
}

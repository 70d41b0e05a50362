/*
 * Encrypts and decrypts with RSA and OAEP padding through one static provider shared by all calls.
 * Each call first loads the key from the XML it is given, replacing whatever key the provider
 * held, and decrypting needs XML that holds the private key. The string overloads use UTF-8 for
 * text and Base64 for ciphertext.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace OubHackMS.Crypto
{
    class RSA
    {
        static System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider(2048);

        public static byte[] encrypt(string sXML, byte[] bData)
        {
            rsa.FromXmlString(sXML);

            // With OAEP over SHA-1 and a 2048-bit key, at most 214 bytes fit in one call: 256
            // minus 2 times 20 minus 2.
            return rsa.Encrypt(bData, true);
        }

        public static byte[] decrypt(string sXML, byte[] bData)
        {
            rsa.FromXmlString(sXML);

            return rsa.Decrypt(bData, true);
        }

        public static string encrypt(string sXML, string sData)
        {
            rsa.FromXmlString(sXML);

            return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(sData), true));
        }

        public static string decrypt(string sXML, string sData)
        {
            rsa.FromXmlString(sXML);

            return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(sData), true));
        }
    }
}

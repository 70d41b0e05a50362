/*
 * Computes MD5 digests of strings or byte arrays, either as the raw 16 bytes or as 32 lowercase
 * hex characters. The string overloads encode the text as ASCII first.
 */
using System.Text;
using System.Security.Cryptography;

namespace OubHackMS.Crypto
{
    class MD5L
    {
        public static byte[] computeHash(string sString)
        {
            using (MD5 md5 = MD5.Create())
            {
                // ASCII encoding turns every character outside 0 to 127 into '?', so strings that
                // differ only in such characters hash the same.
                return md5.ComputeHash(Encoding.ASCII.GetBytes(sString));
            }
        }

        public static byte[] computeHash(byte[] bString)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(bString);
            }
        }

        public static string sComputeHash(string sString)
        {
            byte[] data = computeHash(sString);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // The x2 format gives two lowercase digits per byte with a leading zero: byte 10
                // becomes 0a, so 16 bytes always make 32 characters.
                sb.Append(data[i].ToString("x2"));
            }

            return sb.ToString();
        }

        public static string sComputeHash(byte[] bString)
        {
            byte[] data = computeHash(bString);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i].ToString("x2"));
            }

            return sb.ToString();
        }
    }
}

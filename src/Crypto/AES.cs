/*
 * Encrypts and decrypts with AES in CBC mode with PKCS7 padding, using the key and IV given to the
 * constructor for every call. Each method builds and disposes its own provider, so an instance
 * holds only the two arrays. Text goes in and comes out through stream writers and readers, so
 * decrypt returns a string.
 */
using System.IO;
using System.Security.Cryptography;

namespace OubHackMS.Crypto
{
    class AES
    {
        byte[] bKey;
        byte[] bIV;

        /// <summary>
        /// The key must be 16, 24 or 32 bytes and the IV 16 bytes; other lengths make the provider
        /// throw when they are assigned.
        /// </summary>
        public AES(byte[] bIV, byte[] bKey)
        {
            this.bIV = bIV;
            this.bKey = bKey;
        }

        public byte[] encrypt(string sText)
        {
            byte[] encrypted;

            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                aes.Key = bKey;
                aes.IV = bIV;
                // PKCS7 always adds 1 to 16 bytes, so the output is the input rounded up to the
                // next multiple of 16: 5 bytes give 16, and 16 bytes give 32.
                aes.Padding = PaddingMode.PKCS7;
                aes.Mode = CipherMode.CBC;

                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        // StreamWriter over a stream writes UTF-8 without a byte order mark.
                        swEncrypt.Write(sText);
                    }
                    
                    // ToArray runs only after the CryptoStream is disposed, because disposing it
                    // writes the final padded block; reading any earlier would lose that block.
                    encrypted = msEncrypt.ToArray();
                }
            }

            return encrypted;
        }

        public byte[] encrypt(byte[] bText)
        {
            byte[] encrypted;

            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                aes.Key = bKey;
                aes.IV = bIV;
                aes.Padding = PaddingMode.PKCS7;
                aes.Mode = CipherMode.CBC;

                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        csEncrypt.Write(bText, 0, bText.Length);
                    }
                    
                    encrypted = msEncrypt.ToArray();
                }
            }

            return encrypted;
        }

        /// <summary>
        /// Input whose length is not a multiple of 16 bytes, or whose final padding does not check
        /// out under this key and IV, throws a CryptographicException.
        /// </summary>
        public string decrypt(byte[] bText)
        {
            string plaintext;

            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                aes.Key = bKey;
                aes.IV = bIV;
                aes.Padding = PaddingMode.PKCS7;
                aes.Mode = CipherMode.CBC;

                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (MemoryStream msDecrypt = new MemoryStream(bText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        // StreamReader decodes as UTF-8 unless the data starts with a byte order
                        // mark.
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }

            return plaintext;
        }
    }
}

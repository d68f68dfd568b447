/*
 * Encrypts text with AES to Base64 and decrypts it back. Both directions build the cipher the same
 * way, deriving the key and IV from the EncryptionKey appSetting and a fixed salt with PBKDF2.
 * Decrypt therefore reverses Encrypt only while that setting stays unchanged.
 */
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WELVEBEX.Common
{
    /// <summary>
    /// Reversible encryption of stored secrets (AES, key from the EncryptionKey appSetting).
    /// </summary>
    public static class EncryptDecrypt
    {
        private static readonly byte[] mArrSalt = Encoding.UTF8.GetBytes("WELVEBEX.EncryptDecrypt");

        private static Aes CreateAes()
        {
            // Uses 1000 iterations. The derived stream gives the 32-byte key first and the next 16
            // bytes as the IV, so swapping the two GetBytes calls changes both values, and
            // existing ciphertext no longer decrypts.
            var key = new Rfc2898DeriveBytes(ConfigurationManager.AppSettings["EncryptionKey"] ?? string.Empty, mArrSalt, 1000);
            var aes = Aes.Create();
            aes.Key = key.GetBytes(32);
            aes.IV = key.GetBytes(16);
            return aes;
        }

        public static string Encrypt(string pStrText)
        {
            if (pStrText == null)
            {
                return null;
            }
            using (var aes = CreateAes())
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(pStrText);
                    cs.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string Decrypt(string pStrText)
        {
            // Null and empty text are returned unchanged. Any other text must be Base64 produced
            // by Encrypt; anything else throws on decoding or on the padding check.
            if (string.IsNullOrEmpty(pStrText))
            {
                return pStrText;
            }
            using (var aes = CreateAes())
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    byte[] bytes = Convert.FromBase64String(pStrText);
                    cs.Write(bytes, 0, bytes.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}

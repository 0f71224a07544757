/*
 * Encrypts text to Base64 and decrypts it back with AES. Both methods build a fresh Aes through
 * CreateAes, which derives the key and IV from the password by PBKDF2 over a fixed salt with 1000
 * iterations. The same password therefore always gives the same key and IV, so text from
 * CryptString can be decrypted with that password alone. DecryptString turns malformed Base64 and
 * failed decryption into an empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ralbeVia.Utils.CryptoHelpers
{
    /// <summary>
    /// Encrypts and decrypts strings with AES, the key derived from a password.
    /// </summary>
    public class AESCryptoHelper
    {
        private static readonly byte[] _salt = Encoding.ASCII.GetBytes("ralbeVia.Utils.AES");

        public static string CryptString(string text, string password)
        {
            using (var aes = CreateAes(password))
            using (var encryptor = aes.CreateEncryptor())
            {
                // The UTF-8 encoding here must match the UTF-8 decoding in DecryptString.
                var bytes = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// Returns an empty string where the text is empty or was not encrypted with this password.
        /// </summary>
        public static string DecryptString(string cryptedText, string password)
        {
            if (string.IsNullOrEmpty(cryptedText))
            {
                return string.Empty;
            }
            try
            {
                using (var aes = CreateAes(password))
                using (var decryptor = aes.CreateDecryptor())
                {
                    var bytes = Convert.FromBase64String(cryptedText);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
                }
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        private static Aes CreateAes(string password)
        {
            var aes = Aes.Create();
            // A null password is treated as empty, so it derives the same key as string.Empty.
            using (var keyBytes = new Rfc2898DeriveBytes(password ?? string.Empty, _salt, 1000))
            {
                // Key and IV come from one derived-bytes stream: the first 32 bytes become the key
                // and the next 16 the IV. Swapping these two calls would change both and break
                // decryption of texts already stored.
                aes.Key = keyBytes.GetBytes(32);
                aes.IV = keyBytes.GetBytes(16);
            }
            return aes;
        }
    }
}

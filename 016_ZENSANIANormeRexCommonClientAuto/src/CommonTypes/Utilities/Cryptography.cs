using System;
using System.Security.Cryptography;
using System.Text;

namespace ZENSANIA.NormeRex.Common.CommonTypes.Utilities
{
    /// <summary>
    /// Encrypts text with a caller's key (AES-CBC, random IV in front of the cipher text, Base64).
    /// </summary>
    public class Cryptography
    {
        /// <summary>
        /// Returns the Base64 cipher text of plainText; the key must be 16, 24 or 32 bytes long.
        /// </summary>
        public string Encrypt(string plainText, byte[] key)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            aes.GenerateIV();
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText ?? string.Empty), aes.IV);
            var result = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(result, 0);
            cipher.CopyTo(result, aes.IV.Length);
            return Convert.ToBase64String(result);
        }
    }
}

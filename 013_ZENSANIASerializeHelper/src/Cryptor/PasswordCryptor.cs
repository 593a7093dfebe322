using System;
using System.Security.Cryptography;
using System.Text;

namespace ZENSANIA.Cryptor
{
    /// <summary>
    /// Encrypts passwords that are kept in settings files (AES, random IV in front of the cipher text, Base64).
    /// The key is a placeholder of this code base, not a secret.
    /// </summary>
    public static class PasswordCryptor
    {
        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("KEYPLACEHOLDER"));

        /// <summary>
        /// Returns the Base64 cipher text; null or empty input comes back unchanged.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }

            using var aes = Aes.Create();
            aes.Key = Key;
            aes.GenerateIV();
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
            var result = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(result, 0);
            cipher.CopyTo(result, aes.IV.Length);
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// Returns the plain text of an <see cref="Encrypt"/> result; null or empty input comes back unchanged.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }

            var bytes = Convert.FromBase64String(cipherText);
            using var aes = Aes.Create();
            aes.Key = Key;
            var iv = bytes.AsSpan(0, aes.BlockSize / 8).ToArray();
            var plain = aes.DecryptCbc(bytes.AsSpan(iv.Length).ToArray(), iv);
            return Encoding.UTF8.GetString(plain);
        }
    }
}

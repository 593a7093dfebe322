using System;
using System.Security.Cryptography;
using System.Text;

namespace ZENSANIA.Cryptor
{
    /// <summary>
    /// Salted hashes for checksum chains (SHA-256 over salt and input, Base64).
    /// </summary>
    public static class HashingTools
    {
        /// <summary>
        /// Returns the Base64 SHA-256 hash of the salt followed by the input; null counts as empty.
        /// </summary>
        public static string ComputeHash(string input, string salt)
        {
            var bytes = SHA256.HashData(Encoding.UTF8.GetBytes((salt ?? string.Empty) + (input ?? string.Empty)));
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// True when hash is the <see cref="ComputeHash"/> result of input and salt; a missing hash never matches.
        /// </summary>
        public static bool VerifyHash(string hash, string input, string salt)
        {
            if (string.IsNullOrEmpty(hash))
            {
                return false;
            }

            return CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(hash),
                Encoding.ASCII.GetBytes(ComputeHash(input, salt)));
        }
    }
}

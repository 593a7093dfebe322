/*
 * Checks and decrypts an AES-encrypted zip payload laid out as salt, two password-verification
 * bytes, ciphertext and a 10-byte authentication code. PBKDF2 with HMAC-SHA1 derives the AES key,
 * the HMAC key and the verification bytes from one stream. The password is checked first, then
 * HMAC-SHA1 over the ciphertext, and only then is the ciphertext decrypted in counter mode.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace ZENSANIA.FileManagementHelper.Helper
{
    internal static class WinZipAesDecryptor
    {
        private const Int32 BlockSize = 16;
        private const Int32 AuthenticationCodeLength = 10;
        private const Int32 Pbkdf2Iterations = 1000;

        internal static Byte[] Decrypt(Byte[] encryptedPayload, String password, Int32 keyStrengthBits)
        {
            // Example: 128-bit keys give an 8-byte salt and 16-byte keys, 192-bit give 12 and 24,
            // and 256-bit give 16 and 32.
            var saltLength = keyStrengthBits / BlockSize;
            var keyLength = keyStrengthBits / 8;

            // The minimum covers only the salt, the two verification bytes and the code, so an
            // empty ciphertext is accepted.
            if (encryptedPayload.Length < saltLength + 2 + AuthenticationCodeLength)
            {
                throw new InvalidDataException("Encrypted zip entry is too short.");
            }

            var salt = new Byte[saltLength];
            Buffer.BlockCopy(encryptedPayload, 0, salt, 0, saltLength);

            var passwordVerification = new Byte[2];
            Buffer.BlockCopy(encryptedPayload, saltLength, passwordVerification, 0, 2);

            var cipherTextLength = encryptedPayload.Length - saltLength - 2 - AuthenticationCodeLength;
            var cipherText = new Byte[cipherTextLength];
            Buffer.BlockCopy(encryptedPayload, saltLength + 2, cipherText, 0, cipherTextLength);

            var authenticationCode = new Byte[AuthenticationCodeLength];
            Buffer.BlockCopy(
                encryptedPayload,
                encryptedPayload.Length - AuthenticationCodeLength,
                authenticationCode,
                0,
                AuthenticationCodeLength);

            Byte[] encryptionKey;
            Byte[] hmacKey;
            Byte[] passwordVerificationActual;

            // The three GetBytes calls read consecutive bytes of one derived stream, so their
            // order and lengths matter: encryption key, then HMAC key, then the two verification
            // bytes.
            using (var deriveBytes = new Rfc2898DeriveBytes(password, salt, Pbkdf2Iterations, HashAlgorithmName.SHA1))
            {
                encryptionKey = deriveBytes.GetBytes(keyLength);
                hmacKey = deriveBytes.GetBytes(keyLength);
                passwordVerificationActual = deriveBytes.GetBytes(2);
            }

            // A wrong password is reported from the two-byte check before any HMAC work. With only
            // two bytes, a wrong password can occasionally pass here and then fail at the
            // authentication code.
            if (!CompareBytes(passwordVerification, passwordVerificationActual))
            {
                throw new InvalidDataException("Invalid zip archive password.");
            }

            var computedAuthenticationCode = ComputeAuthenticationCode(cipherText, hmacKey);

            if (!CompareBytes(authenticationCode, computedAuthenticationCode))
            {
                throw new InvalidDataException("Zip AES authentication code mismatch.");
            }

            return DecryptCounterMode(cipherText, encryptionKey);
        }

        /// <summary>
        /// Collects every byte difference instead of returning at the first mismatch, so the loop
        /// always covers the whole array.
        /// </summary>
        private static Boolean CompareBytes(Byte[] left, Byte[] right)
        {
            if (left.Length != right.Length)
            {
                return false;
            }

            var difference = 0;

            for (var i = 0; i < left.Length; i++)
            {
                difference |= left[i] ^ right[i];
            }

            return difference == 0;
        }

        /// <summary>
        /// The stored code is the first 10 bytes of HMAC-SHA1 computed over the ciphertext alone.
        /// </summary>
        private static Byte[] ComputeAuthenticationCode(Byte[] cipherText, Byte[] macKey)
        {
            using (var hmac = new HMACSHA1(macKey))
            {
                var fullMac = hmac.ComputeHash(cipherText);
                var authenticationCode = new Byte[AuthenticationCodeLength];
                Buffer.BlockCopy(fullMac, 0, authenticationCode, 0, AuthenticationCodeLength);
                return authenticationCode;
            }
        }

        /// <summary>
        /// Counter mode built from ECB encryption of a 16-byte counter block. Its first four bytes
        /// hold a little-endian count starting at 1, and the other twelve stay zero. Example: 20
        /// ciphertext bytes use counters 1 and 2, and the second block XORs only 4 keystream bytes.
        /// </summary>
        private static Byte[] DecryptCounterMode(Byte[] cipherText, Byte[] key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                // ECB without padding only encrypts single counter blocks, never the data itself.
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                using (var encryptor = aes.CreateEncryptor())
                {
                    var counter = new Byte[BlockSize];
                    var keystream = new Byte[BlockSize];
                    var plain = new Byte[cipherText.Length];
                    var counterValue = 1;
                    var offset = 0;

                    while (offset < cipherText.Length)
                    {
                        counter[0] = (Byte)(counterValue & 0xFF);
                        counter[1] = (Byte)((counterValue >> 8) & 0xFF);
                        counter[2] = (Byte)((counterValue >> 16) & 0xFF);
                        counter[3] = (Byte)((counterValue >> 24) & 0xFF);
                        counterValue++;
                        var blockLength = Math.Min(BlockSize, cipherText.Length - offset);
                        encryptor.TransformBlock(counter, 0, BlockSize, keystream, 0);

                        for (var i = 0; i < blockLength; i++)
                        {
                            plain[offset + i] = (Byte)(cipherText[offset + i] ^ keystream[i]);
                        }

                        offset += blockLength;
                    }

                    return plain;
                }
            }
        }
    }
}

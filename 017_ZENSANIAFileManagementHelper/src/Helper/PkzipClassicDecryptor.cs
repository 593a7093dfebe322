/*
 * Decrypts the traditional zip stream cipher in place. The constructor runs every password
 * character through UpdateKeys to set three 32-bit keys. Decrypt then XORs each byte with a value
 * from the third key and feeds the resulting plain byte back into the keys. Bytes must therefore
 * be decrypted in order, with a fresh instance per entry.
 */
using System;

namespace ZENSANIA.FileManagementHelper.Helper
{
    /// <summary>
    /// Classic PKWARE (zip 2.0) decryption.
    /// </summary>
    internal sealed class PkzipClassicDecryptor
    {
        private readonly UInt32[] _keys = { 0x12345678, 0x23456789, 0x34567890 };

        public PkzipClassicDecryptor(String password)
        {
            var passwordBytes = password;

            for (var i = 0; i < password.Length; i++)
            {
                var character = passwordBytes[i];
                // The cast keeps only the low 8 bits of each character.
                UpdateKeys((Byte)character);
            }
        }

        public void Decrypt(Byte[] buffer)
        {
            for (var i = 0; i < buffer.Length; i++)
            {
                var plain = (Byte)(buffer[i] ^ DecryptByte());
                buffer[i] = plain;
                UpdateKeys(plain);
            }
        }

        private Byte DecryptByte()
        {
            // Only the low 16 bits of the third key are used: OR with 2 gives the seed, and bits
            // 8–15 of seed × (seed XOR 1) form the keystream byte.
            var seed = (UInt16)((_keys[2] & 0xFFFF) | 2);
            return (Byte)((seed * (seed ^ 1)) >> 8);
        }

        private void UpdateKeys(Byte value)
        {
            _keys[0] = ZipCrc32.Update(_keys[0], value);
            // The multiplication wraps at 32 bits under C#'s default unchecked arithmetic.
            _keys[1] = (_keys[1] + (_keys[0] & 0xFF)) * 0x08088405 + 1;
            _keys[2] = ZipCrc32.Update(_keys[2], (Byte)(_keys[1] >> 24));
        }

        private static class ZipCrc32
        {
            /// <summary>
            /// CRC-32 table for the reflected polynomial 0xEDB88320; Update advances a CRC by one
            /// byte with no initial or final inversion.
            /// </summary>
            private static readonly UInt32[] Table = CreateTable();

            public static UInt32 Update(UInt32 crc, Byte value)
            {
                return Table[(Int32)((crc ^ value) & 0xFF)] ^ (crc >> 8);
            }

            private static UInt32[] CreateTable()
            {
                var result = new UInt32[256];

                for (UInt32 i = 0; i < 256; i++)
                {
                    var value = i;

                    for (var j = 0; j < 8; j++)
                    {
                        value = (value & 1) != 0 ? 0xEDB88320 ^ (value >> 1) : value >> 1;
                    }

                    result[i] = value;
                }

                return result;
            }
        }
    }
}

using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace ZENSANIA.FileManagementHelper.Helper
{
    /// <summary>
    /// The whole archive stream is AES-encrypted, not individual entries; the file layout is the IV
    /// followed by ciphertext. The result cannot be read by standard zip tools.
    /// </summary>
    public static class CryptedArchive
    {
        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/system.io.compression.ziparchive.aspx
        /// using msdn: "This method is especially useful for working with .zip files that you create in certain constrained environments where most file system access is blocked, for example, in Microsoft Silverlight applications."
        /// </summary>
        /// <param name="input"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static ZipArchive Open(Stream input, string password)
        {
            var aes = Aes.Create();
            // The key is the SHA-256 digest of the password's UTF-8 bytes, giving 32 bytes, that
            // is AES-256.
            aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(password));

            // Read the IV from the beginning of the file, since we can't seek (https://msdn.microsoft.com/en-us/library/system.security.cryptography.aes.iv.aspx)
            var iv = new byte[aes.IV.Length];

            // A single Read may return fewer bytes on some streams; any short read is treated as
            // corrupt input.
            if (input.Read(iv, 0, iv.Length) != iv.Length)
            {
                throw new InvalidDataException("Could not read complete IV from stream");
            }

            aes.IV = iv;

            // Read mode over a non-seekable CryptoStream makes ZipArchive buffer the whole
            // decrypted content in memory.
            return new ZipArchive(new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read), ZipArchiveMode.Read);
        }

        /// <summary>
        /// The IV goes out in clear ahead of the ciphertext so Open can read it back. Disposing the
        /// archive flushes the final encrypted block.
        /// </summary>
        public static ZipArchive Create(Stream output, string password)
        {
            var aes = Aes.Create();
            aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(password));

            // Write the IV to the beginning of the file, since we can't seek (https://msdn.microsoft.com/en-us/library/system.security.cryptography.aes.iv.aspx)
            output.Write(aes.IV, 0, aes.IV.Length);

            return new ZipArchive(new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write), ZipArchiveMode.Create);
        }
    }
}

/*
 * Byte array extensions for raw Deflate compression and decompression and a Base64 SHA-1 digest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using IComparer = System.Collections.IComparer;

namespace Taldevan.Shared
{
    public static class SystemExtensions
    {

        /// <summary>
        /// Disposing the DeflateStream flushes the last block before ToArray reads the buffer,
        /// which MemoryStream still allows once closed. Any exception returns the input array
        /// itself, including null.
        /// </summary>
        public static byte[] Compress(this byte[] data)
        {
            try
            {
                var output = new MemoryStream();
                using (DeflateStream dstream = new DeflateStream(output, CompressionLevel.Optimal))
                {
                    dstream.Write(data, 0, data.Length);
                }
                return output.ToArray();

            }
            catch (Exception)
            {
                return data;
            }
        }

        /// <summary>
        /// Expects raw Deflate data with no zlib or gzip header. If decoding throws, the original
        /// array comes back unchanged.
        /// </summary>
        public static byte[] Decompress(this byte[] data)
        {
            try
            {
                var input = new MemoryStream(data);
                var output = new MemoryStream();
                using (DeflateStream dstream = new DeflateStream(input, CompressionMode.Decompress))
                {
                    dstream.CopyTo(output);
                }
                return output.ToArray();
            }
            catch (Exception)
            {
                return data;
            }
        }

        /// <summary>
        /// Null or empty input gives null. Otherwise the 20-byte SHA-1 digest becomes a
        /// 28-character Base64 string ending in "=".
        /// </summary>
        public static string GenerateHash(this byte[] file)
        {

            if(file == null || file.Length == 0)
            {
                return null;
            }

            using (var algo = SHA1.Create())
            {
                return Convert.ToBase64String(algo.ComputeHash(file));
            }

        }
    }
}

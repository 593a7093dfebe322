/*
 * Turns objects and byte arrays into DES-encrypted bytes or URL-safe base64 text and back. Deflate
 * compression is optional. Serialization uses BinaryFormatter. Compression runs before encryption
 * and decompression after decryption, so both ends of a round trip must agree on the compression
 * flag and the transform. Without a custom ICryptoTransform, a new DES provider built from the
 * static Key and IV supplies it. Results come back as OperationResult, and the out value is null
 * after a caught exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Compression;
using ZENSANIA.DataTransfer.DTO.Common;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZENSANIA.SerializeHelper
{
    public static class CryptoHelper
    {
        // note: use any eight ascii chars
        public static readonly byte[] IV = Encoding.ASCII.GetBytes("IVPLACEH");
        /// <summary>
        /// DES takes an 8-byte key. Both arrays are public and shared, so changing their contents
        /// changes every later Provider.
        /// </summary>
        public static readonly byte[] Key = Encoding.ASCII.GetBytes("KEYPLACE");

        /// <summary>
        /// Each get builds a new provider. PKCS7 padding rounds the cipher text up to the next
        /// multiple of 8 bytes: 13 plain bytes give 16 and 16 give 24.
        /// </summary>
        public static DESCryptoServiceProvider Provider
        {
            get
            {
                return new DESCryptoServiceProvider
                {
                    Padding = PaddingMode.PKCS7,
                    Key = Key,
                    IV = IV
                };
            }
        }

        /// <summary>
        /// Decrypts one byte at a time into a buffer, then optionally inflates the whole result.
        /// </summary>
        public static OperationResult DecryptCryptedBytes(byte[] bytesToDecrypt, out byte[] decryptedBytes, bool useDecompression = true, ICryptoTransform customEncryption = null)
        {
            try
            {
                using (var memoryStreamDecrypted = new MemoryStream())
                {
                    using (var memoryStream = new MemoryStream(bytesToDecrypt))
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, customEncryption ?? Provider.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            int data;
                            while ((data = cryptoStream.ReadByte()) != -1)
                            {
                                memoryStreamDecrypted.WriteByte((byte)data);
                            }

                            // Decompress returns its input unchanged when inflating fails. A true
                            // flag on uncompressed plain text therefore still succeeds and passes
                            // the bytes through.
                            decryptedBytes = useDecompression ? Decompress(memoryStreamDecrypted.ToArray()) : memoryStreamDecrypted.ToArray();
                            return new OperationResult();
                        }
                    }
                }
            }

            catch (Exception exc)
            {
                decryptedBytes = null;
                return new OperationResult(exc);
            }
        }

        /// <summary>
        /// Decode throws for a string whose length leaves remainder 1 when divided by 4; the catch
        /// turns that into a failed OperationResult.
        /// </summary>
        public static OperationResult DeserializeCryptedBase64String<T>(string base64String, out T deserialized, bool decompressData = true, ICryptoTransform customEncryption = null)
            where T : class
        {
            deserialized = null;

            try
            {
                var result = DeSerializeCryptedBytes(Decode(base64String), out deserialized, decompressData, customEncryption);

                if (!result.Successful)
                    return result;

                return new OperationResult();
            }
            catch (Exception exc)
            {
                return new OperationResult(exc);
            }
        }

        /// <summary>
        /// Data flows memory, then decryption, then optional inflation into a buffer, then
        /// BinaryFormatter. The "as T" cast yields null with a successful result when the payload
        /// holds another type.
        /// </summary>
        public static OperationResult DeSerializeCryptedBytes<T>(byte[] objectToDeserialize, out T deserialized, bool decompressData = true, ICryptoTransform customEncryption = null)
            where T : class
        {
            try
            {
                using (var memoryStream = new MemoryStream(objectToDeserialize))
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, customEncryption ?? Provider.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        if (decompressData)
                        {
                            using (var memStream = new MemoryStream())
                            {
                                using (var deflateStream = new DeflateStream(cryptoStream, CompressionMode.Decompress))
                                {
                                    deflateStream.CopyTo(memStream);
                                    // Rewinding is needed because CopyTo leaves the buffer at its
                                    // end, where the formatter would find nothing to read.
                                    memStream.Position = 0;

                                    var reader = new BinaryFormatter();
                                    deserialized = reader.Deserialize(memStream) as T;
                                    return new OperationResult();
                                }
                            }
                        }

                        var binaryFormatter = new BinaryFormatter();
                        deserialized = binaryFormatter.Deserialize(cryptoStream) as T;
                        return new OperationResult();
                    }
                }
            }
            catch (Exception exc)
            {
                deserialized = null;
                return new OperationResult(exc);
            }
        }

        /// <summary>
        /// Compresses first through Compress, which falls back to the raw bytes if deflating
        /// throws.
        /// </summary>
        public static OperationResult EncryptBytes(byte[] bytesToEncrypt, out byte[] encryptedBytes, bool useCompression = true, ICryptoTransform customEncryption = null)
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, customEncryption ?? Provider.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        bytesToEncrypt = useCompression ? Compress(bytesToEncrypt) : bytesToEncrypt;
                        cryptoStream.Write(bytesToEncrypt, 0, bytesToEncrypt.Length);
                        // FlushFinalBlock writes the padded last block; ToArray before it would
                        // miss up to eight bytes.
                        cryptoStream.FlushFinalBlock();

                        encryptedBytes = memoryStream.ToArray();
                        return new OperationResult();
                    }
                }
            }
            catch (Exception exc)
            {
                encryptedBytes = null;
                return new OperationResult(exc);
            }
        }

        /// <summary>
        /// Wraps SerializeToCryptedBytes and Encode; on failure the out string stays null.
        /// </summary>
        public static OperationResult SerializeToCryptedBase64String<T>(T objectToSerialize, out string cryptedString, bool useCompression = true, ICryptoTransform customEncryption = null)
                            where T : class
        {
            cryptedString = null;
            try
            {
                var result = SerializeToCryptedBytes(objectToSerialize, out var bytes, useCompression, customEncryption);
                if (!result.Successful)
                    return result;

                var cryPtString = Encode(bytes);
                cryptedString = cryPtString;
                return new OperationResult();
            }
            catch (Exception exc)
            {
                return new OperationResult(exc);
            }
        }

        /// <summary>
        /// The object is serialized into a buffer and then deflated into the crypto stream, or
        /// serialized straight into it when compression is off.
        /// </summary>
        public static OperationResult SerializeToCryptedBytes<T>(T objectToSerialize, out byte[] bytes, bool useCompression = true, ICryptoTransform customEncryption = null)
            where T : class
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, customEncryption ?? Provider.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        if (useCompression)
                        {
                            using (var memStream = new MemoryStream())
                            {
                                var binaryFormatter = new BinaryFormatter();
                                binaryFormatter.Serialize(memStream, objectToSerialize);

                                // Disposing the deflate stream here writes the end of the
                                // compressed data before the crypto stream closes.
                                using (var deflateStream = new DeflateStream(cryptoStream, CompressionLevel.Optimal))
                                {
                                    byte[] buf = memStream.ToArray();
                                    deflateStream.Write(buf, 0, buf.Length);
                                }
                            }
                        }
                        else
                        {
                            var binaryFormatter = new BinaryFormatter();
                            binaryFormatter.Serialize(cryptoStream, objectToSerialize);
                        }
                    }

                    // This read comes after the crypto stream's using block ends, because closing
                    // it writes the last padded block into memoryStream.
                    bytes = memoryStream.ToArray();
                    return new OperationResult();
                }
            }
            catch (Exception exc)
            {
                bytes = null;
                return new OperationResult(exc);
            }
        }

        /// <summary>
        /// Null gives null, and any exception gives the input back uncompressed.
        /// </summary>
        private static byte[] Compress(this byte[] data)
        {
            if (data == null)
                return null;

            try
            {
                var output = new MemoryStream();
                using (var deflateStream = new DeflateStream(output, CompressionLevel.Optimal))
                {
                    deflateStream.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
            catch { return data; }
        }

        /// <summary>
        /// Undoes Encode by restoring '+' and '/' and padding to a multiple of four. For example,
        /// 22 characters get "==" to make 24. A remainder of 1 cannot come from base64, so it is
        /// rejected.
        /// </summary>
        private static byte[] Decode(string input)
        {
            var output = input;
            output = output.Replace('-', '+'); // 62nd char of encoding
            output = output.Replace('_', '/'); // 63rd char of encoding
            switch (output.Length % 4) // Pad with trailing '='s
            {
                case 0: break; // No pad chars in this case
                case 2: output += "=="; break; // Two pad chars
                case 3: output += "="; break;  // One pad char
                default: throw new ArgumentOutOfRangeException(nameof(input), "Illegal base64url string!");
            }
            return Convert.FromBase64String(output); // Standard base64 decoder
        }

        /// <summary>
        /// Null gives null. Data that is not valid deflate comes back unchanged.
        /// </summary>
        private static byte[] Decompress(this byte[] data)
        {
            if (data == null)
                return null;

            try
            {
                var input = new MemoryStream(data);
                var output = new MemoryStream();
                using (var deflateStream = new DeflateStream(input, CompressionMode.Decompress))
                {
                    deflateStream.CopyTo(output);
                }
                return output.ToArray();
            }
            catch { return data; }
        }

        /// <summary>
        /// Strips '=' padding and swaps the two characters that clash in URLs. For example, 16
        /// bytes give 24 characters ending "==" and are cut to 22.
        /// </summary>
        private static string Encode(byte[] input)
        {
            var output = Convert.ToBase64String(input);
            //Zeichensetz Ausbesserung
            output = output.Split('=')[0];
            output = output.Replace('+', '-'); // 62nd char of encoding
            output = output.Replace('/', '_'); // 63rd char of encoding
            return output;
        }
    }
}

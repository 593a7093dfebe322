/*
 * Compresses and decompresses raw Deflate byte arrays, with sync and async forms. Every method
 * catches any exception and returns the input array unchanged, so a caller cannot tell a failure
 * from a real result. Input that is not valid Deflate data comes back as-is from Decompress.
 */
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;

namespace ZENSANIA.SerializeHelper.Helper;

/// <summary>byte[] compress/decompress (Deflate).</summary>
public static class ByteArrayExtensions
{
    public static byte[] Compress(this byte[] data)
    {
        try
        {
            using var outputStream = new MemoryStream();
            // The DeflateStream is closed before ToArray so its final block is flushed; ToArray
            // still works on a closed MemoryStream.
            using (var compressionStream = new DeflateStream(outputStream, CompressionLevel.Optimal))
            {
                compressionStream.Write(data, 0, data.Length);
            }
            return outputStream.ToArray();
        }
        catch
        {
            return data;
        }
    }

    public static async Task<byte[]> CompressAsync(this byte[] data, CancellationToken cancellationToken = default)
    {
        try
        {
            using var outputStream = new MemoryStream();
            // The await-using block ends before ToArray for the same flush reason.
            await using (var compressionStream = new DeflateStream(outputStream, CompressionLevel.Optimal))
            {
                await compressionStream.WriteAsync(data, 0, data.Length, cancellationToken).ConfigureAwait(false);
            }
            return outputStream.ToArray();
        }
        catch
        {
            // Cancellation also lands here, returning the uncompressed input instead of throwing.
            return data;
        }
    }

    public static byte[] Decompress(this byte[] data)
    {
        try
        {
            using var inputStream = new MemoryStream(data);
            using var outputStream = new MemoryStream();
            using (var decompressionStream = new DeflateStream(inputStream, CompressionMode.Decompress))
            {
                decompressionStream.CopyTo(outputStream);
            }
            return outputStream.ToArray();
        }
        catch
        {
            return data;
        }
    }

    public static async Task<byte[]> DecompressAsync(this byte[] data, CancellationToken cancellationToken = default)
    {
        try
        {
            using var inputStream = new MemoryStream(data);
            using var outputStream = new MemoryStream();
            await using (var decompressionStream = new DeflateStream(inputStream, CompressionMode.Decompress))
            {
                await decompressionStream.CopyToAsync(outputStream, cancellationToken).ConfigureAwait(false);
            }
            return outputStream.ToArray();
        }
        catch
        {
            // As with compression, cancellation or bad data returns the input unchanged.
            return data;
        }
    }
}

/*
 * Converts objects to and from MessagePack binary using a typeless, contractless resolver. The
 * payload is either LZ4 block-compressed by MessagePack itself or wrapped in a GZip or Brotli
 * stream. Each synchronous public method runs its async twin on a thread-pool task and blocks on
 * it. Both the byte-array and the file entry points go through SerializeBinary or
 * DeSerializeBinary, which build the same options and get the wrapping stream from
 * CompressionStream. Data must be read back with the same method value it was written with,
 * because the wrapping differs.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper.Model;
using MessagePack;
using MessagePack.Resolvers;

namespace ZENSANIA.SerializeHelper.Serializers;

public static class BinarySerializer
{
    public static Result<T> Deserialize<T>(string filePath, BinarySerializeMethod method = BinarySerializeMethod.MessagePackLz4)
    {
        Result<T>? result = null;
#pragma warning disable VSTHRD002 // Avoid problematic synchronous waits
        // Task.Run moves the await off the caller's synchronization context, so Wait() does not
        // block a thread that the continuation needs to resume on.
        Task.Run(async () =>
        {
            result = await DeserializeAsync<T>(filePath, method);
        }).Wait();
#pragma warning restore VSTHRD002 // Avoid problematic synchronous waits
        // The null-forgiving operator relies on DeserializeAsync catching its own exceptions and
        // returning an Error, so result is assigned once Wait returns.
        return result!;
    }

    public static Result<T> Deserialize<T>(byte[] content, BinarySerializeMethod method = BinarySerializeMethod.MessagePackLz4)
    {
        Result<T>? result = null;
#pragma warning disable VSTHRD002 // Avoid problematic synchronous waits
        Task.Run(async () =>
        {
            result = await DeserializeAsync<T>(content, method);
        }).Wait();
#pragma warning restore VSTHRD002 // Avoid problematic synchronous waits
        return result!;
    }

    public static async Task<Result<T>> DeserializeAsync<T>(byte[] content, BinarySerializeMethod method = BinarySerializeMethod.MessagePackLz4)
    {
        // Null and zero-length arrays never reach the deserializer; both give the same Error
        // message.
        if (content is null || content.Length is 0)
        {
            return new Error<T>("No content given");
        }

        try
        {
            using var ms = new MemoryStream(content);
            var deSerializedObject = await DeSerializeBinary<T>(ms, method);
            return new Ok<T>(deSerializedObject);
        }
        catch (Exception ex)
        {
            return new Error<T>(ex);
        }
    }

    public static async Task<Result<T>> DeserializeAsync<T>(string filePath, BinarySerializeMethod method = BinarySerializeMethod.MessagePackLz4)
    {
        // A missing path yields an Error before any file handle is opened.
        if (!File.Exists(filePath))
        {
            return new Error<T>(@$"File does not exist ({filePath})");
        }

        try
        {
            // FileShare.ReadWrite lets this read proceed while another handle has the file open
            // for writing.
            var fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            T? deSerializedObject = default;
            // The exception is held here so that the stream is disposed asynchronously in the
            // finally block before the failure propagates.
            Exception? ex = null;
            try
            {
                deSerializedObject = await DeSerializeBinary<T>(fs, method);
            }
            catch (Exception _ex)
            {
                ex = _ex;
            }
            finally
            {
                if (fs is not null)
                {
                    await fs.DisposeAsync();
                }
            }

            if (ex is not null)
            {
                // Rethrowing through ExceptionDispatchInfo keeps the original stack trace, and the
                // outer catch then converts the exception into an Error.
                ExceptionDispatchInfo.Capture(ex).Throw();
            }

            return new Ok<T>(deSerializedObject!);
        }
        catch (Exception ex)
        {
            return new Error<T>(ex);
        }
    }

    public static Result<byte[]> SerializeToBytes<T>(T inputObject, BinarySerializeMethod method = BinarySerializeMethod.MessagePackLz4)
    {
        Result<byte[]>? result = null;
#pragma warning disable VSTHRD002 // Avoid problematic synchronous waits
        Task.Run(async () =>
        {
            result = await SerializeToBytesAsync(inputObject, method);
        }).Wait();
#pragma warning restore VSTHRD002 // Avoid problematic synchronous waits
        return result!;
    }

    public static async Task<Result<byte[]>> SerializeToBytesAsync<T>(T inputObject,
        BinarySerializeMethod method = BinarySerializeMethod.MessagePackLz4)
    {
        // Only reference types and nullable values can be null here, so a value-type input always
        // passes this check.
        if (inputObject is null)
        {
            return new Error<byte[]>("Nothing to serialize");
        }

        try
        {
            var value = Array.Empty<byte>();
            using (var ms = new MemoryStream())
            {
                await SerializeBinary(inputObject, method, ms);
                // The bytes are copied only after SerializeBinary has returned, because disposing
                // the GZip or Brotli wrapper there is what flushes its final compressed block into
                // ms.
                value = ms.ToArray();
            }

            return new Ok<byte[]>(value);
        }
        catch (Exception ex)
        {
            return new Error<byte[]>(ex);
        }
    }

    public static Result SerializeToFile<T>(T inputObject, string filePath, BinarySerializeMethod method = BinarySerializeMethod.MessagePackLz4)
    {
        Result? result = null;
#pragma warning disable VSTHRD002 // Avoid problematic synchronous waits
        Task.Run(async () =>
        {
            result = await SerializeToFileAsync(inputObject, filePath, method);
        }).Wait();
#pragma warning restore VSTHRD002 // Avoid problematic synchronous waits
        return result!;
    }

    public static async Task<Result> SerializeToFileAsync<T>(T inputObject, string filePath,
        BinarySerializeMethod method = BinarySerializeMethod.MessagePackLz4)
    {
        if (inputObject is null)
        {
            return new Error("Nothing to serialize");
        }

        try
        {
            // Serialized in memory first, so a failure leaves any existing file untouched.
            using var buffer = new MemoryStream();
            await SerializeBinary(inputObject, method, buffer);
            // FileMode.Create truncates an existing file, so it is opened only after serialization
            // into the buffer has succeeded.
            await using var fs = File.Open(filePath, FileMode.Create);
            await fs.WriteAsync(buffer.ToArray());
            return new Ok();
        }
        catch (Exception ex)
        {
            return new Error(ex);
        }
    }

    private static async Task<T?> DeSerializeBinary<T>(Stream stream, BinarySerializeMethod method)
    {
        // Only MessagePackLz4 uses MessagePack's built-in Lz4Block compression; GZip and Brotli
        // serialize plain MessagePack and compress it through the wrapping stream.
        var options = method is BinarySerializeMethod.MessagePackLz4
            ? new MessagePackSerializerOptions(TypelessContractlessStandardResolver.Instance).WithCompression(MessagePackCompression.Lz4Block)
            : new MessagePackSerializerOptions(TypelessContractlessStandardResolver.Instance);
        // The untrusted-data security settings, such as a depth limit on nested objects, are
        // applied to reads only.
        options = options.WithSecurity(MessagePackSecurity.UntrustedData);
        // GZip and Brotli wrap plain MessagePack in a compressed stream.
        await using var compressed = CompressionStream(stream, method, CompressionMode.Decompress);
        return await MessagePackSerializer.DeserializeAsync<T>(compressed ?? stream, options);
    }

    private static async Task SerializeBinary<T>(T inputObject, BinarySerializeMethod method, Stream stream)
    {
        var options = method is BinarySerializeMethod.MessagePackLz4
            ? new MessagePackSerializerOptions(TypelessContractlessStandardResolver.Instance).WithCompression(MessagePackCompression.Lz4Block)
            : new MessagePackSerializerOptions(TypelessContractlessStandardResolver.Instance);
        // A null wrapper means MessagePack writes straight to the caller's stream.
        await using var compressed = CompressionStream(stream, method, CompressionMode.Compress);
        await MessagePackSerializer.SerializeAsync(compressed ?? stream, inputObject, options);
    }

    /// <summary>
    /// Returns null for MessagePackLz4 and for any value other than GZip or Brotli. The true
    /// argument is leaveOpen, so disposing the wrapper flushes it without closing the caller's
    /// stream. That stream is later read by ms.ToArray or disposed by its owner.
    /// </summary>
    private static Stream? CompressionStream(Stream stream, BinarySerializeMethod method, CompressionMode mode)
    {
        return method switch
        {
            BinarySerializeMethod.GZip => new GZipStream(stream, mode, true),
            BinarySerializeMethod.Brotli => new BrotliStream(stream, mode, true),
            _ => null
        };
    }
}

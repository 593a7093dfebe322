using ZENSANIA.DataTransfer.DTO.Common;
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace ZENSANIA.SerializeHelper.Serializers
{
    /// <summary>
    /// This class shares its name with System.Text.Json.JsonSerializer, so calls into the library
    /// below must use the fully qualified name.
    /// </summary>
    public static class JsonSerializer
    {
        /// <summary>
        /// This is an expression-bodied property, so every access builds a fresh options object.
        /// Changing ReferenceHandler on one copy therefore never affects later calls.
        /// </summary>
        private static JsonSerializerOptions JsonOptions => new()
        {
            WriteIndented = true,
            AllowTrailingCommas = true
        };

        /// <summary>
        /// De-Serialize a JSON file back into an object (synchronous).
        /// </summary>
        /// <typeparam name="T">Destination object type</typeparam>
        /// <param name="filePath">Source JSON file location</param>
        /// <returns>Deserialized object or error information</returns>
        public static Result<T> Deserialize<T>(string filePath)
        {
            Result<T> result = null;
            // Blocks until the file has been read. Any I/O or parse failure comes back inside the
            // result.
            Task.Run(async () =>
            {
                result = await DeserializeAsync<T>(filePath);
            }).Wait();

            return result;
        }

        /// <summary>
        /// De-Serialize JSON content back into an object (synchronous).
        /// </summary>
        /// <typeparam name="T">Destination object type</typeparam>
        /// <param name="content">byte array</param>
        /// <returns>Deserialized object or error information</returns>
        public static Result<T> Deserialize<T>(byte[] content)
        {
            Result<T> result = null;
            Task.Run(async () =>
            {
                result = await DeserializeAsync<T>(content);
            }).Wait();

            return result;
        }

        /// <summary>
        /// De-Serialize JSON content back into an object (asynchronous).
        /// </summary>
        /// <typeparam name="T">Destination object type</typeparam>
        /// <param name="content">byte array</param>
        /// <returns>Deserialized object or error information</returns>
        public static async Task<Result<T>> DeserializeAsync<T>(byte[] content)
        {
            // An empty array is rejected up front, so the JSON reader never sees zero bytes.
            if (content == null || content.Length == 0)
            {
                return new Error<T>("No content given");
            }

            try
            {
                // If the JSON is the literal null, the result is Ok with a default value, not an
                // Error.
                T deserialized = default;
                using (MemoryStream stream = new(content))
                {
                    deserialized = await DeSerializeBinary<T>(stream);
                }

                return new Ok<T>(deserialized);
            }
            catch (Exception exception)
            {
                return new Error<T>(exception);
            }
        }

        /// <summary>
        /// De-Serialize a JSON file back into an object (asynchronous).
        /// </summary>
        /// <typeparam name="T">Destination object type</typeparam>
        /// <param name="filePath">Source JSON file location</param>
        /// <returns>Deserialized object or error information</returns>
        public static async Task<Result<T>> DeserializeAsync<T>(string filePath)
        {
            // The existence check and the open are separate steps. If the file disappears in
            // between, the open throws and the catch reports it.
            if (!File.Exists(filePath))
            {
                return new Error<T>("File does not exist (" + filePath + ")");
            }

            try
            {
                T deserialized = default;
                await using (Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    deserialized = await DeSerializeBinary<T>(stream);
                }

                return new Ok<T>(deserialized);
            }
            catch (Exception exception)
            {
                return new Error<T>(exception);
            }
        }

        /// <summary>
        /// Serializes an object to a byte array (synchronous).
        /// </summary>
        /// <typeparam name="T">Object type to serialize</typeparam>
        /// <param name="inputObject">Object to serialize</param>
        /// <returns>byte array or error information</returns>
        public static Result<byte[]> SerializeToBytes<T>(T inputObject)
        {   
            Result<byte[]> result = null;
            Task.Run(async () =>
            {
                result = await SerializeToBytesAsync(inputObject);
            }).Wait();

            return result;
        }

        /// <summary>
        /// Serializes an object to a byte array (asynchronous).
        /// </summary>
        /// <typeparam name="T">Object type to serialize</typeparam>
        /// <param name="inputObject">Object to serialize</param>
        /// <returns>byte array or error information</returns>
        public static async Task<Result<byte[]>> SerializeToBytesAsync<T>(T inputObject)
        {
            // For value types this comparison is always false, so this check only rejects null
            // references and empty nullable values.
            if (inputObject == null)
            {
                return new Error<byte[]>("Nothing to serialize");
            }

            try
            {
                byte[] result = null;
                using (MemoryStream stream = new())
                {
                    await SerializeBinary<T>(inputObject, stream);
                    result = stream.ToArray();
                }

                return new Ok<byte[]>(result);
            }
            catch (Exception exception)
            {
                return new Error<byte[]>(exception);
            }
        }

        /// <summary>
        /// Serialize an object to a JSON file (synchronous).
        /// </summary>
        /// <typeparam name="T">Type of the object to serialize.</typeparam>
        /// <param name="inputObject">The object that should be serialized.</param>
        /// <param name="filePath">Destination file where the object should be serialized.</param>
        /// <returns>Operation result</returns>
        public static Result SerializeToFile<T>(T inputObject, string filePath)
        {
            Result result = null;
            Task.Run(async () =>
            {
                result = await SerializeToFileAsync(inputObject, filePath);
            }).Wait();

            return result;
        }

        /// <summary>
        /// Serialize an object to a JSON file (asynchronous).
        /// </summary>
        /// <typeparam name="T">Type of the object to serialize.</typeparam>
        /// <param name="inputObject">The object that should be serialized.</param>
        /// <param name="filePath">Destination file where the object should be serialized.</param>
        /// <returns>Operation result</returns>
        public static async Task<Result> SerializeToFileAsync<T>(T inputObject, string filePath)
        {
            if (inputObject == null)
            {
                return new Error("Nothing to serialize");
            }

            try
            {
                // The object is serialized in memory first, so a serialization failure leaves any
                // existing file untouched. FileMode.Create then replaces that file.
                byte[] content;
                using (MemoryStream buffer = new())
                {
                    await SerializeBinary<T>(inputObject, buffer);
                    content = buffer.ToArray();
                }

                await using (Stream stream = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    await stream.WriteAsync(content);
                    stream.Close();
                }

                return new Ok();
            }
            catch (Exception exception)
            {
                return new Error(exception);
            }
        }

        /// <summary>
        /// Serializes an object to a string (synchronous).
        /// </summary>
        /// <typeparam name="T">Object type to serialize</typeparam>
        /// <param name="inputObject">Object to serialize</param>
        /// <returns>string or error information</returns>
        public static Result<string> SerializeToString<T>(T inputObject)
        {
            Result<string> result = null;
            Task.Run(async () =>
            {
                result = await SerializeToStringAsync(inputObject);
            }).Wait();

            return result;
        }

        /// <summary>
        /// Serializes an object to a string (asynchronous).
        /// </summary>
        /// <typeparam name="T">Object type to serialize</typeparam>
        /// <param name="inputObject">Object to serialize</param>
        /// <returns>string or error information</returns>
        public static async Task<Result<string>> SerializeToStringAsync<T>(T inputObject)
        {
            if (inputObject == null)
            {
                return new Error<string>("Nothing to serialize");
            }

            try
            {
                string result = null;
                using (MemoryStream stream = new())
                {
                    await SerializeBinary<T>(inputObject, stream);
                    // System.Text.Json writes UTF-8 without a byte order mark, so the decoded
                    // string begins directly with the JSON text.
                    result = System.Text.Encoding.UTF8.GetString(stream.ToArray());
                }

                return new Ok<string>(result);
            }
            catch (Exception exception)
            {
                return new Error<string>(exception);
            }
        }

        /// <summary>
        /// Both overloads parse the stream as JSON text; this never reads a binary format. No
        /// caller passes referenceHandling, so the $id/$ref form is never read or written.
        /// </summary>
        private static async Task<T> DeSerializeBinary<T>(Stream stream, bool referenceHandling = false)
        {
            JsonSerializerOptions options = JsonOptions;
            if (referenceHandling)
            {
                // Changing this option only affects this call, because JsonOptions returns a new
                // object on every access.
                options.ReferenceHandler = ReferenceHandler.Preserve;
            }

            return await System.Text.Json.JsonSerializer.DeserializeAsync<T>(stream, options);
        }

        /// <summary>
        /// Output is indented and is written at the stream's current position.
        /// </summary>
        private static async Task SerializeBinary<T>(T inputObject, Stream stream, bool referenceHandling = false)
        {
            JsonSerializerOptions options = JsonOptions;
            if (referenceHandling)
            {
                options.ReferenceHandler = ReferenceHandler.Preserve;
            }

            await System.Text.Json.JsonSerializer.SerializeAsync(stream, inputObject, options);
        }
    }
}

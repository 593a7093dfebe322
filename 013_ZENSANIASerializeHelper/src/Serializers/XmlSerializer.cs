using ZENSANIA.DataTransfer.DTO.Common;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace ZENSANIA.SerializeHelper.Serializers
{
    /// <summary>
    /// Helper class to convert C# objects to and from XML.
    /// </summary>
    public static class XmlSerializer
    {
        /// <summary>
        /// De-Serialize an XML file back into an object (synchronous).
        /// </summary>
        /// <typeparam name="T">Destination object type</typeparam>
        /// <param name="filePath">Source XML file location</param>
        /// <returns>Deserialized object or error information</returns>
        public static Result<T> Deserialize<T>(string filePath)
        {
            Result<T> result = null;
            // Despite the async name, DeserializeAsync does all its work synchronously and returns
            // a completed task. This wrapper only adds a thread hop.
            System.Threading.Tasks.Task.Run(async () =>
            {
                result = await DeserializeAsync<T>(filePath);
            }).Wait();

            return result;
        }

        /// <summary>
        /// De-Serialize XML content back into an object (synchronous).
        /// </summary>
        /// <typeparam name="T">Destination object type</typeparam>
        /// <param name="content">byte array</param>
        /// <returns>Deserialized object or error information</returns>
        public static Result<T> Deserialize<T>(byte[] content)
        {
            Result<T> result = null;
            System.Threading.Tasks.Task.Run(async () =>
            {
                result = await DeserializeAsync<T>(content);
            }).Wait();

            return result;
        }

        /// <summary>
        /// De-Serialize XML content back into an object (asynchronous).
        /// </summary>
        /// <typeparam name="T">Destination object type</typeparam>
        /// <param name="content">byte array</param>
        /// <returns>Deserialized object or error information</returns>
        public static System.Threading.Tasks.Task<Result<T>> DeserializeAsync<T>(byte[] content)
        {
            // Null or empty input returns a completed task holding an Error, without constructing
            // a serializer.
            if (content == null || content.Length == 0)
            {
                return System.Threading.Tasks.Task.FromResult<Result<T>>(new Error<T>("No content given"));
            }

            try
            {
                T deserialized = default;
                using (MemoryStream stream = new(content))
                {
                    // Any parse failure is thrown as an InvalidOperationException and comes back
                    // as an Error result.
                    deserialized = (T)CreateSerializer(typeof(T)).Deserialize(stream);
                }

                return System.Threading.Tasks.Task.FromResult<Result<T>>(new Ok<T>(deserialized));
            }
            catch (Exception exception)
            {
                return System.Threading.Tasks.Task.FromResult<Result<T>>(new Error<T>(exception));
            }
        }

        /// <summary>
        /// De-Serialize an XML file back into an object (asynchronous).
        /// </summary>
        /// <typeparam name="T">Destination object type</typeparam>
        /// <param name="filePath">Source XML file location</param>
        /// <returns>Deserialized object or error information</returns>
        public static System.Threading.Tasks.Task<Result<T>> DeserializeAsync<T>(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return System.Threading.Tasks.Task.FromResult<Result<T>>(new Error<T>("File does not exist (" + filePath + ")"));
            }

            try
            {
                T deserialized = default;
                // FileShare.Read lets other readers open the file while it is being read, but
                // blocks writers.
                using (Stream stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    deserialized = (T)CreateSerializer(typeof(T)).Deserialize(stream);
                }

                return System.Threading.Tasks.Task.FromResult<Result<T>>(new Ok<T>(deserialized));
            }
            catch (Exception exception)
            {
                return System.Threading.Tasks.Task.FromResult<Result<T>>(new Error<T>(exception));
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
            System.Threading.Tasks.Task.Run(async () =>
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
        public static System.Threading.Tasks.Task<Result<byte[]>> SerializeToBytesAsync<T>(T inputObject)
        {
            if (inputObject == null)
            {
                return System.Threading.Tasks.Task.FromResult<Result<byte[]>>(new Error<byte[]>("Nothing to serialize"));
            }

            try
            {
                byte[] result = null;
                using (MemoryStream stream = new())
                {
                    // XmlSerializer writes UTF-8 with a byte order mark to a stream unless told
                    // otherwise, so these bytes may start with those marker bytes.
                    CreateSerializer(typeof(T)).Serialize(stream, inputObject);
                    result = stream.ToArray();
                }

                return System.Threading.Tasks.Task.FromResult<Result<byte[]>>(new Ok<byte[]>(result));
            }
            catch (Exception exception)
            {
                return System.Threading.Tasks.Task.FromResult<Result<byte[]>>(new Error<byte[]>(exception));
            }
        }

        /// <summary>
        /// Serialize an object to a XML file (synchronous).
        /// </summary>
        /// <typeparam name="T">Type of the object to serialize.</typeparam>
        /// <param name="inputObject">The object that should be serialized.</param>
        /// <param name="filePath">Destination file where the object should be serialized.</param>
        /// <returns>Operation result</returns>
        public static Result SerializeToFile<T>(T inputObject, string filePath)
        {
            Result result = null;
            System.Threading.Tasks.Task.Run(async () =>
            {
                result = await SerializeToFileAsync(inputObject, filePath);
            }).Wait();

            return result;
        }

        /// <summary>
        /// Serialize an object to a XML file (asynchronous).
        /// </summary>
        /// <typeparam name="T">Type of the object to serialize.</typeparam>
        /// <param name="inputObject">The object that should be serialized.</param>
        /// <param name="filePath">Destination file where the object should be serialized.</param>
        /// <returns>Operation result</returns>
        public static System.Threading.Tasks.Task<Result> SerializeToFileAsync<T>(T inputObject, string filePath)
        {
            if (inputObject == null)
            {
                return System.Threading.Tasks.Task.FromResult(new Error("Nothing to serialize") as Result);
            }

            // Blank paths are rejected before any directory or file work is attempted.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return System.Threading.Tasks.Task.FromResult(new Error("No destination file path provided") as Result);
            }

            try
            {
                // A bare file name has no directory part, so the current working directory is used
                // and nothing is created.
                string directoryPath = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrWhiteSpace(directoryPath) && !Directory.Exists(directoryPath))
                {
                    _ = Directory.CreateDirectory(directoryPath);
                }

                // The object is serialized in memory first, so a serialization failure leaves any
                // existing file untouched. FileMode.Create then replaces that file.
                byte[] content;
                using (MemoryStream buffer = new())
                {
                    CreateSerializer(typeof(T)).Serialize(buffer, inputObject);
                    content = buffer.ToArray();
                }

                using (Stream stream = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    stream.Write(content, 0, content.Length);
                }

                return System.Threading.Tasks.Task.FromResult(new Ok() as Result);
            }
            catch (Exception exception)
            {
                return System.Threading.Tasks.Task.FromResult(new Error(exception) as Result);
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
            System.Threading.Tasks.Task.Run(async () =>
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
        public static System.Threading.Tasks.Task<Result<string>> SerializeToStringAsync<T>(T inputObject)
        {
            if (inputObject == null)
            {
                return System.Threading.Tasks.Task.FromResult<Result<string>>(new Error<string>("Nothing to serialize"));
            }

            try
            {
                string result = null;
                // A plain StringWriter reports UTF-16, which would put encoding="utf-16" in the
                // XML declaration. This writer reports UTF-8 instead, so the header matches the
                // bytes DeserializeXml feeds back.
                using (Utf8StringWriter stringWriter = new())
                {
                    CreateSerializer(typeof(T)).Serialize(stringWriter, inputObject);
                    result = stringWriter.ToString();
                }

                return System.Threading.Tasks.Task.FromResult<Result<string>>(new Ok<string>(result));
            }
            catch (Exception exception)
            {
                return System.Threading.Tasks.Task.FromResult<Result<string>>(new Error<string>(exception));
            }
        }

        /// <summary>
        /// Extension method that swallows every failure. A null input and a failed serialization
        /// both give an empty string, so callers cannot tell them apart.
        /// </summary>
        public static string SerializeXml<T>(this T obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }

            Result<string> result = SerializeToString<T>(obj);
            return result.Successful && result.Value != null
                ? result.Value
                : string.Empty;
        }

        /// <summary>
        /// Null, blank and unparseable input all return null. The text is converted to UTF-8 bytes,
        /// matching the declaration written by SerializeToString.
        /// </summary>
        public static T DeserializeXml<T>(this string xml) where T : class
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }

            byte[] content = Encoding.UTF8.GetBytes(xml);
            Result<T> result = Deserialize<T>(content);

            return result.Successful
                ? result.Value
                : null;
        }

        private static System.Xml.Serialization.XmlSerializer CreateSerializer(Type type)
        {
            // A new serializer is built on every call, and nothing here caches it.
            return new System.Xml.Serialization.XmlSerializer(type);
        }

        private sealed class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}

using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper.Extensions;
using ZENSANIA.SerializeHelper.Model;
using MessagePack;
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace ZENSANIA.SerializeHelper.Serializers { 
	/// <summary>
	/// Static entry point for packing a DataSet to MessagePack through SerializableDataSet and
	/// back. Each method returns a Result instead of throwing.
	/// </summary>
	public class DataSetSerializer
	{
        /// <summary>
        /// Deserializes a byte array to a DataSet
        /// </summary>
        /// <param name="data">byte array to deserialize</param>
        /// <returns>Result holding the DataSet or the error</returns>
        public static Result<DataSet> DeserializeFromByteArray(byte[] data)
        {
            Result<DataSet> result = null;
            // Runs the async version on a thread-pool thread and blocks until it finishes. Running
            // off the caller's context keeps an await inside from needing the blocked caller's
            // thread.
            Task.Run(async () =>
            {
                result = await DeserializeFromByteArrayAsync(data);
            }).Wait();
            return result;
        }

        /// <summary>
        /// Deserializes a byte array to a DataSet (async)
        /// </summary>
        /// <param name="data">byte array to deserialize</param>
        /// <returns>Result holding the DataSet or the error</returns>
        public static async Task<Result<DataSet>> DeserializeFromByteArrayAsync(byte[] data)
        {
            try
            {
                // The stream wraps the caller's array without copying it. A null array throws here
                // and the catch below turns that into an Error result.
                await using var stream = new MemoryStream(data);
                
                // Properly deserialize using MessagePack
                var serializable = await MessagePackSerializer.DeserializeAsync<SerializableDataSet>(stream);

                // MessagePack can decode a nil payload to null. Without this check, ToDataSet
                // would be called on null.
                if (serializable == null)
                {
                    return new Error<DataSet>(new Exception("Deserialized data is null")); 
                }

                // Convert back to DataSet
                return new Ok<DataSet>(serializable.ToDataSet());
            }
            catch (Exception ex)
            {
                // Malformed or truncated input, and any failure while rebuilding the DataSet, all
                // end up here as an Error result rather than an exception.
                return new Error<DataSet>(ex);
            }
        }

        /// <summary>
        /// Deserializes a stream to a DataSet
        /// </summary>
        /// <param name="stream">Stream to deserialize from</param>
        /// <returns>Result holding the DataSet or the error</returns>
        public static Result<DataSet> DeserializeFromStream(Stream stream)
        {
            Result<DataSet> result = null;
            // Blocks the calling thread until the stream has been read.
            Task.Run(async () =>
            {
                result = await DeserializeFromStreamAsync(stream);
            }).Wait();
            return result;
        }

        /// <summary>
        /// Deserializes a stream to a DataSet (async)
        /// </summary>
        /// <param name="stream">Stream to deserialize from</param>
        /// <returns>Result holding the DataSet or the error</returns>
        public static async Task<Result<DataSet>> DeserializeFromStreamAsync(Stream stream)
        {
            try
            {
                // Reads from the stream's current position. The stream is neither rewound nor
                // disposed, so the caller still owns it.
                SerializableDataSet serializable = await MessagePackSerializer.DeserializeAsync<SerializableDataSet>(stream);

                if (serializable == null)
                {
                    return new Error<DataSet>(new Exception("Deserialized data is null"));
                }

                return new Ok<DataSet>(serializable.ToDataSet());
            }
            catch (Exception ex)
            {
                return new Error<DataSet>(ex);
            }
        }

        /// <summary>
        /// Serializes a DataSet to a byte array
        /// </summary>
        /// <param name="dataTable">DataSet to serialize</param>
        /// <returns>Result holding the byte array or the error</returns>
        public static Result<byte[]> SerializeToByteArray(DataSet dataTable)
        {
            Result<byte[]> result = null;
            Task.Run(async () =>
            {
                result = await SerializeToByteArrayAsync(dataTable);
            }).Wait();
            return result;
        }

        /// <summary>
        /// Serializes a DataSet to a byte array (async)
        /// </summary>
        /// <param name="dataTable">DataSet to serialize</param>
        /// <returns>Result holding the byte array or the error</returns>
        public static async Task<Result<byte[]>> SerializeToByteArrayAsync(DataSet dataTable)
        {
            try
            {
                // Conversion happens before the stream is created, so a null DataSet fails here
                // and nothing is written.
                var serializable = dataTable.ToSerializableDataSet();
                await using var stream = new MemoryStream();

                await MessagePackSerializer.SerializeAsync(stream, serializable);
                // ToArray copies exactly the bytes written. Calling GetBuffer instead could return
                // trailing unused capacity.
                return new Ok<byte[]>(stream.ToArray());
            }
            catch (Exception ex)
            {
                return new Error<byte[]>(ex);
            }
        }

        /// <summary>
        /// Serializes a DataSet to a stream
        /// </summary>
        /// <param name="dataTable">DataSet to serialize</param>
        /// <param name="stream">Stream to serialize to</param>
        /// <returns>Result telling whether it was successful</returns>
        public static Result SerializeToStream(DataSet dataTable, Stream stream)
        {
            Result result = null;
            Task.Run(async () =>
            {
                result = await SerializeToStreamAsync(dataTable, stream);
            }).Wait();
            return result;
        }

        /// <summary>
        /// Serializes a DataSet to a stream (async)
        /// </summary>
        /// <param name="dataTable">DataSet to serialize</param>
        /// <param name="stream">Stream to serialize to</param>
        /// <returns>Result telling whether it was successful</returns>
        public static async Task<Result> SerializeToStreamAsync(DataSet dataTable, Stream stream)
        {
            try
            {
                var serializable = dataTable.ToSerializableDataSet();

                // Writes at the stream's current position and leaves the stream open. The caller
                // must rewind it before reading the data back.
                await MessagePackSerializer.SerializeAsync(stream, serializable);
                return new Ok();
            }
            catch (Exception ex)
            {
                return new Error(ex);
            }
        }
    }
}

using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper.Extensions;
using ZENSANIA.SerializeHelper.Model;
using MessagePack;
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace ZENSANIA.SerializeHelper.Serializers
{
    /// <summary>
    /// The DataTable counterpart of DataSetSerializer. It uses the same SerializableDataTable
    /// format, so tables written here can be read back here.
    /// </summary>
    public static class DataTableSerializer
    {
        /// <summary>
        /// Deserializes a byte array to a DataTable
        /// </summary>
        /// <param name="data">byte array to deserialize</param>
        /// <returns>Result holding the DataTable or the error</returns>
        public static Result<DataTable> DeserializeFromByteArray(byte[] data)
        {
            Result<DataTable> result = null;
            // The blocking overload always passes a null tableName, so any naming is left to
            // ToDataTable.
            Task.Run(async () =>
            {
                result = await DeserializeFromByteArrayAsync(data);
            }).Wait();
            return result;
        }

        /// <summary>
        /// Deserializes a byte array to a DataTable (async)
        /// </summary>
        /// <param name="data">byte array to deserialize</param>
        /// <param name="tableName">optional name of the resulting table</param>
        /// <returns>Result holding the DataTable or the error</returns>
        public static async Task<Result<DataTable>> DeserializeFromByteArrayAsync(byte[] data, string tableName = null)
        {
            try
            {
                // A null array throws inside the try, so the caller gets an Error result instead
                // of an exception.
                await using var stream = new MemoryStream(data);

                // Properly deserialize using MessagePack
                SerializableDataTable serializable = await MessagePackSerializer.DeserializeAsync<SerializableDataTable>(stream);

                // A nil MessagePack payload decodes to null, and this check turns it into an Error
                // instead of a NullReferenceException.
                if (serializable == null)
                {
                    return new Error<DataTable>(new Exception("Deserialized data is null"));
                }

                // Convert back to DataTable
                return new Ok<DataTable>(serializable.ToDataTable(tableName));
            }
            catch (Exception ex)
            {
                return new Error<DataTable>(ex);
            }
        }

        /// <summary>
        /// Deserializes a stream to a DataTable
        /// </summary>
        /// <param name="stream">Stream to deserialize from</param>
        /// <returns>Result holding the DataTable or the error</returns>
        public static Result<DataTable> DeserializeFromStream(Stream stream)
        {
            Result<DataTable> result = null;
            Task.Run(async () =>
            {
                result = await DeserializeFromStreamAsync(stream);
            }).Wait();
            return result;
        }

        /// <summary>
        /// Deserializes a stream to a DataTable (async)
        /// </summary>
        /// <param name="stream">Stream to deserialize from</param>
        /// <param name="tableName">optional name of the resulting table</param>
        /// <returns>Result holding the DataTable or the error</returns>
        public static async Task<Result<DataTable>> DeserializeFromStreamAsync(Stream stream, string tableName = null)
        {
            try
            {
                // Reads from the stream's current position without rewinding it. The caller keeps
                // ownership and is responsible for disposing it.
                SerializableDataTable serializable = await MessagePackSerializer.DeserializeAsync<SerializableDataTable>(stream);

                if (serializable == null)
                {
                    return new Error<DataTable>(new Exception("Deserialized data is null"));
                }

                return new Ok<DataTable>(serializable.ToDataTable(tableName));
            }
            catch (Exception ex)
            {
                return new Error<DataTable>(ex);
            }
        }

        /// <summary>
        /// Serializes a DataTable to a byte array
        /// </summary>
        /// <param name="dataTable">DataTable to serialize</param>
        /// <returns>Result holding the byte array or the error</returns>
        public static Result<byte[]> SerializeToByteArray(DataTable dataTable)
        {
            Result<byte[]> result = null;
            Task.Run(async () =>
            {
                result = await SerializeToByteArrayAsync(dataTable);
            }).Wait();
            return result;
        }

        /// <summary>
        /// Serializes a DataTable to a byte array (async)
        /// </summary>
        /// <param name="dataTable">DataTable to serialize</param>
        /// <returns>Result holding the byte array or the error</returns>
        public static async Task<Result<byte[]>> SerializeToByteArrayAsync(DataTable dataTable)
        {
            try
            {
                // A null table fails in this conversion before any stream is allocated.
                var serializable = dataTable.ToSerializableDataTable();

                await using var stream = new MemoryStream();
                await MessagePackSerializer.SerializeAsync(stream, serializable);
                return new Ok<byte[]>(stream.ToArray());
            }
            catch (Exception ex)
            {
                return new Error<byte[]>(ex);
            }
        }

        /// <summary>
        /// Serializes a DataTable to a stream
        /// </summary>
        /// <param name="dataTable">DataTable to serialize</param>
        /// <param name="stream">Stream to serialize to</param>
        /// <returns>Result telling whether it was successful</returns>
        public static Result SerializeToStream(DataTable dataTable, Stream stream)
        {
            Result result = null;
            Task.Run(async () =>
            {
                result = await SerializeToStreamAsync(dataTable, stream);
            }).Wait();
            return result;
        }

        /// <summary>
        /// Serializes a DataTable to a stream (async)
        /// </summary>
        /// <param name="dataTable">DataTable to serialize</param>
        /// <param name="stream">Stream to serialize to</param>
        /// <returns>Result telling whether it was successful</returns>
        public static async Task<Result> SerializeToStreamAsync(DataTable dataTable, Stream stream)
        {
            try
            {
                SerializableDataTable serializable = dataTable.ToSerializableDataTable();

                // The stream is not flushed or closed here. Buffered callers must flush it
                // themselves.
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

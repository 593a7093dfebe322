/*
 * Turns a DataStructureInfo into compressed JSON bytes and back. Deserialize reverses Serialize's
 * order, decompressing before parsing, and then sets each foreign key's Table by looking up its
 * TableName among the loaded tables.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper.Helper;
using ZENSANIA.SerializeHelper.Serializers;
using ZENSANIA.SqlDataStructureHelper.Model;
using System.Linq;

namespace ZENSANIA.SqlDataStructureHelper.Helpers;

public static class DataStructureSerializer
{
    public static Result<byte[]> Serialize(DataStructureInfo dataStructureInfo)
    {
        var serializeResult = JsonSerializer
            .SerializeToBytes<DataStructureInfo>(dataStructureInfo);

        // On failure only the serializer's detailed message is passed on, wrapped in a new Error.
        return serializeResult.Successful ?
            serializeResult.Value.Compress()
            : new Error(serializeResult.DetailedMessage);
    }

    public static Result<DataStructureInfo> Deserialize(byte[] dataStructureInfoJson)
    {
        var deserializeResult = JsonSerializer.Deserialize<DataStructureInfo>(dataStructureInfoJson.Decompress());

        if (deserializeResult.Successful)
        {
            deserializeResult.Value.Tables.ForEach(t =>
            {
                // The first exact name match wins; with no match, Table stays null.
                t.ForeignKeys.ForEach(fk => fk.Table = deserializeResult.Value.Tables.FirstOrDefault(c => c.Name == fk.TableName)!);
            });
        }

        return deserializeResult.Successful ? deserializeResult.Value : new Error(deserializeResult.DetailedMessage);
    }
}

/*
 * Extension methods convert a DataSet or DataTable to a byte array and back, each handing its
 * argument straight to the matching AdoNetHelper call.
 */
using System.Data;
using ZENSANIA.FastSerializer;

namespace ZENSANIA.SerializeHelper;

public static class DatasetSerializer
{
    public static byte[] SerializeToBinaryByteArray(this DataSet dataSet)
    {
        return AdoNetHelper.SerializeDataSet(dataSet);
    }

    public static byte[] SerializeToBinaryByteArray(this DataTable dataSet)
    {
        return AdoNetHelper.SerializeDataTable(dataSet);
    }

    /// <summary>
    /// As an extension on byte[], this appears on every byte array; it reverses the DataSet
    /// overload.
    /// </summary>
    public static DataSet DeserializeToDataSet(this byte[] bytes)
    {
        return AdoNetHelper.DeserializeDataSet(bytes);
    }

    public static DataTable DeserializeToDataTable(this byte[] bytes)
    {
        return AdoNetHelper.DeserializeDataTable(bytes);
    }
}

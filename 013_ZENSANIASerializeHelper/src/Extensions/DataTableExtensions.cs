/*
 * Converts between ADO.NET DataSet/DataTable objects and serializable mirrors, where each table
 * keeps a column-name-to-type-name map (Types) and its rows as name-to-value dictionaries (Data).
 * ToSerializableDataTable writes each column's full type name and turns DBNull into null.
 * ToDataTable reverses this: it resolves the stored type names, rebuilds the columns, and converts
 * each value back through ConvertValue, which turns null back into DBNull.
 */
using ZENSANIA.SerializeHelper.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ZENSANIA.SerializeHelper.Extensions;

public static class DataTableExtensions
{
    public static DataSet ToDataSet(this SerializableDataSet serializableDataSet)
    {
        // A null set, null Tables list or zero tables gives null, not an empty DataSet.
        if (serializableDataSet?.Tables == null || serializableDataSet.Tables.Count == 0)
        {
            return null;
        }

        var ds = new DataSet();
        foreach (SerializableDataTable t in serializableDataSet.Tables)
        {
            // ToSerializableDataSet can store null for a table without columns; such entries come
            // back as empty tables, so the table count matches.
            ds.Tables.Add(ToDataTable(t) ?? new DataTable());
        }
        return ds;
    }

    /// <summary>
    /// Converts SerializableDataTable to DataTable
    /// </summary>
    /// <param name="serializableTable">SerializableDataTable instance</param>
    /// <param name="tableName">DataTable.TableName</param>
    /// <returns>DataTable instance</returns>
    public static DataTable ToDataTable(this SerializableDataTable serializableTable, string tableName = null)
    {
        if (serializableTable == null)
        {
            return null;
        }
        var dataTable = new DataTable();
        // Without column types no rows are built, even if Data holds entries.
        if (serializableTable.Types == null || serializableTable.Types.Count < 1)
        {
            return dataTable;
        }
        foreach (KeyValuePair<string, string> kvp in serializableTable.Types)
        {
            // A null type name, or one Type.GetType cannot resolve, gives an object column.
            dataTable.Columns.Add(kvp.Key, kvp.Value != null ? Type.GetType(kvp.Value) ?? typeof(object) : typeof(object));
        }

        foreach (Dictionary<string, object> values in serializableTable.Data)
        {
            DataRow row = dataTable.NewRow();
            foreach (KeyValuePair<string, object> item in values)
            {
                // Each row key is expected to name a column created from Types.
                Type columnType = dataTable.Columns[item.Key].DataType;
                row[item.Key] = ConvertValue(item, columnType);
            }

            dataTable.Rows.Add(row);
        }

        if (tableName != null) dataTable.TableName = tableName;
        return dataTable;
    }

    public static SerializableDataSet ToSerializableDataSet(this DataSet dataSet)
    {
        if (dataSet == null) return null;

        var serializableDataSet = new SerializableDataSet();
        foreach (DataTable dt in dataSet.Tables)
        {
            serializableDataSet.Tables.Add(ToSerializableDataTable(dt));
        }
        return serializableDataSet;
    }

    public static SerializableDataTable ToSerializableDataTable(this DataTable dataTable)
    {
        // A table with no columns yields null; ToSerializableDataSet adds that null to its list.
        if (dataTable == null || dataTable.Columns.Count == 0) return null;

        var serializableDataTable = new SerializableDataTable();
        foreach (DataColumn col in dataTable.Columns)
        {
            serializableDataTable.Types[col.ColumnName] = col.DataType.FullName;
        }

        foreach (DataRow row in dataTable.Rows)
        {
            var values = new Dictionary<string, object>();
            foreach (DataColumn col in dataTable.Columns)
            {
                object val = row[col];
                // DBNull becomes null so serializers see a plain null; ConvertValue maps it back.
                values[col.ColumnName] = val is DBNull ? null : val;
            }
            serializableDataTable.Data.Add(values);
        }
        return serializableDataTable;
    }

    /// <summary>Convert DataRow item value to type</summary>
    /// <param name="item">KeyValuePair</param>
    /// <param name="type">Type</param>
    /// <returns>Converted value</returns>
    private static object ConvertValue(KeyValuePair<string, object> item, Type? type)
    {
        if (item.Value == null)
        {
            return DBNull.Value;
        }

        if (type == null)
        {
            return item.Value;
        }

        // Optional GUID fast-path
        if (type == typeof(Guid) || type == typeof(Guid?))
        {
            // Guids read back as text are parsed here, because Convert.ChangeType has no
            // string-to-Guid conversion; text that fails to parse falls through to ChangeType.
            if (Guid.TryParse(item.Value.ToString(), out var g))
                return g; // returns a real Guid instance
        }

        // For example, a long 42 from a deserializer going into an Int32 column becomes int 42;
        // values that cannot be converted throw.
        return Convert.ChangeType(item.Value, type);
    }
}

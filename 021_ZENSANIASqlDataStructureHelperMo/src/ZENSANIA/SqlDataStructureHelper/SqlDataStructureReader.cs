/*
 * Reads the schema of the dbo tables in a SQL Server database into a DataStructureInfo and
 * compares such a structure with a master copy. The constructor opens one connection that every
 * read method then reuses. GetDataStructure picks the table names by prefix and fills the result
 * in a fixed order: server properties, tables with their columns, primary and foreign keys, then
 * indexes. Key reading looks up the column objects already stored on each table, so it must follow
 * column reading. CompareDatabaseStructures walks only the master structure and sorts each
 * mismatch into DatabaseStructureDifferences lists, splitting some kinds into hard differences and
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using ZENSANIA.SqlDataStructureHelper.Model;

namespace ZENSANIA.SqlDataStructureHelper
{
    /// <summary>
    /// Owns the open SqlConnection, and disposing it closes that connection, after which the read
    /// methods can no longer execute commands. CompareDatabaseStructures works only on the objects
    /// passed to it and needs no connection.
    /// </summary>
    public class SqlDataStructureReader : IDisposable
    {
        /// <summary>
        /// Gets or sets the SQL connection.
        /// </summary>
        /// <value>The SQL connection.</value>
        private SqlConnection SqlConnection { get; set; }

        public const string DefaultMasterDataStructureExportFileName = "MasterDataStructure.dbstr";

        /// <summary>
        /// The connection is opened here and stays open until Dispose. Every reader method uses
        /// it in turn, and each disposes its own reader before the next command runs.
        /// </summary>
        public SqlDataStructureReader(string connectionString)
        {
            // Parsing through SqlConnectionStringBuilder throws on a malformed string before any
            // connection is attempted, and the rebuilt string is what the connection uses.
            var builder = new SqlConnectionStringBuilder(connectionString);
            SqlConnection = new SqlConnection(builder.ConnectionString);
            // Opening here means an unreachable server or rejected login throws from the
            // constructor rather than from a later read.
            SqlConnection.Open();
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public void Dispose() => SqlConnection?.Dispose();

        /// <summary>
        /// Reads all table names.
        /// </summary>
        /// <returns>List&lt;string&gt;.</returns>
        private List<string> ReadAllTableNames()
        {
            var tableNames = new List<string>();
            // Only base tables, no views, in the dbo schema are listed, sorted by name, so the
            // returned list and the Tables built from it come in name order.
            using var sqlTableCommand = new SqlCommand("select TABLE_NAME from INFORMATION_SCHEMA.TABLES where TABLE_TYPE = 'BASE TABLE' and TABLE_SCHEMA = 'dbo' order by TABLE_NAME", SqlConnection);
            using var tableReader = sqlTableCommand.ExecuteReader();
            while (tableReader.Read())
            {
                var tableName = tableReader.GetString(0);
                // Names are kept only when IsNormeRexTable accepts their prefix, so every caller
                // of this method, TableRange.All included, sees that reduced set.
                if (IsNormeRexTable(tableName))
                {
                    tableNames.Add(tableName);
                }
            }
            return tableNames;
        }

        /// <summary>
        /// Gets the data structure.
        /// </summary>
        /// <param name="tableRange">
        /// If TableRange.NormeRexOnly is defined than only data structure of the predefined NormeRex tables are read.
        /// If TableRange.NormeRexAndUserTables is defined than predefined NormeRex tables and user created tables are read.
        /// If TableRange.All is defined than all tables are read.
        /// </param>
        /// <returns>DataStructureInfo.</returns>
        public DataStructureInfo GetDataStructure(TableRange tableRange)
        {
            var databaseStructure = new DataStructureInfo();
            List<string> relevantTableNames;
            // Each case filters the list from ReadAllTableNames further. Example: a table ZTEMP
            // passes IsNormeRexTable through its Z prefix and stays under All, but
            // NormeRexAndUserTables drops it because it lacks Z_, and NormeRexOnly drops both
            // ZTEMP and Z_USER.
            switch (tableRange)
            {
                case TableRange.NormeRexOnly:
                    relevantTableNames = ReadAllTableNames()
                        .Where(x => x.StartsWith("FO_") || x.StartsWith("KONFIG_") || x.StartsWith("STAMM_") ||
                                    x.StartsWith("SYS_")).ToList();
                    break;
                case TableRange.NormeRexAndUserTables:
                    relevantTableNames = ReadAllTableNames()
                        .Where(x => x.StartsWith("FO_") || x.StartsWith("KONFIG_") || x.StartsWith("STAMM_") ||
                                    x.StartsWith("SYS_") ||
                                    x.StartsWith("Z_")).ToList();
                    break;
                case TableRange.All:
                    relevantTableNames = ReadAllTableNames();
                    break;
                default:
                    // An undefined enum value, such as an integer cast to TableRange, ends here
                    // before any query runs.
                    throw new ArgumentOutOfRangeException(nameof(tableRange), tableRange, null);
            }

            // The order of the following calls matters. Key and index reading look up tables in
            // databaseStructure.Tables, and key reading also looks up columns, so both need
            // ReadTablesAndColumns to have run first; without the tables no keys or indexes are
            // attached.
            ReadDatabaseProperties(databaseStructure);

            ReadTablesAndColumns(relevantTableNames, databaseStructure);

            ReadPrimaryAndForeignKeys(relevantTableNames, databaseStructure);

            ReadIndexes(relevantTableNames, databaseStructure);
            return databaseStructure;
        }

        /// <summary>
        /// Compares the database table structures.
        /// </summary>
        /// <param name="databaseStructure">The database structure.</param>
        /// <param name="masterDatabaseStructure">The master database structure.</param>
        /// <returns>CheckDatabaseStructureResult.</returns>
        public CheckDatabaseStructureResult CompareDatabaseStructures(DataStructureInfo databaseStructure, DataStructureInfo masterDatabaseStructure)
        {
            // All mismatches collect in this one object, and a structure identical to the master
            // leaves every list empty.
            var differences = new DatabaseStructureDifferences();

            // The server properties that ReadDatabaseProperties reads are compared first.
            var masterProperties = masterDatabaseStructure.DatabaseProperties;
            var properties = databaseStructure.DatabaseProperties;
            // Collation is compared as an ordinal, case-sensitive string, and the numeric
            // properties are turned into strings only for the report.
            if (masterProperties.Collation != properties.Collation) differences.DifferingDatabaseProperties.Add(new DataBasePropertyInfo(nameof(properties.Collation), masterProperties.Collation, properties.Collation));
            if (masterProperties.CollationId != properties.CollationId) differences.DifferingDatabaseProperties.Add(new DataBasePropertyInfo(nameof(properties.CollationId), masterProperties.CollationId.ToString(), properties.CollationId.ToString()));
            if (masterProperties.FilestreamConfiguredLevel != properties.FilestreamConfiguredLevel) differences.DifferingDatabaseProperties.Add(new DataBasePropertyInfo(nameof(properties.FilestreamConfiguredLevel), masterProperties.FilestreamConfiguredLevel.ToString(), properties.FilestreamConfiguredLevel.ToString()));

            // Check for missing tables and missing columns for tables that are in both database structures
            masterDatabaseStructure.Tables.ForEach(masterTable =>
            {
                // Tables marked by MarkTableObjectsAsIgnored are left out of the comparison.
                if (masterTable.Ignore) return;
                // Matching is by exact, case-sensitive name, and only master tables are walked, so
                // a table that exists only in the checked database is never reported.
                var table = databaseStructure.Tables.FirstOrDefault(t => t.Name == masterTable.Name);
                if (table == null)
                {
                    // A missing table is recorded whole, and its columns, keys and indexes are not
                    // listed separately.
                    differences.MissingTables.Add(masterTable);
                }
                else
                {
                    masterTable.Columns.ForEach(masterColumn =>
                    {
                        // Columns are also matched by case-sensitive name, and extra columns in
                        // the checked table go unreported.
                        var column = table.Columns.FirstOrDefault(c => c.Name == masterColumn.Name);
                        if (column == null)
                        {
                            differences.MissingColumns.Add(new SqlFieldInfo(masterTable, masterColumn));
                        }
                        else
                        {
                            // The type name is compared ignoring case, so NVARCHAR and nvarchar
                            // count as equal.
                            if (!masterColumn.DataType.Equals(column.DataType, StringComparison.InvariantCultureIgnoreCase))
                            {
                                differences.DifferingColumnDataTypes.Add(new SqlFieldsInfo(masterTable, masterColumn, column));
                            }

                            if (masterColumn.CharacterMaximumLength != column.CharacterMaximumLength)
                            {
                                // A longer checked column, or one reported as -1 (the value
                                // INFORMATION_SCHEMA uses for max types), is only a warning, and a
                                // shorter one is a hard difference. Example: master 50 with
                                // checked 100 gives a warning, and master 100 with checked 50
                                // gives DifferingColumMaximumLength. Two non-character columns
                                // both carry 0 from ReadTablesAndColumns and compare equal.
                                if (column.CharacterMaximumLength > masterColumn.CharacterMaximumLength || column.CharacterMaximumLength == -1)
                                { 
                                    differences.DifferingColumMaximumLengthWarnings.Add(new SqlFieldsInfo(masterTable, masterColumn, column));
                                }
                                else
                                {
                                    differences.DifferingColumMaximumLength.Add(new SqlFieldsInfo(masterTable, masterColumn, column));
                                }
                            }

                            if (masterColumn.NumericPrecision != column.NumericPrecision)
                            {
                                // Same rule as for length: more precision in the checked column
                                // warns, and less is a difference. Example: master decimal(10,2)
                                // against checked decimal(18,2) gives a warning, and against
                                // decimal(8,2) a difference.
                                if (column.NumericPrecision > masterColumn.NumericPrecision)
                                {
                                    differences.DifferingNumericPrecisionWarnings.Add(new SqlFieldsInfo(masterTable, masterColumn, column));
                                }
                                else
                                { 
                                    differences.DifferingNumericPrecision.Add(new SqlFieldsInfo(masterTable, masterColumn, column));
                                }
                            }

                            if (masterColumn.NumericScale != column.NumericScale)
                            { 
                                // Scale has no warning tier, so any change, up or down, is a hard
                                // difference.
                                differences.DifferingNumericScale.Add(new SqlFieldsInfo(masterTable, masterColumn, column));
                            }

                            if (masterColumn.IsNullable != column.IsNullable)
                            {
                                differences.DifferingNullable.Add(new SqlFieldsInfo(masterTable, masterColumn, column));
                            }

                            // Defaults are compared as raw text with ordinal equality, so the same
                            // expression written with other parentheses or casing counts as a
                            // change.
                            if (masterColumn.Default != column.Default)
                            {
                                // Because && binds tighter than ||, this reads as (checked uses
                                // newsequentialid() and master uses newid()) or master has no
                                // default. Example: master (newid()) with checked
                                // (newsequentialid()) warns, and master empty with checked ((0))
                                // warns. Master ((0)) with checked empty is a hard difference.
                                if (column.Default != null && column.Default.Contains("newsequentialid()") &&
                                    masterColumn.Default != null && masterColumn.Default.Contains("newid()") || string.IsNullOrEmpty(masterColumn.Default))
                                {
                                    differences.DifferingDefaultWarnings.Add(new SqlFieldsInfo(masterTable, masterColumn, column));
                                }
                                else
                                {
                                    differences.DifferingDefault.Add(new SqlFieldsInfo(masterTable, masterColumn, column));
                                }
                            }
                        }
                    });

                    masterTable.PrimaryKeys.ForEach(masterPk =>
                    {
                        // PrimaryKeys holds column objects, so this matches by column name. Only
                        // master key columns absent from the checked table are reported, not extra
                        // ones.
                        var pk = table.PrimaryKeys.FirstOrDefault(p => p.Name == masterPk.Name);
                        if (pk == null)
                        {
                            differences.MissingPrimaryKeys.Add(new SqlFieldInfo(masterTable, masterPk));
                        }
                    });

                    // ReadPrimaryAndForeignKeys stores each foreign key on the referenced table,
                    // so this checks, by constraint name, the keys that point to this table. A
                    // two-column key has two entries with one name, so if it is missing it is
                    // reported twice.
                    masterTable.ForeignKeys.ForEach(masterFk =>
                    {
                        var fk = table.ForeignKeys.FirstOrDefault(f => f.Name == masterFk.Name);
                        if (fk == null)
                        {
                            differences.MissingForeignKeys.Add(new SqlForeignKeyInfo(masterTable, masterFk));
                        }
                    });

                    masterTable.Indexes.ForEach(masterIndex =>
                    {
                        // Only indexes named in the master are checked, and extra indexes in the
                        // checked table are not reported.
                        var index = table.Indexes.FirstOrDefault(i => i.Name == masterIndex.Name);
                        if (index == null)
                        {
                            differences.MissingIndexes.Add(new SqlIndexInfo(masterTable, masterIndex));
                        }
                        else
                        {
                            // ReadIndexes stores an empty string for unfiltered indexes, so two
                            // unfiltered indexes compare equal.
                            if (masterIndex.FilterDefinition != index.FilterDefinition)
                            {
                                differences.DifferingIndexFilterDefinition.Add(new SqlIndexesInfo(masterTable, masterIndex, index));
                            }

                            if (masterIndex.IndexType != index.IndexType)
                            {
                                differences.DifferingIndexType.Add(new SqlIndexesInfo(masterTable, masterIndex, index));
                            }

                            if (masterIndex.IsUnique != index.IsUnique)
                            {
                                differences.DifferingIndexUnique.Add(new SqlIndexesInfo(masterTable, masterIndex, index));
                            }

                            masterIndex.Keys.ForEach(masterKey =>
                            {
                                var key = index.Keys.FirstOrDefault(k => k.Name == masterKey.Name);
                                if (key == null)
                                {
                                    differences.MissingIndexKeys.Add(new SqlIndexKeyInfo(masterTable, masterIndex, masterKey, null, null));
                                }
                                else
                                {
                                    // Sort direction is compared only for key columns present in
                                    // both indexes.
                                    if (masterKey.IsDescending != key.IsDescending)
                                    {
                                        differences.DifferingIndexKeyIsDescending.Add(new SqlIndexKeyInfo(masterTable, masterIndex, masterKey, index, key));
                                    }
                                }
                            });

                            // Key order is checked separately by joining the names with '|'.
                            // Example: master keys A, B give A|B and checked keys B, A give B|A,
                            // so the index lands in DifferingIndexKeyOrder although no key is
                            // missing. A missing key also changes the string and is therefore
                            // reported in both lists.
                            var keyNamesOrder = string.Join('|', masterIndex.Keys.Select(x => x.Name).ToList());
                            var ocheckKeyNamesOrder = string.Join('|', index.Keys.Select(x => x.Name).ToList());

                            // The joined names are compared ignoring case, so only a change of
                            // position or name counts.
                            if (!keyNamesOrder.Equals(ocheckKeyNamesOrder, StringComparison.InvariantCultureIgnoreCase))
                            {
                                differences.DifferingIndexKeyOrder.Add(new SqlIndexOrderInfo(masterTable, masterIndex, keyNamesOrder, index, ocheckKeyNamesOrder));
                            }
                        }
                    });
                }
            });

            // This method always reports that a master structure exists, because one was passed
            // in.
            return new CheckDatabaseStructureResult
            {
                Differences = differences,
                MasterDataStructureExists = true
            };
        }

        /// <summary>
        /// Reads one row of server-level settings; SERVERPROPERTY describes the SQL Server
        /// instance, not the individual database. If no row comes back, DatabaseProperties keeps
        /// the values it already had.
        /// </summary>
        public void ReadDatabaseProperties(DataStructureInfo dataStructureInfo)
        {
            const string sqlIndexQuery = @"select SERVERPROPERTY('Collation') as Collation, SERVERPROPERTY('CollationID') as CollationID, SERVERPROPERTY('FilestreamConfiguredLevel') as FilestreamConfiguredLevel";
            using var sqlIndexCommand = new SqlCommand(sqlIndexQuery, SqlConnection);
            using var indexReader = sqlIndexCommand.ExecuteReader();
            if (indexReader.Read())
            {
                dataStructureInfo.DatabaseProperties.Collation = indexReader.GetString(0);
                // SERVERPROPERTY returns sql_variant, so GetInt32 depends on the underlying value
                // being an int.
                dataStructureInfo.DatabaseProperties.CollationId = indexReader.GetInt32(1);
                dataStructureInfo.DatabaseProperties.FilestreamConfiguredLevel = indexReader.GetInt32(2);
            }

        }

        /// <summary>
        /// Reads the tables and columns.
        /// </summary>
        /// <param name="relevantTableNames">The relevant table names.</param>
        /// <param name="dataStructureInfo">The database structure.</param>
        public void ReadTablesAndColumns(List<string> relevantTableNames, DataStructureInfo dataStructureInfo)
        {
            // An entry is created for every relevant name before any column is read, so a table
            // with no rows in the column query still appears, with no columns.
            relevantTableNames.ForEach(x =>
            {
                dataStructureInfo.Tables.Add(new SqlTableInfo(x));
            });

            // Now read columns of relevant tables
            const string sqlColumnsQuery = @"select TABLE_NAME, COLUMN_NAME, COLUMN_DEFAULT, IS_NULLABLE, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE from INFORMATION_SCHEMA.COLUMNS where TABLE_SCHEMA='dbo' order by TABLE_NAME, ORDINAL_POSITION";
            // One query fetches every dbo column at once, and ordering by TABLE_NAME then
            // ORDINAL_POSITION appends each table's columns in their declared order.
            using var sqlColumnsCommand = new SqlCommand(sqlColumnsQuery, SqlConnection);
            using var columnReader = sqlColumnsCommand.ExecuteReader();
            while (columnReader.Read())
            {
                var tableName = columnReader.GetString(0);
                // Rows for tables outside the list are skipped. The check is case-sensitive
                // List.Contains, while the table lookup below ignores case.
                if (relevantTableNames.Contains(tableName))
                {
                    var table = dataStructureInfo.Tables.FirstOrDefault(item => item.Name.Equals(tableName, StringComparison.InvariantCultureIgnoreCase));
                    if (table != null)
                    {
                        // Reader indexes follow the select list: 1 name, 2 default, 3 nullable, 4
                        // type, 5 length, 6 precision, 7 scale. NULLs become an empty string or 0,
                        // so varchar(50) gets length 50, precision 0 and scale 0, and int gets
                        // length 0, precision 10 and scale 0. NUMERIC_PRECISION is a tinyint in
                        // INFORMATION_SCHEMA, hence GetByte.
                        var column = new SqlColumn(columnReader.GetString(1), columnReader.GetString(4))
                        {
                            IsNullable = columnReader.GetString(3).Equals("YES", StringComparison.InvariantCultureIgnoreCase),
                            Default = columnReader.IsDBNull(2) ? string.Empty : columnReader.GetString(2),
                            CharacterMaximumLength = columnReader.IsDBNull(5) ? 0 : columnReader.GetInt32(5),
                            NumericPrecision = columnReader.IsDBNull(6) ? 0 : columnReader.GetByte(6),
                            NumericScale = columnReader.IsDBNull(7) ? 0 : columnReader.GetInt32(7)
                        };

                        table.Columns.Add(column);
                    }
                }
            }
        }

        /// <summary>
        /// Case-sensitive prefix test. The last prefix is the single letter Z, so names like ZIP or
        /// ZAHLUNG pass as well as Z_ names.
        /// </summary>
        private bool IsNormeRexTable(string tableName)
        {
            return tableName.StartsWith("FO_") || tableName.StartsWith("KONFIG_") || tableName.StartsWith("STAMM_") || tableName.StartsWith("SYS_") || tableName.StartsWith("Z");
        }

        /// <summary>
        /// Reads the primary and foreign keys.
        /// </summary>
        /// <param name="relevantTableNames">The relevant table names.</param>
        /// <param name="dataStructureInfo">The database structure.</param>
        public void ReadPrimaryAndForeignKeys(List<string> relevantTableNames, DataStructureInfo dataStructureInfo)
        {
            // Now read primary keys of relevant tables
            var sqlPkQuery = @"SELECT INFORMATION_SCHEMA.KEY_COLUMN_USAGE.CONSTRAINT_NAME, INFORMATION_SCHEMA.KEY_COLUMN_USAGE.TABLE_NAME, INFORMATION_SCHEMA.KEY_COLUMN_USAGE.COLUMN_NAME, INFORMATION_SCHEMA.TABLE_CONSTRAINTS.CONSTRAINT_TYPE FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE, INFORMATION_SCHEMA.TABLE_CONSTRAINTS where INFORMATION_SCHEMA.KEY_COLUMN_USAGE.CONSTRAINT_NAME=INFORMATION_SCHEMA.TABLE_CONSTRAINTS.CONSTRAINT_NAME and CONSTRAINT_TYPE='PRIMARY KEY' and INFORMATION_SCHEMA.KEY_COLUMN_USAGE.TABLE_SCHEMA='dbo' and INFORMATION_SCHEMA.TABLE_CONSTRAINTS.TABLE_SCHEMA='dbo'order by INFORMATION_SCHEMA.KEY_COLUMN_USAGE.ORDINAL_POSITION";
            // The primary key query spans all dbo tables and is ordered by ORDINAL_POSITION, so
            // each table's key columns are appended in key order. For example, a key on (A, B)
            // adds A, then B.
            using var sqlPkCommand = new SqlCommand(sqlPkQuery, SqlConnection);
            using var pkReader = sqlPkCommand.ExecuteReader();
            while (pkReader.Read())
            {
                var tableName = pkReader.GetString(1);
                // Rows for tables outside relevantTableNames are skipped. This check is
                // case-sensitive, while the table lookup below ignores case using the current
                // culture.
                if (relevantTableNames.Contains(tableName))
                {
                    var table = dataStructureInfo.Tables.FirstOrDefault(item => item.Name.Equals(tableName, StringComparison.CurrentCultureIgnoreCase));
                    if (table != null)
                    {
                        var columnName = pkReader.GetString(2);
                        if (table != null)
                        {
                            // The stored entry is the same SqlColumn object already in Columns,
                            // found by exact name. If no column matches, FirstOrDefault yields
                            // null and that null is what gets added.
                            table.PrimaryKeys.Add(
                                table.Columns.FirstOrDefault(item => item.Name.Equals(columnName)));
                        }
                    }
                }
            }

            // Now read foreign keys of relevant tables
            var sqlFkQuery = @"SELECT  obj.name AS FK_NAME," + Environment.NewLine +
                             "sch.name AS[schema_name]," + Environment.NewLine +
                             "tab1.name AS[table]," + Environment.NewLine +
                             "col1.name AS[column]," + Environment.NewLine +
                             "tab2.name AS[referenced_table]," + Environment.NewLine +
                             "col2.name AS[referenced_column]," + Environment.NewLine +
                             "tab3.delete_referential_action AS [ACTION]," + Environment.NewLine +
                             "tab3.delete_referential_action_desc AS[ACTIONDESC]," + Environment.NewLine +
                             "col1.is_nullable AS [ISNULLABLE]" + Environment.NewLine +
                             "FROM sys.foreign_key_columns fkc" + Environment.NewLine +
                             "INNER JOIN sys.objects obj" + Environment.NewLine +
                             "ON obj.object_id = fkc.constraint_object_id" + Environment.NewLine +
                             "INNER JOIN sys.tables tab1" + Environment.NewLine +
                             "ON tab1.object_id = fkc.parent_object_id" + Environment.NewLine +
                             "INNER JOIN sys.schemas sch" + Environment.NewLine +
                             "ON tab1.schema_id = sch.schema_id" + Environment.NewLine +
                             "INNER JOIN sys.columns col1" + Environment.NewLine +
                             "ON col1.column_id = parent_column_id AND col1.object_id = tab1.object_id" + Environment.NewLine +
                             "INNER JOIN sys.tables tab2" + Environment.NewLine +
                             "ON tab2.object_id = fkc.referenced_object_id" + Environment.NewLine +
                             "INNER JOIN sys.columns col2" + Environment.NewLine +
                             "ON col2.column_id = referenced_column_id AND col2.object_id = tab2.object_id" + Environment.NewLine +
                             "INNER JOIN sys.foreign_keys tab3" + Environment.NewLine +
                             "ON tab3.object_id = obj.object_id" + Environment.NewLine +
                             "order by FK_NAME, tab1.name, col1.name";
            // Returns one row per column pair of each foreign key in the database, ordered by key
            // name, table and column. The values used are 0 key name, 2 table, 3 column, 4
            // referenced table, 5 referenced column, 6 delete action code and 8 nullability of the
            // referencing column.
            using var sqlFkCommand = new SqlCommand(sqlFkQuery, SqlConnection);
            using var fkReader = sqlFkCommand.ExecuteReader();
            while (fkReader.Read())
            {
                // Both tables and both columns must already be in dataStructureInfo. A key with
                // either side outside the relevant tables, or with columns that were not read, is
                // dropped. Table names match ignoring case and column names exactly, and schema is
                // not used in the match.
                var table = dataStructureInfo.Tables.FirstOrDefault(item => item.Name.Equals(fkReader.GetString(2), StringComparison.CurrentCultureIgnoreCase));
                var column = table?.Columns.FirstOrDefault(item => item.Name.Equals(fkReader.GetString(3)));
                var referencedTable = dataStructureInfo.Tables.FirstOrDefault(item => item.Name.Equals(fkReader.GetString(4), StringComparison.CurrentCultureIgnoreCase));
                var referencedColumn = referencedTable?.Columns.FirstOrDefault(item => item.Name.Equals(fkReader.GetString(5)));
                if (table != null && referencedTable != null && column != null && referencedColumn != null)
                {
                    // A key over two columns yields two SqlForeignKey entries with the same Name,
                    // one per column pair. The delete action code is cast directly to the enum.
                    var foreignKey = new SqlForeignKey
                    {
                        Name = fkReader.GetString(0),
                        Table = table,
                        Column = column,
                        ReferencedTable = referencedTable,
                        ReferencedColumn = referencedColumn,
                        DeleteReferentialAction = (DeleteReferentialAction)fkReader.GetByte(6),
                        IsNullable = fkReader.GetBoolean(8),
                    };
                    // The key is attached to the referenced table, not to the table that declares
                    // it, and CompareDatabaseStructures compares each table's list on that basis.
                    referencedTable.ForeignKeys.Add(foreignKey);
                }
            }
        }

        /// <summary>
        /// Reads the indexes.
        /// </summary>
        /// <param name="relevantTableNames">The relevant table names.</param>
        /// <param name="dataStructureInfo">The database structure.</param>
        public void ReadIndexes(List<string> relevantTableNames, DataStructureInfo dataStructureInfo)
        {
            // Now read indexes of relevant tables
            var sqlIndexQuery = @"SELECT schema_name(schema_id) as SchemaName, OBJECT_NAME(si.object_id) as TableName, si.name as IndexName, " + Environment.NewLine +
                                "--(CASE is_primary_key WHEN 1 THEN 'PK' ELSE '' END) as PK," + Environment.NewLine +
                                "is_unique," + Environment.NewLine +
                                "si.type, --1 = clustered, 3 = xml, sonst basic" + Environment.NewLine +
                                "filter_definition," + Environment.NewLine +
                                "INDEX_COL(schema_name(schema_id) + '.' + OBJECT_NAME(si.object_id), index_id, 1) as Key1," + Environment.NewLine +
                                "INDEXKEY_PROPERTY(si.object_id, index_id, 1, 'IsDescending') as descending1," + Environment.NewLine +
                                "INDEX_COL(schema_name(schema_id) + '.' + OBJECT_NAME(si.object_id), index_id, 2) as Key2," + Environment.NewLine +
                                "INDEXKEY_PROPERTY(si.object_id, index_id, 2, 'IsDescending') as descending2," + Environment.NewLine +
                                "INDEX_COL(schema_name(schema_id) + '.' + OBJECT_NAME(si.object_id), index_id, 3) as Key3," + Environment.NewLine +
                                "INDEXKEY_PROPERTY(si.object_id, index_id, 3, 'IsDescending') as descending3," + Environment.NewLine +
                                "INDEX_COL(schema_name(schema_id) + '.' + OBJECT_NAME(si.object_id), index_id, 4) as Key4," + Environment.NewLine +
                                "INDEXKEY_PROPERTY(si.object_id, index_id, 4, 'IsDescending') as descending4," + Environment.NewLine +
                                "INDEX_COL(schema_name(schema_id) + '.' + OBJECT_NAME(si.object_id), index_id, 5) as Key5," + Environment.NewLine +
                                "INDEXKEY_PROPERTY(si.object_id, index_id, 5, 'IsDescending') as descending5," + Environment.NewLine +
                                "INDEX_COL(schema_name(schema_id) + '.' + OBJECT_NAME(si.object_id), index_id, 6) as Key6," + Environment.NewLine +
                                "INDEXKEY_PROPERTY(si.object_id, index_id, 6, 'IsDescending') as descending6" + Environment.NewLine +
                                "FROM sys.indexes as si" + Environment.NewLine +
                                "LEFT JOIN sys.objects as so on so.object_id = si.object_id" + Environment.NewLine +
                                "WHERE index_id> 0-- omit the default heap and OBJECTPROPERTY(si.object_id, 'IsMsShipped') = 0-- omit system tables" + Environment.NewLine +
                                "and not(schema_name(schema_id) = 'dbo' and OBJECT_NAME(si.object_id) = 'sysdiagrams')-- omit sysdiagrams" + Environment.NewLine +
                                "and (schema_name(schema_id) = 'dbo')" + Environment.NewLine +
                                "and is_primary_key = 0 ORDER BY SchemaName,TableName,IndexName";
            // The SQL text is built part by part, and the Environment.NewLine after each part is
            // what ends the -- comments inside it; joining the parts without it would comment out
            // the rest of the query. Heaps (index_id > 0), sysdiagrams and primary key indexes are
            // left out.
            using var sqlIndexCommand = new SqlCommand(sqlIndexQuery, SqlConnection);
            using var indexReader = sqlIndexCommand.ExecuteReader();
            while (indexReader.Read())
            {
                var tableName = indexReader.GetString(1);
                // OBJECT_NAME gives the table name, which is filtered case-sensitively against the
                // relevant names.
                if (relevantTableNames.Contains(tableName))
                {
                    var table = dataStructureInfo.Tables.FirstOrDefault(item => item.Name.Equals(tableName, StringComparison.InvariantCultureIgnoreCase));
                    if (table != null)
                    {
                        var indexName = indexReader.GetString(2);
                        // Reuses an index of the same name, ignoring case, or adds a new one. The
                        // object returned by Indexes.Add becomes index, so the fields below are
                        // set in both cases.
                        var index = table.Indexes.FirstOrDefault(item => item.Name.Equals(indexName, StringComparison.InvariantCultureIgnoreCase)) ?? table.Indexes.Add(new SqlIndex(indexName));
                        index.IsUnique = (bool)indexReader["is_unique"];
                        var indexType = indexReader.GetByte(4);
                        // sys.indexes type codes 1 (clustered) and 3 (XML) map directly, and every
                        // other code, for example 2 (nonclustered), becomes Basic.
                        switch (indexType)
                        {
                            case 1:
                                index.IndexType = IndexType.Clusted;
                                break;
                            case 3:
                                index.IndexType = IndexType.Xml;
                                break;
                            default:
                                index.IndexType = IndexType.Basic;
                                break;
                        }

                        index.FilterDefinition = indexReader.IsDBNull(5) ? string.Empty : indexReader.GetString(5);
                        // Reader columns 6 to 17 hold six key and direction pairs, so i takes 6,
                        // 8, 10, 12, 14 and 16 and reads i and i+1; keys past the sixth are not
                        // read. INDEX_COL returns NULL past the last key, so a two-key index adds
                        // just two SqlKey entries, in position order.
                        for (int i = 6; i < 17; i += 2)
                        {
                            var indexKey = indexReader.IsDBNull(i) ? string.Empty : indexReader.GetString(i);
                            // INDEXKEY_PROPERTY gives 1 for descending, 0 for ascending and NULL
                            // when there is no key at that position, and only 1 counts as
                            // descending.
                            var indexKeyIsDescending = !indexReader.IsDBNull(i + 1) && indexReader.GetInt32(i + 1) == 1;
                            if (!string.IsNullOrEmpty(indexKey))
                            {
                                index.Keys.Add(new SqlKey(indexKey) { IsDescending = indexKeyIsDescending });
                            }
                        }
                    }
                }
            }
        }
    }
}

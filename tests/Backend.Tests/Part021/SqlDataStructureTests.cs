/*
 * Tests comparing a database structure against a master structure, and writing a structure to a
 * file and reading it back. Structure builds a customer table with an ID key, a nullable NAME
 * column, a two-key index and a foreign key from an order table. The name length, ID default and
 * index direction are parameters, so two calls differ only where a test changes them. The
 * comparison runs on a reader built without its constructor, and the protocol text groups
 * differences by kind, errors first and warnings after a banner.
 */
using System.Runtime.CompilerServices;
using ZENSANIA.SqlDataStructureHelper;
using ZENSANIA.SqlDataStructureHelper.Helpers;
using ZENSANIA.SqlDataStructureHelper.Model;

namespace Backend.Tests.Part021
{
    public class SqlDataStructureTests
    {
        private static DataStructureInfo Structure(int nameLength, string defaultValue, bool descending)
        {
            var structure = new DataStructureInfo();
            structure.DatabaseProperties.Collation = "Latin1_General_CI_AS";
            var customer = new SqlTableInfo("STAMM_KUNDE");
            var id = new SqlColumn("ID", "uniqueidentifier") { Default = defaultValue };
            customer.Columns.Add(id);
            customer.Columns.Add(new SqlColumn("NAME", "nvarchar") { CharacterMaximumLength = nameLength, IsNullable = true });
            customer.PrimaryKeys.Add(id);
            // Indexes.Add returns the added index, so its keys can be appended to it directly.
            var index = customer.Indexes.Add(new SqlIndex("IX_NAME") { FilterDefinition = string.Empty });
            index.Keys.Add(new SqlKey("NAME") { IsDescending = descending });
            index.Keys.Add(new SqlKey("ID"));
            var order = new SqlTableInfo("FO_AUFTRAG");
            order.Columns.Add(new SqlColumn("KUNDE_ID", "uniqueidentifier"));
            structure.Tables.Add(customer);
            structure.Tables.Add(order);
            // The key is stored on the customer table but runs from the order table's KUNDE_ID to
            // the customer ID. Removing the order table or clearing ForeignKeys therefore both
            // show up as differences.
            customer.ForeignKeys.Add(new SqlForeignKey { Name = "FK_AUFTRAG_KUNDE", Table = order, Column = order.Columns[0], ReferencedTable = customer, ReferencedColumn = id });
            return structure;
        }

        // The reader opens its SQL Server connection in the constructor; comparing needs none.
        private static SqlDataStructureReader Reader() => (SqlDataStructureReader)RuntimeHelpers.GetUninitializedObject(typeof(SqlDataStructureReader));

        [Fact]
        public void Compare_reports_differences_and_protocol_lists_errors_before_warnings()
        {
            var master = Structure(50, "(newid())", false);
            // Current differs from master by a shorter NAME (40 instead of 50), another ID default
            // and a descending NAME key. The following lines add a collation change, a missing
            // table, a non-nullable NAME and no foreign keys.
            var current = Structure(40, "(newsequentialid())", true);
            current.DatabaseProperties.Collation = "SQL_Latin1_General_CP1_CI_AS";
            current.Tables.RemoveAt(1);
            current.Tables[0].Columns[1].IsNullable = false;
            current.Tables[0].ForeignKeys.Clear();

            // Current comes first and master second, and each message states the master value as
            // what it should be, then the current value.
            var result = Reader().CompareDatabaseStructures(current, master);
            string protocol = DatabaseStructureDifferencesHelper.GenerateProtocol(result.Differences);

            Assert.False(result.AreIdentical);
            // The default-value difference is listed only as a warning, below the banner that
            // closes the error groups.
            Assert.Equal(
                "Differing database properties:\nCollation should be Latin1_General_CI_AS (current is SQL_Latin1_General_CP1_CI_AS)\n\n" +
                "Missing tables:\nFO_AUFTRAG\n\n" +
                "Differing column maximum lengths (length is insufficient):\nSTAMM_KUNDE.NAME field length should be 50 (current is 40)\n\n" +
                "Differing nullable properties:\nSTAMM_KUNDE.NAME should be nullable (current is not nullable)\n\n" +
                "Missing foreign keys:\nSTAMM_KUNDE.FK_AUFTRAG_KUNDE\n\n" +
                "Differing index key is descending properties:\nSTAMM_KUNDE.IX_NAME key NAME should not be descending (current is descending)\n\n" +
                "\n" + new string('#', 95) + "\nWarnings: The following differences are only warnings and do not necessarily indicate an error.\n" + new string('#', 95) + "\n\n" +
                "Differing default values (default is more convenient than expected):\nSTAMM_KUNDE.ID default value should be (newid()) (current is (newsequentialid()))\n\n",
                protocol.Replace("\r\n", "\n"));

            // Here the first structure has a (newid()) default and the master an empty one. The
            // structures still count as identical, but the comparison yields one default warning.
            var identical = Reader().CompareDatabaseStructures(master, Structure(50, "", false));
            Assert.True(identical.AreIdentical);
            Assert.Single(identical.Differences.DifferingDefaultWarnings);

            // Marking a table ignored matches its name regardless of case and takes it out of the
            // missing-table check.
            master.MarkTableObjectsAsIgnored("fo_auftrag", true);
            Assert.Empty(Reader().CompareDatabaseStructures(current, master).Differences.MissingTables);
        }

        [Fact]
        public void Dbstr_file_round_trips_with_the_same_hash()
        {
            var structure = Structure(50, "(newid())", false);
            // A fresh folder under the temp path lets the default file name be used without
            // clashing with other runs.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), SqlDataStructureReader.DefaultMasterDataStructureExportFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            try
            {
                var bytes = DataStructureSerializer.Serialize(structure);
                Assert.True(bytes.Successful, bytes.DetailedMessage);
                File.WriteAllBytes(path, bytes.Value);

                var read = DataStructureSerializer.Deserialize(File.ReadAllBytes(path));

                Assert.True(read.Successful, read.DetailedMessage);
                // The hash is 32 lowercase hex characters and matches for the structure read back,
                // while changing only the name length from 50 to 51 changes it.
                Assert.Equal(structure.CalculateHashCode(), read.Value.CalculateHashCode());
                Assert.Matches("^[0-9a-f]{32}$", read.Value.CalculateHashCode());
                Assert.NotEqual(structure.CalculateHashCode(), Structure(51, "(newid())", false).CalculateHashCode());
                // After reading, the foreign key's Table is the same object as the table in the
                // list, so references between objects are rebuilt.
                Assert.Same(read.Value.Tables[1], read.Value.Tables[0].ForeignKeys[0].Table);
                Assert.True(Reader().CompareDatabaseStructures(read.Value, structure).AreIdentical);

                // Bytes that are not a serialised structure give a failed result, not an
                // exception.
                Assert.False(DataStructureSerializer.Deserialize("no structure"u8.ToArray()).Successful);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }
    }
}

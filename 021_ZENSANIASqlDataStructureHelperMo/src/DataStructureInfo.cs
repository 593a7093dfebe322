/*
 * Describes a database's structure as serializable data: database properties plus tables with
 * their columns, keys and indexes. ToString renders the tables as text, and CalculateHashCode
 * hashes that text so two structures can be compared by a short string. MarkTableObjectsAsIgnored
 * flags a single table by name.
 */
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, DataContract]
    [KnownType(typeof(SqlTables))]
    public class DataStructureInfo
    {
        [DataMember]
        public DatabaseProperties DatabaseProperties { get; set; } = new DatabaseProperties();

        public DataStructureInfo()
        {
            Tables = new SqlTables();
        }

        [DataMember]
        public SqlTables Tables { get; set; }

        public override string ToString()
        {
            string comma = ",";
            var sb = new StringBuilder();
            // Tables, columns, keys and indexes are written in list order, so the same structure
            // listed in a different order yields different text and a different hash. Database
            // properties, numeric precision and scale, filter definitions and Ignore are not
            // written.
            Tables.ForEach(table => {
                sb.AppendLine($"Name: {table.Name}");
                sb.Append("Columns:");
                table.Columns.ForEach(column => sb.AppendLine($"Name: {column.Name}, Length: {column.CharacterMaximumLength}, DataType: {column.DataType}, Default: {column.Default}, IsNullable: {AsString(column.IsNullable)}"));
                sb.AppendLine($"PrimaryKeys: {string.Join(comma, table.PrimaryKeys.Select(primaryKey => primaryKey.Name).ToList())}");
                sb.AppendLine($"ForeignKeys: {string.Join(comma, table.ForeignKeys.Select(foreignKey => foreignKey.Name).ToList())}");
                var indexes = new List<string>();
                table.Indexes.ForEach(index => {
                    var keys = new List<string>();
                    index.Keys.ForEach(key => {
                        keys.Add($"Name: {key.Name}, IsDescending: {key.IsDescending}");
                    });
                    indexes.Add($"Name: {index.Name}, Type: {index.IndexType}, Keys: {string.Join(comma, keys)}, IsUnique: {index.IsUnique}");
                });
                sb.AppendLine($"Indexes: {string.Join(comma, indexes)}");
            });

            return sb.ToString();
        }

        public string CalculateHashCode()
        {
            // Computes MD5 over the UTF-8 bytes of ToString. BitConverter gives text like
            // "AB-0F-…"; the dashes are removed and the letters lowered, leaving 32 hex characters
            // such as "ab0f…".
            return BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(ToString()))).Replace("-", "").ToLower();
        }


        public void MarkTableObjectsAsIgnored(string tableName, bool ignore)
        {
            // Matches names case-insensitively and flags only the first match; an unknown name
            // changes nothing.
            var table = Tables.FirstOrDefault(item => item.Name.Equals(tableName, StringComparison.InvariantCultureIgnoreCase));
            if (table != null)
            {
                table.Ignore = ignore;
            }
        }

        internal static string AsString(bool value)
        {
            return value ? "1" : "0";
        }
    }
}

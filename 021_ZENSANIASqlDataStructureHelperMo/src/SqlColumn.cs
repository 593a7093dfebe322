/*
 * Describes one table column (name, type, length, precision, scale, nullability and default) and
 * derives SQL type text from these values.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, DataContract]
    public class SqlColumn
    {
        public SqlColumn(string name, string dataType)
        {
            Name = name;
            DataType = dataType;
        }

        public override string ToString()
        {
            return Name + " (data type: " + DataType + ")";
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Default { get; set; }

        public string DefaultWithoutBrackets
        {
            get
            {
                if (!string.IsNullOrEmpty(Default))
                {
                    // Removes the first and last character: "(0)" becomes "0" and "((0))" becomes
                    // "(0)". A one-character default would throw, so a non-empty default needs at
                    // least two characters.
                    return Default!.Remove(Default.Length - 1, 1).Remove(0, 1);
                }
                return null;
            }
        }

        [DataMember]
        public bool IsNullable { get; set; }

        [DataMember]
        public string DataType { get; set; }

        [DataMember]
        public int CharacterMaximumLength { get; set; }


        [DataMember]
        public string DataTypeCreationString
        {
            get
            {
                var dataType = DataType.ToLower();

                // Compares in lower case but keeps DataType's own casing in the output. For
                // example, nvarchar with length -1 gives "[nvarchar](max)", varchar with 50 gives
                // "[varchar](50)" and int gives "[int]".
                if (dataType is "nchar" or "nvarchar" or "varchar" or "varbinary" or "char")
                {
                    var size = CharacterMaximumLength == -1 ? "max" : CharacterMaximumLength.ToString();
                    return $"[{DataType}]({size})";
                }
                else
                {
                    return "[" + DataType + "]";
                }
            }
        }

        public bool HasMaximumLength(out int length)
        {
            var dataTypesWithMaximumLengths = new List<string>
            {
                "nchar", "nvarchar", "varchar", "char"
            };
            length = CharacterMaximumLength;
            // Matches case-sensitively against four types and excludes varbinary. The length is
            // set even when the result is false.
            return dataTypesWithMaximumLengths.Contains(DataType);
        }

        [DataMember]
        public int NumericPrecision { get; set; }

        [DataMember]
        public int NumericScale { get; set; }
    }
}

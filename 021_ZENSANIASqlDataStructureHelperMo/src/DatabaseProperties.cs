/*
 * Holds database-level settings: the collation name and id, and the filestream configured level.
 */
namespace ZENSANIA.SqlDataStructureHelper.Model
{
    public class DatabaseProperties
    {
        public string Collation { get; set; }

        public int CollationId { get; set; }

        public int FilestreamConfiguredLevel { get; set; }
    }
}

/*
 * Match modes for an exclude string (exact, contains, prefix, suffix or regular expression),
 * stored as fixed numeric values.
 */
namespace SqlServerAndDatabaseHelper.Model
{
    public class Enums
	{
        #region Enums.Nested Types

        public enum ExcludeStringType
        {
            Exact = 10,
            Contains = 20,
            StartsWith = 30,
            EndsWith = 40,
            Regex = 50
        }

        #endregion Enums.Nested Types
    }
}

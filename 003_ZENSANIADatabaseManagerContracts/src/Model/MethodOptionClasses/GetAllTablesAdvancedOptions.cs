/*
 * Two opt-in flags, both false unless set, asking for each table's record count and size.
 */
namespace ZENSANIA.DatabaseManager.Contracts.Model.MethodOptionClasses
{
    public class GetAllTablesAdvancedOptions
    {
        public bool IncludeRecordCount { get; set; }
        public bool IncludeTableSize { get; set; }
    }
}

/*
 * Holds one differing database property: its name, the expected value from the master structure
 * and the current value, all as strings.
 */
namespace ZENSANIA.SqlDataStructureHelper.Model
{
    public class DataBasePropertyInfo
    {
        public DataBasePropertyInfo(string propertyName, string masterValue, string value)
        {
            PropertyName = propertyName;
            MasterValue = masterValue;
            Value = value;
        }
        public string PropertyName { get; set; }

        public string MasterValue { get; set; }

        public string Value { get; set; }
    }
}

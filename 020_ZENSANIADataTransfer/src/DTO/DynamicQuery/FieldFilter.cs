/*
 * Holds only the name of a field.
 */
namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    public class FieldFilter
    {
        public string FieldName { get; set; }
    }
}

/*
 * Query sort directions; no member is zero, so default matches neither.
 */
namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    public enum QuerySortDirection
    {
        Ascending = 1,

        Descending = 2,
    }
}

/*
 * Table selection scopes; numbering starts at 1, so default value 0 matches no member.
 */
namespace ZENSANIA.SqlDataStructureHelper.Model;

public enum TableRange
{
    All = 1,
    NormeRexOnly,
    NormeRexAndUserTables
}

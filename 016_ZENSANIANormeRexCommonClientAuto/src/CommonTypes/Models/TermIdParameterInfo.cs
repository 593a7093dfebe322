namespace ZENSANIA.NormeRex.Common.CommonTypes.Models
{
    /// <summary>
    /// A translatable text: term id with its substitutions.
    /// </summary>
    public class TermIdParameterInfo
    {
    }
}

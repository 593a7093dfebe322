namespace ZENSANIA.NormeRex.Common.CommonTypes.DocumentGeneratorClasses
{
    /// <summary>
    /// Log of a document generation run.
    /// </summary>
    public class GenerationLog
    {
    }
}

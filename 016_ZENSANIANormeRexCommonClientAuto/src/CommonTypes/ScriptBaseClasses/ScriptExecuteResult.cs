namespace ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses
{
    /// <summary>
    /// Result of running a script.
    /// </summary>
    public class ScriptExecuteResult
    {
    }
}

using System;

namespace ZENSANIA.NormeRex.Common.DataTransferObjects
{
    /// <summary>
    /// Marks a type that NormeRex scripts may use, so the script compiler offers it to them.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class IsScriptRelevantAttribute : Attribute
    {
    }
}

using System;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway
{
    /// <summary>
    /// A set of object properties, used as a where clause when objects or documents are read.
    /// </summary>
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class CrmObjectProperties
    {
    }
}

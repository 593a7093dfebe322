using System;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway
{
    /// <summary>
    /// One data object (record) of a CRM system.
    /// </summary>
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class CrmObject
    {
    }
}

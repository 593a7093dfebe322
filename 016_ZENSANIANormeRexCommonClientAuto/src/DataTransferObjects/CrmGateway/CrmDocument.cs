using System;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway
{
    /// <summary>
    /// One document attached to a CRM object.
    /// </summary>
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class CrmDocument
    {
    }
}

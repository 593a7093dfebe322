using System;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway
{
    /// <summary>
    /// The properties a connector needs for a login to its CRM cloud service.
    /// </summary>
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class CrmGatewayLoginProperties
    {
    }
}

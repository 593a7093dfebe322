using System;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway
{
    /// <summary>
    /// One item inserted while the data model of a CRM object is read.
    /// </summary>
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class CrmGatewayImportDataItem
    {
    }
}

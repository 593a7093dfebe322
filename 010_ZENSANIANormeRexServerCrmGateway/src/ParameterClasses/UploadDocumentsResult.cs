/*
 * Reports the outcome of a document upload: a success flag, an optional protocol and the
 * milliseconds elapsed from the caller's start time to construction.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Models;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [IsScriptRelevant]
    [DataContract()]
    [Serializable()]
    public class UploadDocumentsResult
    {
        [DataMember()]
        public int ProcessingTime { get; private set; }

        [DataMember()]
        public CrmGatewayClientProtocol Protocol { get; set; }
        [DataMember()]
        public bool Successful { get; set; }

        public UploadDocumentsResult(DateTime startTime, bool successful, CrmGatewayClientProtocol protocol = null)
        {
            // Rounds to the nearest millisecond, so a start 1.5004 s earlier gives 1500; startTime
            // must be local time, as DateTime.Now is.
            ProcessingTime = Convert.ToInt32((DateTime.Now - startTime).TotalMilliseconds);
            Successful = successful;
            this.Protocol = protocol;
        }
    }
}

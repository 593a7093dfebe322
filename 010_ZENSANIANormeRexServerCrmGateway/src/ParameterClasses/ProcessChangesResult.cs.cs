/*
 * Reports the outcome of processing changes with its own Successful flag, elapsed milliseconds and
 * an optional protocol. It does not derive from CrmGatewayInvocationResult, so it has no error
 * message.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Models;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [System.Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class ProcessChangesResult
    {
        [DataMember]
        public int ProcessingTime { get; private set; }

        [DataMember]
        public CrmGatewayClientProtocol Protocol { get; set; }

        [DataMember]
        public bool Successful { get; set; }

        /// <summary>
        /// Measures ProcessingTime the same way as the base result class, rounding the elapsed
        /// milliseconds from startTime to an int; Protocol is null when none is passed.
        /// </summary>
        public ProcessChangesResult(
            System.DateTime startTime,
            bool successful,
            CrmGatewayClientProtocol protocol = null)
        {
            this.ProcessingTime = System.Convert.ToInt32((System.DateTime.Now - startTime).TotalMilliseconds);
            this.Successful = successful;
            this.Protocol = protocol;
        }

        /// <summary>
        /// Leaves Successful false and ProcessingTime 0.
        /// </summary>
        public ProcessChangesResult()
        {
        }
    }
}

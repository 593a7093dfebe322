/*
 * Base result for the gateway operations. It holds a success flag, an error message that is kept
 * only on failure, and the milliseconds that passed since a start time the caller supplies,
 * measured when the constructor runs.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class CrmGatewayInvocationResult
    {
        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public bool HasErrors { get; set; }

        [DataMember]
        public int ProcessingTime { get; private set; }

        public CrmGatewayInvocationResult(
            bool noErrors,
            DateTime startTime,
            string errorMessage = null)
        {
            // The flag is inverted here, so noErrors true means HasErrors false.
            this.HasErrors = !noErrors;
            if (!noErrors)
            {
                this.ErrorMessage = errorMessage;
            }

            // Convert.ToInt32 rounds to the nearest integer, so 1500.4 ms becomes 1500; an
            // interval longer than int.MaxValue milliseconds throws OverflowException.
            this.ProcessingTime = Convert.ToInt32((DateTime.Now - startTime).TotalMilliseconds);
        }

        /// <summary>
        /// Leaves HasErrors false and ProcessingTime 0.
        /// </summary>
        public CrmGatewayInvocationResult()
        {
        }


        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : "Ok";
        }
    }
}

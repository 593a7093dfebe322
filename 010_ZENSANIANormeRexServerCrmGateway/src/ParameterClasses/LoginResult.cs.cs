/*
 * Holds a login outcome, carrying only the base success flag, error message and processing time.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Interfaces;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class LoginResult : CrmGatewayInvocationResult
    {
        /// <summary>
        /// Failure constructor; the base keeps errorMessage only when noErrors is false.
        /// </summary>
        public LoginResult(
            bool noErrors,
            DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; the result holds nothing beyond the base fields.
        /// </summary>
        public LoginResult(
            ICrmGatewayClient client,
            DateTime startTime) : base(true, startTime)
        {
        }

        /// <summary>
        /// Leaves HasErrors false and ProcessingTime 0.
        /// </summary>
        public LoginResult()
        {
        }
    }
}

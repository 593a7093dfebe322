/*
 * Holds a logout outcome with only the inherited flag, error message and processing time; unlike
 * LoginResult, it has no parameterless constructor.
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
    public class LogoutResult : CrmGatewayInvocationResult
    {
        /// <summary>
        /// Failure constructor; errorMessage is kept only when noErrors is false.
        /// </summary>
        public LogoutResult(
            bool noErrors,
            DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; sets HasErrors to false and measures ProcessingTime from startTime.
        /// </summary>
        public LogoutResult(
            ICrmGatewayClient client,
            DateTime startTime) : base(true, startTime)
        {
        }
    }
}

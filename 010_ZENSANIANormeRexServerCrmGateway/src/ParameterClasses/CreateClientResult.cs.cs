/*
 * Wraps the outcome of loading a gateway client: the created ICrmGatewayClient on success, or the
 * base error state on failure. Unlike the other results it has no serialization attributes.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Interfaces;
using System.Linq;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [IsScriptRelevant]
    public class CreateClientResult : CrmGatewayInvocationResult
    {
        public ICrmGatewayClient Client { get; set; }


        /// <summary>
        /// Used by the catch block in CrmGatewayClientBase.CreateClient; Client stays null.
        /// </summary>
        public CreateClientResult(
            bool noErrors,
            System.DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }


        /// <summary>
        /// Success constructor; stores the client with HasErrors false.
        /// </summary>
        public CreateClientResult(
            ICrmGatewayClient client,
            System.DateTime startTime) : base(true, startTime)
        {
            this.Client = client;
        }


        /// <summary>
        /// Shows the type name after its last dot plus the client's Version; for example, type
        /// Gw.Sample.SampleClient with Version 2.1 gives "SampleClient 2.1". Client must be set on
        /// success.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format(
                    "{0} {1}",
                    this.Client
                        .GetType()
                        .ToString()
                        .Split('.')
                        .Last(),
                    this.Client.Version);
        }
    }
}

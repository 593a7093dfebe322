/*
 * Reply carrying the OperationResultWeb and a nullable instance identifier Guid.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    using System;

    /// <summary>
    /// Unlike its sibling reply classes, it has no parameterless constructor, so callers must pass
    /// a result. InstanceIdentifier stays null when it is omitted.
    /// </summary>
    public class GetInstanceIdentifierReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public Guid? InstanceIdentifier
        {
            get;
            set;
        }

        public GetInstanceIdentifierReturnParameter(OperationResultWeb result, Guid? instanceIdentifier = null)
        {
            OperationResult = result;
            InstanceIdentifier = instanceIdentifier;
        }
    }
}

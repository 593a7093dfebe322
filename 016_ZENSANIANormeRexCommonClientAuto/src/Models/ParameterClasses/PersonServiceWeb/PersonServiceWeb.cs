namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.PersonServiceWeb
{
    public class LoadPersonParameter
    {
        /// <summary>
        /// Database ID of the person to load.
        /// </summary>
        public string PersonId { get; set; }

        /// <summary>
        /// Defaults to Pdf when left unset.
        /// </summary>
        public Enums.DocumentFormat DocumentFormat { get; set; }
    }

    public class LoadPersonReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    /// <summary>
    /// Only the data is passed, so whether the call adds or updates depends on the content.
    /// </summary>
    public class AddOrUpdatePersonParameter
    {
        /// <summary>
        /// Person data as XML string.
        /// </summary>
        public string PersonData { get; set; }
    }

    public class AddOrUpdatePersonReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }
}

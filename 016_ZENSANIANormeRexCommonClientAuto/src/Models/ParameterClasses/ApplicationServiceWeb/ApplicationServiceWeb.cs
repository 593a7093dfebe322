/*
 * Request and result shapes for the application service. Every result implements
 * IReturnParameterBase and carries an OperationResult next to any payload. Several requests have
 * no members and only mark the call.
 */
using System;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    public class GetVersionInformationReturnParameter : IReturnParameterBase
    {
        /// <summary>
        /// Typed as System.Version, so callers can compare versions with its operators instead of
        /// as strings.
        /// </summary>
        public Version VersionNumber { get; set; }

        public OperationResultWeb OperationResult { get; set; }
    }

    /// <summary>
    /// Empty request: closing needs no input beyond the call itself.
    /// </summary>
    public class CloseApplicationParameter
    {
    }

    public class CloseApplicationReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    public class SetApplicationVisibilityParameter
    {
        /// <summary>
        /// Non-nullable, so an unset value is sent as Hidden (0).
        /// </summary>
        public Enums.ApplicationVisibility ApplicationVisibility { get; set; }
    }

    public class SetApplicationVisibilityReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    public class BringToFrontParameter
    {
    }

    public class BringToFrontReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    public class GetEnvironmentInformationParameter
    {
    }

    public class GetEnvironmentInformationReturnParameter : IReturnParameterBase
    {
        /// <summary>
        /// Full path to the folder where NormeRex is installed in.
        /// </summary>
        public string ApplicationFolderPath { get; set; }

        public OperationResultWeb OperationResult { get; set; }
    }

    public class ShowMessageBoxParameter
    {
        public string MessageText { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// Null here, as on Image and DefaultResult, means the caller left that option unset.
        /// </summary>
        public Enums.ShowMessageBoxButton? Button { get; set; }

        public Enums.ShowMessageBoxImage? Image { get; set; }

        public Enums.ShowMessageBoxResult? DefaultResult { get; set; }
    }

    public class ShowMessageBoxReturnParameter : IReturnParameterBase
    {
        /// <summary>
        /// Non-nullable, so a result with no answer reads as None (0).
        /// </summary>
        public Enums.ShowMessageBoxResult Result { get; set; }

        public OperationResultWeb OperationResult { get; set; }
    }
}

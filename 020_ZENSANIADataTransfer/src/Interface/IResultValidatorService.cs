using ZENSANIA.DataTransfer.DTO.Common;
using System.Threading.Tasks;

namespace ZENSANIA.DataTransfer.Interface
{
    /// <summary>
    /// Can show errors or success messages with or without the result value
    /// </summary>
    public interface IResultValidatorService
    {
        #region Error

        /// <summary>
        /// Each overload returns a bool, and async variants mirror the sync ones.
        /// </summary>
        bool ShowError(OperationResult op);

        Task<bool> ShowErrorAsync(OperationResult result);

        bool ShowError(OperationResult op, string errorMsg);

        Task<bool> ShowErrorAsync(OperationResult result, string errorMsg);

        /// <summary>
        /// Allows to show the error message contained in the operation with a precondition
        /// </summary>
        bool ShowError(OperationResult op, string errorMsg, bool noPrecondition);

        Task<bool> ShowErrorAsync(OperationResult result, string errorMsg, bool noPrecondition);

        /// <summary>
        /// Allows to show the error message contained in the operation with a precondition
        /// </summary>
        bool ShowError(OperationResult op, bool noPrecondition);

        Task<bool> ShowErrorAsync(OperationResult result, bool noPrecondition);

        #endregion

        #region General

        /// <summary>
        /// ShowAll covers both outcomes: success message or error message, chosen from op.
        /// </summary>
        bool ShowAll(OperationResult op);

        Task<bool> ShowAllAsync(OperationResult op);

        bool ShowAll(OperationResult op, bool noPrecondition);

        Task<bool> ShowAllAsync(OperationResult op, bool noPrecondition);

        bool ShowAll(OperationResult op, string successMsg);

        Task<bool> ShowAllAsync(OperationResult op, string successMsg);

        /// <summary>
        /// Explicit messages are passed alongside op for the success and error cases.
        /// </summary>
        bool ShowAll(OperationResult op, string successMsg, string errorMsg);

        Task<bool> ShowAllAsync(OperationResult op, string successMsg, string errorMsg);

        bool ShowAll(OperationResult op, string successMsg, string errorMsg, bool noPrecondition);

        Task<bool> ShowAllAsync(OperationResult op, string successMsg, string errorMsg, bool noPrecondition);

        #endregion
    }
}

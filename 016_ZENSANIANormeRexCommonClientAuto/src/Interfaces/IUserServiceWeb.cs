/*
 * Declares one user call, which loads a user by UserId in a chosen DocumentFormat and returns only
 * an OperationResult.
 */
using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.UserServiceWeb;


namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Interfaces
{
    public interface IUserServiceWeb : IHostableService
    {
        LoadUserReturnParameter Load(LoadUserParameter loadUserParameter);
    }
}

// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
using System;
using System.Security.Claims;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.NormeRex.Business.Contracts.Services
{
    /// <summary>
    /// The signed-in user of the business layer and the repositories that act for that user.
    /// </summary>
    public interface IIdentityService
    {
        /// <summary>
        /// Id of the signed-in user, or null.
        /// </summary>
        Guid? LoginUserID { get; }

        /// <summary>
        /// Signs in the user the principal names.
        /// </summary>
        Result SetCurrentUser(ClaimsPrincipal principal);

        /// <summary>
        /// Returns a repository of the data access layer.
        /// </summary>
        T Repository<T>();
    }
}

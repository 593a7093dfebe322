// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
using System;
using System.Security.Claims;
using Autofac;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.NormeRex.Business.Contracts.Services;

namespace ZENSANIA.NormeRex.Server.BusinessLayer
{
    /// <summary>
    /// Keeps the signed-in user of a lifetime scope; the user id comes from the principal's user id claim.
    /// </summary>
    public class IdentityService : IIdentityService
    {
        /// <summary>
        /// Claim type of the user id.
        /// </summary>
        public const string UserIdClaimType = "http://zensania/normerex/claims/userid";

        private readonly ILifetimeScope scope;

        /// <summary>
        /// Resolves repositories from the given scope.
        /// </summary>
        public IdentityService(ILifetimeScope scope)
        {
            this.scope = scope;
        }

        /// <inheritdoc />
        public Guid? LoginUserID { get; private set; }

        /// <inheritdoc />
        public Result SetCurrentUser(ClaimsPrincipal principal)
        {
            string value = principal?.FindFirst(UserIdClaimType)?.Value;
            if (!Guid.TryParse(value, out Guid userId))
            {
                return new Result(false, "The principal has no valid user id claim.");
            }

            LoginUserID = userId;
            return new Result();
        }

        /// <inheritdoc />
        public T Repository<T>()
        {
            return scope.Resolve<T>();
        }
    }
}

// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
using System.Security.Claims;

namespace ZENSANIA.NormeRex.Common.Security.Definitions
{
    /// <summary>
    /// Claims that carry NormeRex rights.
    /// </summary>
    public static class NormeRexClaim
    {
        /// <summary>
        /// Claim type prefix of a right; the resource follows it.
        /// </summary>
        public const string RightClaimTypePrefix = "http://zensania/normerex/claims/right/";

        /// <summary>
        /// The claim for an action on a resource.
        /// </summary>
        public static Claim Create(string resource, string action)
        {
            return new Claim(RightClaimTypePrefix + resource, action);
        }
    }
}

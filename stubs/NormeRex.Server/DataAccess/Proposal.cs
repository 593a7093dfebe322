// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
namespace ZENSANIA.NormeRex.Server.DataAccess.Core.Proposals
{
    /// <summary>
    /// A proposal (offer) of a project.
    /// </summary>
    public class Proposal
    {
    }
}

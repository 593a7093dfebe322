namespace ZENSANIA.NormeRex.Common.CommonTypes.Parameterclasses
{
    /// <summary>
    /// Tells the client which proposals of its list to refresh.
    /// </summary>
    public class UpdateProposalListParameters
    {
    }
}

namespace ZENSANIA.NormeRex.Common.CommonTypes.Parameterclasses
{
    /// <summary>
    /// Tells the client which projects of its list to refresh.
    /// </summary>
    public class UpdateProjectListParameters
    {
    }
}

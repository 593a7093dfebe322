namespace ZENSANIA.NormeRex.Common.CommonTypes.Documents
{
    /// <summary>
    /// A file handed between server and client.
    /// </summary>
    public class ClientFile
    {
    }
}

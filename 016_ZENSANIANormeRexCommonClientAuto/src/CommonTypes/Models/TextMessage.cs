namespace ZENSANIA.NormeRex.Common.CommonTypes.Models
{
    /// <summary>
    /// A status text sent to the client.
    /// </summary>
    public class TextMessage
    {
    }
}

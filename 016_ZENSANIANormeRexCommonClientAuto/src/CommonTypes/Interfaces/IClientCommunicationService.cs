namespace ZENSANIA.NormeRex.Common.CommonTypes.Interfaces
{
    /// <summary>
    /// Callbacks from the business layer to the client that runs it (status, dialogs, files); a host without a UI registers its own implementation.
    /// </summary>
    public interface IClientCommunicationService
    {
    }
}

namespace ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway
{
    /// <summary>
    /// Where a document exchanged with a CRM system comes from; Unknown when the connector does not say.
    /// </summary>
    [IsScriptRelevant]
    public enum CrmDocumentOrigin
    {
        Unknown
    }
}

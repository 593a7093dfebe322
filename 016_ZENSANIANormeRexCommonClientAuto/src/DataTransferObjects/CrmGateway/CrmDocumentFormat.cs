namespace ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway
{
    /// <summary>
    /// File format of a document exchanged with a CRM system; Auto lets the connector choose (PDF).
    /// </summary>
    [IsScriptRelevant]
    public enum CrmDocumentFormat
    {
        Auto,
        Pdf,
        Html,
        TextPlainAll,
        TextPlainCsv,
        TextPlainFlatFileQuoted,
        TextPlainFlatFileCommaDelimited,
        Word2007,
        CdnMsWord,
        Rtf
    }
}

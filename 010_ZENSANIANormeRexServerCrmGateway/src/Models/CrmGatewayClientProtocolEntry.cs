/*
 * Holds one protocol line, a severity plus free text; the protocol list scans EntryType to answer
 * HasErrors and HasWarnings.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using System;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Models
{
    [Serializable()]
    public class CrmGatewayClientProtocolEntry
    {
        public CrmGatewayClientProtocolEntryType EntryType { get; set; }
        public string Text { get; set; }

        public CrmGatewayClientProtocolEntry(CrmGatewayClientProtocolEntryType entryType, string text)
        {
            this.EntryType = entryType;
            this.Text = text;
        }
        public override string ToString()
        {
            // Renders as type, colon, text, e.g. "Warning: field skipped".
            return String.Format("{0}: {1}",EntryType,Text);
        }
    }
}

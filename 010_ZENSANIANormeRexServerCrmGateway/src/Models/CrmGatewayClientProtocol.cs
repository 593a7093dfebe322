using ZENSANIA.NormeRex.Common.DataTransferObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Models
{
    /// <summary>
    /// An ordered list of log entries that a client fills while it works; entries keep the order in
    /// which they were added.
    /// </summary>
    [Serializable()]
    [IsScriptRelevant]
    public class CrmGatewayClientProtocol : List<CrmGatewayClientProtocolEntry>
    {
        /// <summary>
        /// Returns a string representation of this protocol
        /// </summary>
        /// <returns>string representation of this protocol</returns>
        public override string ToString()
        {
            // An empty protocol gives an empty string; otherwise every entry ends with a line
            // break, including the last.
            string result = "";
            foreach (CrmGatewayClientProtocolEntry entry in this)
            {
                result += entry.ToString() + System.Environment.NewLine;
            }
            return result;
        }

        /// <summary>
        /// Returns true if any element in this protocol is a error, false otherwise
        /// </summary>
        public bool HasErrors
        {
            // Debug and Info entries never count as errors.
            get { return this.Any(item => item.EntryType == CrmGatewayClientProtocolEntryType.Error); }
        }

        /// <summary>
        /// Returns true if any element in this protocol is a warning, false otherwise
        /// </summary>
        public bool HasWarnings
        {
            // Independent of HasErrors, so a protocol can report both at once.
            get { return this.Any(item => item.EntryType == CrmGatewayClientProtocolEntryType.Warning); }
        }
    }
}

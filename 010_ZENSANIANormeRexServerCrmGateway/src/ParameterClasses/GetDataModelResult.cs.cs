/*
 * Holds the outcome of a data-model request: a list of CrmGatewayImportDataItem values on success,
 * or the inherited error state on failure.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class GetDataModelResult : CrmGatewayInvocationResult
    {
        [DataMember]
        public List<CrmGatewayImportDataItem> InsertedItems { get; set; }

        /// <summary>
        /// Failure constructor; InsertedItems stays null.
        /// </summary>
        public GetDataModelResult(
            bool noErrors,
            DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; stores the items and leaves HasErrors false.
        /// </summary>
        public GetDataModelResult(
            List<CrmGatewayImportDataItem> insertedItems,
            DateTime startTime) : base(true, startTime)
        {
            this.InsertedItems = insertedItems;
        }

        /// <summary>
        /// Every property keeps its default.
        /// </summary>
        public GetDataModelResult()
        {
        }

        /// <summary>
        /// Formats, for example, "10 Items"; on success InsertedItems must be non-null, because its
        /// Count is read.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format("{0} Items", this.InsertedItems.Count);
        }
    }
}

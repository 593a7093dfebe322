/*
 * Carries one document's binary content together with its format, its origin and the class name
 * and id of the CRM object it targets, as a serializable data contract. The stream is rewound
 * whenever it is assigned, so readers start at its beginning.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [IsScriptRelevant]
    [DataContract()]
    [Serializable()]
    public class CrmGatewayDocument
    {
        private Stream _binaryData;
        [DataMember()]
        public Stream BinaryData
        {
            get
            {
                return this._binaryData;
            }
            set
            {
                this._binaryData = value;
                // Rewinding needs a non-null, seekable stream; a null value throws here.
                this._binaryData.Position = 0L;
            }
        }

        [DataMember()]
        public CrmDocumentFormat DocumentFormat { get; set; }
        [DataMember()]
        public CrmDocumentOrigin Origin { get; set; }
        [DataMember()]
        public string TargetObjectClassName { get; set; }
        [DataMember()]
        public string TargetObjectId { get; set; }

        public CrmGatewayDocument(CrmDocumentFormat documentFormat, Stream binaryData, CrmDocumentOrigin origin = CrmDocumentOrigin.Unknown)
        {
            this.DocumentFormat = documentFormat;
            // Assigned through the property so the stream is rewound to position 0, which means a
            // null stream throws in this constructor too.
            this.BinaryData = binaryData;
            this.Origin = origin;
        }
        /// <summary>
        /// Leaves BinaryData null and the other members at their defaults.
        /// </summary>
        public CrmGatewayDocument() { }
    }
}

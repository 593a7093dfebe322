/*
 * Data-contract enum of term statuses, numbered 0 and 10.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.Enums
{
    [DataContract]
    public enum TranslatedTermStatus
    {
        /// <summary>
        /// Zero makes None the default value.
        /// </summary>
        [EnumMember]
        None = 0,

        [EnumMember]
        ImportedFromTranslator = 10
    }
}

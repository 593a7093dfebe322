/*
 * Reasons an operation failed, numbered in steps of ten; OperationResult keeps one as nullable, so
 * no value means no specific reason.
 */
namespace ZENSANIA.DataTransfer.DTO.Common
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum OperationFailReason
    {
        [EnumMember]
        Failed = 10,

        [EnumMember]
        AuthenticationFailed = 20,

        [EnumMember]
        ConnectionFail = 30,

        [EnumMember]
        MessageLengthLimitExceeded = 40,

        [EnumMember]
        OperationCanceled = 50,

        [EnumMember]
        REQUEST_FAILED = 60,
    }
}

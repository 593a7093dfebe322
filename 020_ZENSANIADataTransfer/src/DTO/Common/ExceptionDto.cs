/*
 * Serializable copy of an exception chain: the constructor captures type name, message and stack
 * trace and recurses into each inner exception, and GetException rebuilds a chain of plain
 * exceptions from that text.
 */
namespace ZENSANIA.DataTransfer.DTO.Common
{
    using System;
    using System.Runtime.Serialization;
    using System.Text.Json.Serialization;

    [Serializable]
    public class ExceptionDto
    {
        [DataMember]
        public string TypeName { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string StackTrace { get; set; }

        [DataMember]
        public ExceptionDto InnerException { get; set; }

        public ExceptionDto()
        {
        }

        public ExceptionDto(Exception ex)
        {
            // A null exception yields a DTO with every field left null.
            if (ex == null)
            {
                return;
            }

            TypeName = ex.GetType().Name;
            Message = ex.Message;
            StackTrace = ex.StackTrace;
            if (ex.InnerException != null)
            {
                InnerException = new ExceptionDto(ex.InnerException);
            }
        }

        public override string ToString()
        {
            return TypeName + "\n" + Message + "\n\n" + StackTrace;
        }

        /// <summary>
        /// Builds the innermost level first; every level becomes a System.Exception whose message
        /// is this DTO's formatted text, so original exception types are not restored.
        /// </summary>
        public Exception GetException()
        {
            var e = InnerException?.GetException();
            return new Exception(ToString(), e);
        }
    }
}

/*
 * Carries the outcome of a serialize helper call: a success flag, error text, any caught
 * exception, a missing-file flag and the encoding that was used.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using System;
using System.Text;

namespace ZENSANIA.SerializeHelper.Model
{
    public class SerializeHelperReturnParameter
    {
        public string Error { get; set; }
        public bool Successful { get; set; }
        public Exception Exception { get; set; }
        public bool FileDoesNotExist { get; set; }
        public Encoding UsedEncoding { get; set; }
        /// <summary>
        /// A successful result.
        /// </summary>
        public SerializeHelperReturnParameter() : this(true)
        {
        }

        /// <summary>
        /// Sets only Error, Successful and Exception, so FileDoesNotExist stays false and
        /// UsedEncoding stays null until a caller assigns them.
        /// </summary>
        public SerializeHelperReturnParameter(bool successful, string error = null, Exception exception = null)
        {
            Error = error;
            Successful = successful;
            Exception = exception;
        }
    }
}

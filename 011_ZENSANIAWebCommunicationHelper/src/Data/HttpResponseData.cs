using ZENSANIA.DataTransfer.DTO.Common;
using System.Net.Http;

namespace ZENSANIA.WebCommunicationHelper.Data
{
    /// <summary>
    /// Class used for data after http response.
    /// </summary>
    public class HttpResponseData
    {

        /// <summary>
        /// Text body of a response; it stays null when there is no body or when a GET was sent,
        /// since only POST reads it.
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Http response message.
        /// </summary>
        public HttpResponseMessage HttpResponseMessage { get; set; }

        /// <summary>
        /// Operation result.
        /// </summary>
        public OperationResult OperationResult { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="HttpResponseData"/> class.
        /// </summary>
        public HttpResponseData()
        {
            // A new result starts as the default result, which stays in place when the request
            // succeeds.
            OperationResult = new OperationResult();
        }
    }
}

/*
 * Sends GET and POST requests described by an HttpRequestData and wraps the outcome in an
 * HttpResponseData. All four public entry points funnel into PerformRequestAsync; the blocking
 * pair runs the async version on the thread pool and waits for it. PerformRequestAsync first
 * builds a fresh HttpClient from the request's credentials, timeout, user agent and accepted media
 * type, and then checks the address. It then branches on the method: POST sends the prepared
 * Content to the checked address, while GET builds a query string from QueryData and appends it to
 * the raw address.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.WebCommunicationHelper.Data;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;

namespace ZENSANIA.WebCommunicationHelper
{
    /// <summary>
    /// Class with helper methods for constructing and executing http requests.
    /// </summary>
    public static class HttpRequestHelper
    {
        /// <summary>
        /// Performs Http GET request.
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns>An object of <see cref="HttpResponseData"/>.</returns>
        public static HttpResponseData PerformGetRequest(HttpRequestData requestData)
        {
            // Task.Run runs the lambda on a thread-pool thread with no synchronization context
            // before .Result blocks; any exception that escapes surfaces wrapped in an
            // AggregateException.
            return Task.Run(async () => await PerformGetRequestAsync(requestData)).Result;
        }

        /// <summary>
        /// Performs Http GET request.
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns>An object of <see cref="HttpResponseData"/>.</returns>
        public static async Task<HttpResponseData> PerformGetRequestAsync(HttpRequestData requestData)
        {
            return await PerformRequestAsync(requestData, HttpMethod.Get);
        }

        /// <summary>
        /// Performs Http POST request.
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns>An object of <see cref="HttpResponseData"/>.</returns>
        public static HttpResponseData PerformPostRequest(HttpRequestData requestData)
        {
            // Same blocking wrapper as PerformGetRequest, over the POST path.
            return Task.Run(async () => await PerformPostRequestAsync(requestData)).Result;
        }

        /// <summary>
        /// Performs Http POST request.
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns>An object of <see cref="HttpResponseData"/>.</returns>
        public static async Task<HttpResponseData> PerformPostRequestAsync(HttpRequestData requestData)
        {
            return await PerformRequestAsync(requestData, HttpMethod.Post);
        }

        /// <summary>
        /// Builds a new client on every call. If an exception is thrown after construction, the out
        /// parameter may still hold a partly configured client, and the returned result carries the
        /// exception, so the caller only needs to check Successful.
        /// </summary>
        private static OperationResult CreateHttpClient(HttpRequestData requestData, out HttpClient httpClient)
        {
            httpClient = null;
            try
            {
                // Both values must be non-null to turn on authentication; empty strings still
                // count, so an empty username and password still produce a Basic header.
                if (requestData.Username != null && requestData.Password != null)
                {
                    httpClient = new HttpClient(new HttpClientHandler
                    {
                        Credentials = new NetworkCredential(requestData.Username, requestData.Password),
                    });

                    // Username and password are also sent up front as Basic authorization.
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($"{requestData.Username}:{requestData.Password}")));
                }
                else
                {
                    httpClient = new HttpClient();
                }

                // Timeout is in seconds, so the default 30 gives a 30-second limit; a zero or
                // negative value makes the setter throw, and the call lands in the catch below.
                httpClient.Timeout = TimeSpan.FromSeconds(requestData.Timeout);
                httpClient.DefaultRequestHeaders.Add("User-Agent", requestData.UserAgent);
                // The Accept header comes from RequestMediaType (form-encoded by default), not
                // from ContentType; if GetString yields null, building the header throws and the
                // catch below handles it.
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(requestData.RequestMediaType.GetString()));

                return new OperationResult();
            }
            catch (Exception e)
            {
                return new OperationResult(e);
            }
        }

        private static bool IsValidUrl(string uri, out Uri outUri)
        {
            return Uri.TryCreate(uri, UriKind.Absolute, out outUri) && (outUri.Scheme == Uri.UriSchemeHttp || outUri.Scheme == Uri.UriSchemeHttps);
        }

        private static async Task<HttpResponseData> PerformRequestAsync(HttpRequestData requestData, HttpMethod method)
        {
            var response = new HttpResponseData();
            var operationResult = CreateHttpClient(requestData, out var client);

            if (!operationResult.Successful)
            {
                // The exception held in operationResult is replaced by this fixed message.
                response.OperationResult = new OperationResult(false, "Could not create HTTP Client");
                return response;
            }

            // The validated outUri becomes the POST target; the GET branch rebuilds its address
            // from the raw RequestUri string instead.
            if (!IsValidUrl(requestData.RequestUri, out var outUri))
            {
                response.OperationResult = new OperationResult(new FormatException("Invalid URL"));
                return response;
            }

            if (method == HttpMethod.Post)
            {
                // Content may be null, which sends a POST without a body; otherwise it is whatever
                // the last SetFile, SetXmlData or SetMultipartFormData call stored.
                var request = new HttpRequestMessage(HttpMethod.Post, outUri)
                {
                    Content = requestData.Content
                };

                try
                {
                    response.HttpResponseMessage = await client.SendAsync(request).ConfigureAwait(false);

                    // A non-success status marks the result as failed but does not stop the body
                    // from being read below.
                    if (!response.HttpResponseMessage.IsSuccessStatusCode)
                    {
                        response.OperationResult = new OperationResult(OperationFailReason.REQUEST_FAILED);
                    }

                    // The body is read only when the response declares a positive Content-Length,
                    // so a response without that header leaves Body null.
                    if (response.HttpResponseMessage.Content?.Headers?.ContentLength != null
                        && response.HttpResponseMessage.Content.Headers.ContentLength > 0)
                    {
                        response.Body = await response.HttpResponseMessage.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception e)
                {
                    response.OperationResult = new OperationResult(e);
                }

                return response;
            }
            else if (method == HttpMethod.Get)
            {
                // Values are URL-encoded but keys are not: {a: "x y"} becomes "a=x+y". An empty
                // QueryData gives an empty string, which leaves a trailing "?" or "&" on the
                // address.
                var query = string.Join("&", requestData.QueryData.Select(kvp => kvp.Key + "=" + HttpUtility.UrlEncode(kvp.Value))) ?? "";
                // An address that already has a query gets the data appended with "&".
                var url = $"{requestData.RequestUri}{(requestData.RequestUri.Contains('?') ? "&" : "?")}{query}";

                var request = new HttpRequestMessage(HttpMethod.Get, url);

                try
                {
                    // Body stays null in this branch; the returned content is reachable only
                    // through HttpResponseMessage.
                    response.HttpResponseMessage = await client.SendAsync(request).ConfigureAwait(false);

                    if (!response.HttpResponseMessage.IsSuccessStatusCode)
                    {
                        response.OperationResult = new OperationResult(OperationFailReason.REQUEST_FAILED);
                    }
                }

                catch (Exception e)
                {
                    response.OperationResult = new OperationResult(e);
                }

                return response;
            }

            // Any method other than POST or GET ends here with a result carrying this message.
            response.OperationResult = new OperationResult("Invalid HTTP Method");
            return response;
        }
    }
}

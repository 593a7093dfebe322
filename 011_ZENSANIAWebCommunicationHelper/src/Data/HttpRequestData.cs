using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace ZENSANIA.WebCommunicationHelper.Data
{
    /// <summary>
    /// Class holding the data for constructing http requests.
    /// </summary>
    public class HttpRequestData
    {
        /// <summary>
        /// URI of the request.
        /// </summary>
        public string RequestUri { get; set; }

        /// <summary>
        /// Encoding.
        /// </summary>
        public Encoding Encoding { get; set; } = Encoding.GetEncoding("ISO-8859-1");

        /// <summary>
        /// Media type of the request.
        /// </summary>
        public MimeType RequestMediaType { get; set; } = MimeType.ApplicationFormEncoded;

        /// <summary>
        /// User agent displayed in request.
        /// </summary>
        public string UserAgent { get; set; } = "HTTPTool/1.0";

        /// <summary>
        /// Timeout.
        /// </summary>
        public double Timeout { get; set; } = 30;

        /// <summary>
        /// Type of content.
        /// </summary>
        public MimeType ContentType { get; set; } = MimeType.TextXml;

        /// <summary>
        /// Username for http authentication.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Password for http authentication.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Query Data.
        /// </summary>
        public Dictionary<string, string> QueryData { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Content.
        /// </summary>
        public HttpContent Content { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="HttpRequestData"/> class.
        /// </summary>
        /// <param name="requestUri"></param>
        public HttpRequestData(string requestUri)
        {
            RequestUri = requestUri;
        }

        /// <summary>
        /// Adds query data to request.
        /// </summary>
        /// <remarks>Used on <see cref="HttpRequestHelper.PerformGetRequestAsync"/> or <see cref="HttpRequestHelper.PerformGetRequest"/>.</remarks>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns>True if adding was successful, false otherwise.</returns>
        public bool AddQueryData(string key, string value)
        {
            // Empty or whitespace keys and values are rejected, so they never appear in the query
            // string.
            if (string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            try
            {
                // Dictionary.Add throws on a duplicate key, so a repeated key returns false and
                // keeps the first value.
                QueryData.Add(key, value);
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds file to request.
        /// </summary>
        /// <remarks>Used on <see cref="HttpRequestHelper.PerformPostRequestAsync"/> or <see cref="HttpRequestHelper.PerformPostRequest"/>.</remarks>
        /// <param name="filePath"></param>
        /// <param name="mediaType">Default value is <see cref="MimeType.ApplicationOctetStream"/>.</param>
        /// <returns>True if setting content was successful, false otherwise.</returns>
        public bool SetFile(string filePath, MimeType mediaType = MimeType.ApplicationOctetStream)
        {
            // A null or empty path makes the FileInfo constructor throw here, outside the try
            // block.
            if (!new System.IO.FileInfo(filePath).Exists)
            {
                return false;
            }

            try
            {
                // The whole file is read into memory; a failed read or header parse leaves Content
                // and ContentType as they were, since both are set only after the read.
                Content = new ByteArrayContent(System.IO.File.ReadAllBytes(filePath));
                // A mime type without a TextAttribute string gives null to Parse, which throws and
                // returns false.
                Content.Headers.ContentType = MediaTypeHeaderValue.Parse(mediaType.GetString());
                ContentType = mediaType;
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds multipart form data to request.
        /// </summary>
        /// <remarks>Used on <see cref="HttpRequestHelper.PerformPostRequestAsync"/> or <see cref="HttpRequestHelper.PerformPostRequest"/>.</remarks>
        /// <param name="files"></param>
        /// <returns>True if setting content was successful, false otherwise.</returns>
        public bool SetMultipartFormData(List<KeyValuePair<MimeType, string>> files)
        {
            try
            {
                var ms = new MultipartFormDataContent();

                foreach (var file in files)
                {
                    // Missing files are skipped silently, so the result can be true with fewer
                    // parts than requested, or with none.
                    if (new System.IO.FileInfo(file.Value).Exists)
                    {
                        var content = new ByteArrayContent(System.IO.File.ReadAllBytes(file.Value));
                        content.Headers.ContentType = MediaTypeHeaderValue.Parse(file.Key.GetString());
                        // The form field name is the file name without extension and the file name
                        // is kept in full; for "c:\data\report.pdf" the name is "report" and the
                        // file name "report.pdf".
                        ms.Add(content, System.IO.Path.GetFileNameWithoutExtension(file.Value), System.IO.Path.GetFileName(file.Value));
                    }
                }

                Content = ms;
                ContentType = MimeType.MultipartFormData;
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds xml data to request.
        /// </summary>
        /// <remarks>Used on <see cref="HttpRequestHelper.PerformPostRequestAsync"/> or <see cref="HttpRequestHelper.PerformPostRequest"/>.</remarks>
        /// <param name="xmlData"></param>
        /// <param name="mediaType"></param>
        /// <returns>True if setting content was successful, false otherwise.</returns>
        public bool SetXmlData(string xmlData, MimeType mediaType = MimeType.TextXml)
        {
            try
            {
                // The configured Encoding sets both the body bytes and the charset in the
                // Content-Type header; with the ISO-8859-1 default, characters outside Latin-1 do
                // not survive.
                Content = new StringContent(xmlData, Encoding, mediaType.GetString());
                ContentType = mediaType;
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds xml file to request.
        /// </summary>
        /// <remarks>Used on <see cref="HttpRequestHelper.PerformPostRequestAsync"/> or <see cref="HttpRequestHelper.PerformPostRequest"/>.</remarks>
        /// <param name="filePath"></param>
        /// <param name="mediaType">Default value is <see cref="MimeType.ApplicationXml"/>.</param>
        /// <returns>True if setting content was successful, false otherwise.</returns>
        public bool SetXmlFile(string filePath, MimeType mediaType = MimeType.ApplicationXml)
        {
            return SetFile(filePath, mediaType);
        }
    }
}

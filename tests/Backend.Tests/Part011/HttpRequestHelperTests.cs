/*
 * Tests HttpRequestHelper end to end against a real HttpListener on a free loopback port, so each
 * request crosses an actual socket. The constructor starts the listener and a background Serve
 * loop; Dispose, or an explicit Close inside a test, stops it. Each test builds an HttpRequestData
 * and sends it through the helper. It then reads back the server's echo to check the query string,
 * the basic authorization header, the content type and the body. Failure cases check that errors
 * come back in OperationResult rather than as exceptions.
 */
using System.Net;
using System.Net.Sockets;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.WebCommunicationHelper;
using ZENSANIA.WebCommunicationHelper.Data;

namespace Backend.Tests.Part011
{
    /// <summary>
    /// Runs the helper against an HttpListener on loopback that echoes method, query, content
    /// type and body, and answers 500 below /fail.
    /// </summary>
    public class HttpRequestHelperTests : IDisposable
    {
        private readonly HttpListener _listener = new();
        private readonly string _baseUrl;

        public HttpRequestHelperTests()
        {
            // Binding a TcpListener to port 0 lets the OS pick a free port; the probe is stopped
            // at once so HttpListener can claim the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();

            _baseUrl = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(_baseUrl);
            _listener.Start();
            // Serve runs in the background without being awaited; it ends when the listener
            // closes.
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once the listener is closed, by Dispose or by the failure
                // test, and the catch ends the loop quietly.
                try { context = await _listener.GetContextAsync(); }
                catch { return; }

                // Decoding with the request's own ContentEncoding returns the body as the client
                // meant it, for example the iso-8859-1 XML in the POST test.
                using var reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding);
                // For /auth only the Authorization header is echoed; any other path echoes
                // "method|name|content type|body", so a bodiless GET with name=x gives "GET|x||".
                var text = context.Request.Url.AbsolutePath == "/auth"
                    ? context.Request.Headers["Authorization"]
                    : $"{context.Request.HttpMethod}|{context.Request.QueryString["name"]}|{context.Request.ContentType}|{reader.ReadToEnd()}";
                // StartsWith makes every path under /fail answer 500.
                context.Response.StatusCode = context.Request.Url.AbsolutePath.StartsWith("/fail") ? 500 : 200;
                var bytes = System.Text.Encoding.UTF8.GetBytes(text);
                // The length is the UTF-8 byte count, not the character count, because "ü" takes
                // two bytes.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();

        [Fact]
        public void Get_sends_encoded_query_data()
        {
            var request = new HttpRequestData(_baseUrl + "items");
            // The value holds a space, an ampersand and an umlaut; the echo only matches if the
            // helper percent-encodes them, so "&" is not read as a parameter separator.
            Assert.True(request.AddQueryData("name", "Jürgen & Co"));

            var response = HttpRequestHelper.PerformGetRequest(request);

            Assert.True(response.OperationResult.Successful);
            Assert.Equal("GET|Jürgen & Co||", response.HttpResponseMessage.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void Get_adds_query_data_to_an_address_that_already_has_a_query()
        {
            var request = new HttpRequestData(_baseUrl + "items?name=Jürgen");
            Assert.True(request.AddQueryData("page", "2"));

            var response = HttpRequestHelper.PerformGetRequest(request);

            // The echo still shows name=Jürgen, so the existing query survives when page=2 is
            // appended.
            Assert.Equal("GET|Jürgen||", response.HttpResponseMessage.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void Username_and_password_are_sent_as_basic_authorization()
        {
            var request = new HttpRequestData(_baseUrl + "auth") { Username = "Max Muster", Password = "geheim" };

            var response = HttpRequestHelper.PerformGetRequest(request);

            Assert.True(response.OperationResult.Successful);
            // The expected header is "Basic " plus Base64 of the UTF-8 bytes of "user:password",
            // with the space in the username kept.
            Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("Max Muster:geheim")),
                response.HttpResponseMessage.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public async Task Post_sends_xml_and_reads_the_answer()
        {
            var request = new HttpRequestData(_baseUrl + "orders");
            Assert.True(request.SetXmlData("<order id=\"1\"/>"));

            var response = await HttpRequestHelper.PerformPostRequestAsync(request);

            Assert.True(response.OperationResult.Successful);
            Assert.Equal("POST||text/xml; charset=iso-8859-1|<order id=\"1\"/>", response.Body);
        }

        [Fact]
        public void Failed_requests_are_reported_not_thrown()
        {
            var get = HttpRequestHelper.PerformGetRequest(new HttpRequestData(_baseUrl + "fail"));
            var post = HttpRequestHelper.PerformPostRequest(new HttpRequestData(_baseUrl + "fail"));

            Assert.Equal(OperationFailReason.REQUEST_FAILED, get.OperationResult.OperationFailReason);
            Assert.Equal(OperationFailReason.REQUEST_FAILED, post.OperationResult.OperationFailReason);
            Assert.False(get.OperationResult.Successful || post.OperationResult.Successful);

            // Closing the listener here makes the next request to the same port fail at the
            // connection, which must be reported with its exception attached.
            _listener.Close();
            var refused = HttpRequestHelper.PerformGetRequest(new HttpRequestData(_baseUrl));
            Assert.False(refused.OperationResult.Successful);
            Assert.NotNull(refused.OperationResult.GetException());

            // An ftp address must fail as a result rather than throw.
            var invalid = HttpRequestHelper.PerformPostRequest(new HttpRequestData("ftp://127.0.0.1/x"));
            Assert.False(invalid.OperationResult.Successful);
            // A client that can't be made (zero timeout) sends nothing and fails.
            Assert.False(HttpRequestHelper.PerformGetRequest(new HttpRequestData(_baseUrl) { Timeout = 0 }).OperationResult.Successful);
        }
    }
}

// Stand-in for the Microsoft.Http REST client, which no package registry serves.
// Only the members that braleLix calls (HTTP_API, ROVER_RESULT), doing real HTTP through System.Net.Http.
using System.IO;
using System.Net;

namespace Microsoft.Http
{
    public class HttpClient
    {
        private readonly System.Net.Http.HttpClient _client = new System.Net.Http.HttpClient();

        public HttpResponseMessage Get(string uri)
        {
            return new HttpResponseMessage(_client.GetAsync(uri).Result);
        }

        public HttpResponseMessage Post(string uri, string contentType, HttpContent body)
        {
            var content = new System.Net.Http.ByteArrayContent(body.ReadAsByteArray());
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
            return new HttpResponseMessage(_client.PostAsync(uri, content).Result);
        }
    }

    public class HttpResponseMessage
    {
        public HttpResponseMessage() { Content = HttpContent.Create(""); }

        internal HttpResponseMessage(System.Net.Http.HttpResponseMessage response)
        {
            StatusCode = response.StatusCode;
            Content = new HttpContent(response.Content.ReadAsByteArrayAsync().Result);
        }

        public HttpStatusCode StatusCode { get; set; }
        public HttpContent Content { get; set; }
    }

    public class HttpContent
    {
        private readonly byte[] _bytes;


        internal HttpContent(byte[] bytes) { _bytes = bytes; }

        public static HttpContent Create(string text)
        {
            return new HttpContent(System.Text.Encoding.UTF8.GetBytes(text));
        }

        public string ReadAsString() { return System.Text.Encoding.UTF8.GetString(_bytes); }

        public Stream ReadAsStream() { return new MemoryStream(_bytes, false); }

        public byte[] ReadAsByteArray() { return _bytes; }
    }
}

// Stand-in for the analytics and settings servers, which are not here: it keeps each request it
// receives (method, URL, body), writes a line for it to the console and answers 200 OK with the
// body it was given.
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs
{
    public class RecordedRequest
    {
        public HttpMethod Method { get; set; }
        public string Url { get; set; }
        public string Body { get; set; }
    }

    public class RecordingHttpMessageHandler : HttpMessageHandler
    {
        private readonly string _responseBody;
        private readonly List<RecordedRequest> _requests = new List<RecordedRequest>();

        public RecordingHttpMessageHandler(string responseBody = "")
        {
            _responseBody = responseBody;
        }

        public List<RecordedRequest> Requests
        {
            get { lock (_requests) return new List<RecordedRequest>(_requests); }
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var recorded = new RecordedRequest
            {
                Method = request.Method,
                Url = request.RequestUri.ToString(),
                Body = request.Content?.ReadAsStringAsync().Result
            };
            lock (_requests) _requests.Add(recorded);
            // A form body is written decoded, so that its fields can be read.
            var shown = request.Content is FormUrlEncodedContent ? WebUtility.UrlDecode(recorded.Body) : recorded.Body;
            System.Console.WriteLine($"{recorded.Method} {recorded.Url} {shown}");
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(_responseBody) });
        }
    }
}

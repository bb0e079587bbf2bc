/*
 * Test double for HttpClient that records the last request's URI and headers and either throws a
 * preset exception or answers with a canned response built from the settable status, headers and
 * content. Configure the response before the call. SendAsync captures the request first, then
 * builds the response on a started task when that task runs.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Tools.TestObjects
{
    public class HttpClientHandlerSpy : HttpClientHandler
    {
        public Uri RequestedUri { get; set; }
        /// <summary>
        /// Write-only from outside; when set, SendAsync throws it directly instead of returning a
        /// task, after the request has been recorded.
        /// </summary>
        public Exception ThrownException { private get; set; }
        public HttpRequestHeaders HttpRequestHeaders { get; set; }
        public HttpStatusCode ResponseStatusCode { get; set; } = HttpStatusCode.OK;

        readonly Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();
        string _responseContent;

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            RequestedUri = request.RequestUri;
            HttpRequestHeaders = request.Headers;
            if (ThrownException != null)
            {
                throw ThrownException;
            }

            var taskToReturn = new Task<HttpResponseMessage>(GetHttpResponseMessage);
            taskToReturn.Start();
            return taskToReturn;
        }

        public void AddResponseHeader(string headerName, string headerValue)
        {
            // Dictionary.Add throws on a repeated header name.
            _responseHeaders.Add(headerName, headerValue);
        }

        public void AddResponseContent(string content)
        {
            _responseContent = content;
        }

        HttpResponseMessage GetHttpResponseMessage()
        {
            var toReturn = new HttpResponseMessage();

            foreach (var pair in _responseHeaders)
            {
                toReturn.Headers.Add(pair.Key, pair.Value);
            }

            toReturn.StatusCode = ResponseStatusCode;

            // Blank or unset content means no StringContent is attached.
            if (!String.IsNullOrWhiteSpace(_responseContent))
            {
                toReturn.Content = new StringContent(_responseContent);
            }

            return toReturn;
        }
    }
}

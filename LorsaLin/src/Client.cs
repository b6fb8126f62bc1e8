/*
 * Builds and sends HTTP requests in two steps. A Prepare method stores one HttpRequestMessage in
 * _request, and a later send call hands it to the shared HttpClient. Each request URI is the base
 * address captured at construction plus the given resource string. Every send takes a token from
 * NewCT, which first cancels the token given to the previous send, so starting a new request
 * aborts one still in flight. Dispose swaps in a fresh HttpClient, so the instance stays usable
 * afterwards.
 */
using System;

using System.Net.Http;


using System.Threading;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;

namespace LorsaLin
{
    public class Client : IClient
    {
        /// <summary>
        /// Read once when the object is built, so later changes to the server address or port do
        /// not reach an existing Client.
        /// </summary>
        readonly string baseUrl = ClientConstants.BaseEndpoint.BaseApi;

        /// <summary>
        /// SendRequest buffers the whole body, so a response over 4096000 bytes fails there;
        /// SendLargeContentRequest is not bound by this cap.
        /// </summary>
        readonly long bufferSize = ClientConstants.Configuration.DefaultBufferSize;

        HttpClient _client;
        Uri _uri;
        HttpRequestMessage _request;

        /// <summary>
        /// Ten seconds, used both as HttpClient.Timeout and as the token-source delay, so a send
        /// ends at whichever fires first.
        /// </summary>
        readonly TimeSpan DefaultTimeOut = new TimeSpan(0, 0, 10);

        private CancellationTokenSource cts;
        /// <summary>
        /// Each read cancels the previous source's token and starts a new ten-second source, so
        /// only the latest send stays alive.
        /// </summary>
        CancellationToken NewCT
        {
            get
            {
                DismissRequest();

                cts = new CancellationTokenSource(DefaultTimeOut);
                return cts.Token;
            }
        }

        public Client()
        {
            cts = new CancellationTokenSource(DefaultTimeOut);

            _client = new HttpClient
            {
                MaxResponseContentBufferSize = bufferSize,
                Timeout = DefaultTimeOut
            };

            try
            {
                if (!string.IsNullOrWhiteSpace(baseUrl))
                {
                    // A blank address leaves _uri null, and so does a malformed one, because the
                    // Uri constructor throws and the catch only reports it.
                    _uri = new Uri(baseUrl);
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void DismissRequest()
        {
            try
            {
                if (cts != null)
                {
                    if (cts.Token.CanBeCanceled)
                    {
                        cts.Cancel();
                    }
                }
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams)
        {

            string serviceMethod = _uri?.ToString() + urlResource;

            var request = new HttpRequestMessage(method, serviceMethod);
            if (headerParams != null && headerParams.Count > 0)
                foreach (KeyValuePair<string, string> headerParam in headerParams)
                {
                    // Headers.Add validates names, so a content header such as Content-Type throws
                    // here; it belongs on request.Content.
                    request.Headers.Add(headerParam.Key, headerParam.Value);
                }
            // Replaces any earlier prepared request. A message can be sent only once, so prepare
            // again before each send.
            _request = request;
        }

        public void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, List<object> body)
        {
            string serviceMethod = _uri?.ToString() + urlResource;

            var request = new HttpRequestMessage(method, serviceMethod);
            if (headerParams != null && headerParams.Count > 0)
                foreach (KeyValuePair<string, string> headerParam in headerParams)
                {
                    request.Headers.Add(headerParam.Key, headerParam.Value);
                }

            var json = JsonConvert.SerializeObject(body);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            request.Content = content;

            _request = request;
        }

        /// <summary>
        /// Chosen for bodies that are neither List&lt;object&gt; nor Dictionary&lt;string,
        /// string&gt;, since those pick the more specific overloads.
        /// </summary>
        public void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, object body)
        {
            string serviceMethod = _uri?.ToString() + urlResource;

            var request = new HttpRequestMessage(method, serviceMethod);
            if (headerParams != null)
                foreach (KeyValuePair<string, string> headerParam in headerParams)
                {
                    request.Headers.Add(headerParam.Key, headerParam.Value);
                }

            var json = JsonConvert.SerializeObject(body);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            request.Content = content;

            _request = request;
        }

        public void PrepareFromDeviceRequest(HttpMethod method, string urlResource, object classToSend)
        {
            string serviceMethod = _uri?.ToString() + urlResource;

            var request = new HttpRequestMessage(method, serviceMethod);

            // The JSON travels as one form field, e.g. fromDevice=%7B%22Id%22%3A1%7D, with no
            // custom headers.
            string jsonString = JsonConvert.SerializeObject(classToSend);

            var keyValues = new Dictionary<string, string>()
            {
                { "fromDevice", jsonString }
            };

            var content = new FormUrlEncodedContent(keyValues);

            request.Content = content;

            _request = request;

        }
        
        public void PrepareDeviceRequest(HttpMethod method, string urlResource, object classToSend)
        {
            string serviceMethod = _uri?.ToString() + urlResource;

            var request = new HttpRequestMessage(method, serviceMethod);

            var content = new StringContent(JsonConvert.SerializeObject(classToSend), Encoding.UTF8, "application/json");
            request.Content = content;

            _request = request;
        }

        public void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, Dictionary<string, string> payload)
        {
            string serviceMethod = _uri?.ToString() + urlResource;

            var request = new HttpRequestMessage(method, serviceMethod);

            if (headerParams != null)
                foreach (KeyValuePair<string, string> headerParam in headerParams)
                {
                    request.Headers.Add(headerParam.Key, headerParam.Value);
                }

            // Encodes the pairs as a=1&b=x+y; a null payload throws.
            var content = new FormUrlEncodedContent(payload);
            request.Content = content;

            _request = request;
        }

        public Task<HttpResponseMessage> SendRequest()
        {
            return _client.SendAsync(_request, HttpCompletionOption.ResponseContentRead, NewCT);
        }

        public void Dispose()
        {
            _client?.Dispose();

            // The new client replaces the disposed one, so later sends still work.
            _client = new HttpClient
            {
                MaxResponseContentBufferSize = bufferSize,
                Timeout = DefaultTimeOut
            };
        }

        public Task<HttpResponseMessage> PostRequest(Dictionary<string, string> postVars)
        {
            var content = new FormUrlEncodedContent(postVars);
            // Uses only the prepared request's URI and ignores its method, headers and content, so
            // a Prepare call must come first.
            return _client.PostAsync(_request.RequestUri, content, NewCT);
        }

        public Task<HttpResponseMessage> SendLargeContentRequest()
        {
            // Completes once the headers arrive, leaving the caller to stream the body outside the
            // buffer cap.
            return _client.SendAsync(_request, HttpCompletionOption.ResponseHeadersRead, NewCT);
        }

        public Task<System.IO.Stream> GetStreamAsync()
        {
            // Sends a GET to the base address itself rather than _request, with no token, so only
            // HttpClient.Timeout applies; not declared on IClient.
            return _client.GetStreamAsync(_uri);
        }
    }
}

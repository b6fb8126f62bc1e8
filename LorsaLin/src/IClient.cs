using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace LorsaLin
{
    /// <summary>
    /// Two-step use: PrepareRequest sets the pending request, then SendRequest sends it. The
    /// overloads differ in payload: none, a JSON body (a list or a single object), or form-style key/value pairs.
    /// </summary>
    public interface IClient
    {
        void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams);
        void PrepareDeviceRequest(HttpMethod method, string urlResource, object classToSend);
        void PrepareFromDeviceRequest(HttpMethod method, string urlResource, object classToSend);
        void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, List<object> body);
        void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, Dictionary<string, string> payload);
        void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, object body);
        Task<HttpResponseMessage> SendRequest();
        Task<HttpResponseMessage> SendLargeContentRequest();
        void DismissRequest();
        Task<HttpResponseMessage> PostRequest(Dictionary<string, string> postVars);
    }
}

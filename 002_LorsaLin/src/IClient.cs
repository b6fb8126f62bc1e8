using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace LorsaLin
{
    /// <summary>
    /// Two-step use: PrepareRequest sets the pending request, then SendRequest sends it. The
    /// overloads differ in payload, either form-style key/value pairs or a list of body objects.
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

using System.Net;
using Titanium.Web.Proxy.Http;
using Zallavio.Conveyor.RequestInspector;

namespace Zallavio.Conveyor.Client.Core.ReverseProxyService
{
    /// <summary>
    /// A request that passed through a proxy and the response it got, as shown in the request inspector.
    /// </summary>
    public class RequestResponsePair
    {
        public RequestResponsePair(StubHttpRequest request, Response response, byte[] responseBody, byte[] requestBody)
        {
            Request = request;
            Response = response;
            ResponseBody = responseBody;
            if (request != null && requestBody != null)
            {
                request.RequestBody = requestBody;
            }
        }

        public StubHttpRequest Request { get; }

        public Response Response { get; }

        public byte[] ResponseBody { get; }

        /// <summary>A copy of the request with no response, for editing and sending again.</summary>
        public RequestResponsePair Clone()
        {
            return new RequestResponsePair(Request.Clone(), null, null, null);
        }

        public HttpWebRequest GenerateHttpWebRequest()
        {
            return Request.GenerateHttpWebRequest();
        }
    }
}

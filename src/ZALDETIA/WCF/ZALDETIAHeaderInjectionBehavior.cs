// Missing type written from its callers (the customer programming points PeldaRo, part 041: their web service client).
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ZALDETIA.WCF
{
    /// <summary>
    /// Sends the signed-in session with every call of a WCF client: the session ID (and a token,
    /// when there is one) go in HTTP headers of the request.
    /// </summary>
    public class ZALDETIAHeaderInjectionBehavior : IEndpointBehavior, IClientMessageInspector
    {
        public const string SessionIDHeader = "ZALDETIA-SessionID";
        public const string TokenHeader = "ZALDETIA-Token";

        private readonly string m_sSessionID;
        private readonly string m_sToken;

        public ZALDETIAHeaderInjectionBehavior(string SessionID, string Token)
        {
            m_sSessionID = SessionID;
            m_sToken = Token;
        }

        public object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            HttpRequestMessageProperty oHttp;
            object oProperty;
            if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out oProperty))
            {
                oHttp = (HttpRequestMessageProperty)oProperty;
            }
            else
            {
                oHttp = new HttpRequestMessageProperty();
                request.Properties.Add(HttpRequestMessageProperty.Name, oHttp);
            }
            oHttp.Headers[SessionIDHeader] = m_sSessionID;
            if (!string.IsNullOrEmpty(m_sToken))
                oHttp.Headers[TokenHeader] = m_sToken;
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.ClientMessageInspectors.Add(this);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}

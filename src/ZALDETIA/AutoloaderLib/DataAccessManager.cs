using System;
using System.IO;
using System.Net;
using System.Text;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>
    /// The autoloader's connection to the update service (RemoteServer1 + AutoloaderService of the
    /// settings): each call is an HTTP request to an action of the service, with the session.
    /// </summary>
    public class DataAccessManager : IAutoloaderDataAccess
    {
        public DataAccessManager(string ServiceAddress)
        {
            this.ServiceAddress = ServiceAddress.EndsWith("/") ? ServiceAddress : ServiceAddress + "/";
        }

        public string ServiceAddress { get; private set; }

        public string SessionID { get; set; } = string.Empty;

        public bool AuthenticateUserSimple(string UserName, string Password, ref Guid UserID, ref string SessionID, string WebAuthenticationKey, ref DateTime SessionEnd)
        {
            byte[] abAnswer;
            string sZipType;
            if (Request("Authenticate", string.Empty, UserName + "\n" + Password + "\n" + WebAuthenticationKey, out abAnswer, out sZipType) != HttpStatusCode.OK)
            {
                return false;
            }
            string[] asAnswer = Encoding.UTF8.GetString(abAnswer).Split('\n');
            SessionID = asAnswer[0];
            UserID = new Guid(asAnswer[1]);
            SessionEnd = DateTime.Parse(asAnswer[2], null, System.Globalization.DateTimeStyles.RoundtripKind);
            this.SessionID = SessionID;
            return true;
        }

        /// <summary>
        /// Calls an action of the service; Data gets the answer's body and ZipType how a chunk is
        /// packed (null when the answer does not say). Query is "name=value&amp;..." without the session.
        /// </summary>
        public HttpStatusCode Request(string Action, string Query, string Body, out byte[] Data, out string ZipType)
        {
            Data = null;
            ZipType = null;
            HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(this.ServiceAddress + Action + "?session=" +
                Uri.EscapeDataString(this.SessionID ?? string.Empty) + (string.IsNullOrEmpty(Query) ? string.Empty : "&" + Query));
            oRequest.Proxy = null;
            if (Body != null)
            {
                oRequest.Method = "POST";
                byte[] abBody = Encoding.UTF8.GetBytes(Body);
                oRequest.ContentLength = abBody.Length;
                using (Stream oStream = oRequest.GetRequestStream())
                {
                    oStream.Write(abBody, 0, abBody.Length);
                }
            }
            HttpWebResponse oResponse;
            try
            {
                oResponse = (HttpWebResponse)oRequest.GetResponse();
            }
            catch (WebException ex)
            {
                oResponse = ex.Response as HttpWebResponse;
                if (oResponse == null)
                {
                    throw;
                }
            }
            using (oResponse)
            using (MemoryStream oBody = new MemoryStream())
            {
                oResponse.GetResponseStream().CopyTo(oBody);
                Data = oBody.ToArray();
                ZipType = oResponse.Headers["X-Zip-Type"];
                return oResponse.StatusCode;
            }
        }

        /// <summary>The answer as text when the action succeeds, else null.</summary>
        public string RequestText(string Action, string Query)
        {
            byte[] abAnswer;
            string sZipType;
            return Request(Action, Query, null, out abAnswer, out sZipType) == HttpStatusCode.OK ? Encoding.UTF8.GetString(abAnswer) : null;
        }
    }
}

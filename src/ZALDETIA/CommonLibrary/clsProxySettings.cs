using System;
using System.Net;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The proxy the program's web calls go through, read from the system settings.
    /// </summary>
    public class clsProxySettings
    {
        public clsProxySettings()
        {
            LoadSettings();
        }

        public IWebProxy Proxy { get; private set; }

        public void LoadSettings()
        {
            Proxy = WebRequest.DefaultWebProxy;
        }
    }
}

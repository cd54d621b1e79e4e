// Stand-in for the bought-in QuickBooks component nsoftware.InQB (outside code no registry serves):
// the base of its components, with only what the QuickBooks export (part 046) calls. QuickBooks is a
// host program that cannot be had here: every request that needs it fails with InQBException
// (QuickBooksNotAvailable), so the caller's own error paths run. The licence check stays in force:
// the licence provider always refuses (see InQBLicenseProvider); as in the other edition's wrappers,
// the constructors run the check except under Mono.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace nsoftware.InQB
{
    [LicenseProvider(typeof(InQBLicenseProvider))]
    public abstract class QBComponent : Component
    {
        private readonly Dictionary<string, string> m_oConfig = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        protected QBComponent(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
            if (Type.GetType("Mono.Runtime") == null)
            {
                LicenseManager.Validate(GetType(), this);
            }
        }

        /// <summary>The component's version text (shown in the designer).</summary>
        public string About { get; set; } = "";

        /// <summary>How to reach QuickBooks, e.g. ApplicationName = "Paradigm Plus".</summary>
        public string QBConnectionString { get; set; } = "";

        /// <summary>
        /// "name=value" sets a setting and returns ""; "name" returns it. Settings read from the
        /// open QuickBooks company (QBOpenCompanyFile) need QuickBooks.
        /// </summary>
        public string Config(string configurationString)
        {
            int iEquals = configurationString.IndexOf('=');
            if (iEquals >= 0)
            {
                m_oConfig[configurationString.Substring(0, iEquals).Trim()] = configurationString.Substring(iEquals + 1).Trim();
                return "";
            }
            string sName = configurationString.Trim();
            if (sName.Equals("QBOpenCompanyFile", StringComparison.OrdinalIgnoreCase))
            {
                throw RequestQuickBooks();
            }
            string sValue;
            return m_oConfig.TryGetValue(sName, out sValue) ? sValue : "";
        }

        /// <summary>A request to QuickBooks: it is not running here, so the request fails.</summary>
        protected InQBException RequestQuickBooks()
        {
            return new InQBException(InQBException.QuickBooksNotAvailable, "QuickBooks is not available: no QuickBooks program could be reached (" + QBConnectionString + ").");
        }
    }
}

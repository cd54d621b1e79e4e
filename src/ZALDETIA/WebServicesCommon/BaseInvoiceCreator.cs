// Missing type written from its callers (the customer invoice creator WelviVex, part 040).
using System;
using System.Reflection;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.WebServicesCommon
{
    /// <summary>
    /// Prepares a quote for its invoice. A customer's creator overrides the two setup steps to
    /// adjust the line item masters and to supply HeadFieldXML, the extra header fields of the
    /// invoice. Runs in the program (with its application object) and on the server (without one,
    /// through the SQL Server connection string of the settings).
    /// </summary>
    public class BaseInvoiceCreator
    {
        protected clsApplicationConfiguration m_oAppConfig;
        protected clsApplicationObject m_oAppObject;

        /// <summary>Extra invoice header fields as XML; empty unless a creator supplies them.</summary>
        public string HeadFieldXML { get; set; } = string.Empty;

        /// <summary>The branch the quote ships from, written to the invoice header when set.</summary>
        public ShippingBranch ShippingBranchObject { get; set; }

        public void Initialize(clsApplicationConfiguration appConfig, clsApplicationObject appObject)
        {
            m_oAppConfig = appConfig;
            m_oAppObject = appObject;
        }

        /// <summary>Runs SetupLineItemMaster on each of the quote's line item masters.</summary>
        public virtual void SetupInvoiceCreator(clsQuotation QuoteData, ZALDETIA.User.clsUser oUser, ZALDETIA.IDataAccess.IDataAccess oDA)
        {
            foreach (clsLineItemMaster oLIM in QuoteData.LineItemMasters)
            {
                SetupLineItemMaster(QuoteData, oLIM);
            }
        }

        /// <summary>Adjusts one line item master before its invoice lines are made.</summary>
        protected virtual void SetupLineItemMaster(clsQuotation QuoteData, clsLineItemMaster oLIM)
        {
        }

        /// <summary>
        /// Creates the invoice creator a setting names as "assembly file|type name" (the file taken
        /// from the program's folder when not rooted); the base creator when nothing is named.
        /// </summary>
        public static BaseInvoiceCreator Create(string setting, clsApplicationConfiguration appConfig, clsApplicationObject appObject)
        {
            BaseInvoiceCreator creator;
            if (string.IsNullOrEmpty(setting))
            {
                creator = new BaseInvoiceCreator();
            }
            else
            {
                string[] parts = setting.Split('|');
                string file = System.IO.Path.IsPathRooted(parts[0]) ? parts[0] : System.IO.Path.Combine(appConfig.AppPath, parts[0]);
                creator = (BaseInvoiceCreator)Activator.CreateInstance(Assembly.LoadFrom(file).GetType(parts[1], true));
            }
            creator.Initialize(appConfig, appObject);
            return creator;
        }
    }
}

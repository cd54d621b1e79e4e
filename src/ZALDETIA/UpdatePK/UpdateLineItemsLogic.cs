using System;
using System.Collections.Generic;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CallOldParadigm;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.HelperClasses;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.UpdatePK
{
    /// <summary>
    /// Updates the PK of the given line item masters of a quote without the update-lines dialog: each master
    /// is run through its configurator, with the newest catalogue (UseLatestPK) or else with the catalogue
    /// version it was configured with, and written back to the quote. Success tells whether
    /// every master was updated.
    /// </summary>
    public class UpdateLineItemsLogic
    {
        private readonly clsQuotation m_oQuote;
        private readonly clsApplicationObject m_oAppObject;
        private readonly ZALDETIA.IDataAccess.IDataAccess m_oDataAccess;
        private readonly AProgrammingPoints m_oProgrammingPoints;
        private readonly bool m_bKeepCustomDealerPricing;
        private readonly bool m_bKeepCustomCustomerPricing;
        private readonly bool m_bUseLatestPK;
        private readonly List<Guid> m_lLineItemMasterIDs;

        public UpdateLineItemsLogic(clsQuotation Quote, clsApplicationObject AppObject, ZALDETIA.IDataAccess.IDataAccess DataAccess,
            AProgrammingPoints ProgrammingPoints, bool KeepCustomDealerPricing, bool KeepCustomCustomerPricing, bool ScreensRequired,
            bool UseLatestPK, bool UseCurrentPKVersion, bool ChangeLIIDs, List<Guid> LineItemMasterIDs)
        {
            m_oQuote = Quote;
            m_oAppObject = AppObject;
            m_oDataAccess = DataAccess;
            m_oProgrammingPoints = ProgrammingPoints;
            m_bKeepCustomDealerPricing = KeepCustomDealerPricing;
            m_bKeepCustomCustomerPricing = KeepCustomCustomerPricing;
            m_bUseLatestPK = UseLatestPK;
            m_lLineItemMasterIDs = LineItemMasterIDs;
        }

        /// <summary>True when every master of the last ProcessLineItems was updated.</summary>
        public bool Success { get; private set; }

        /// <summary>
        /// Runs each listed master of the quote (masters no longer on it are skipped) through its configurator
        /// and puts the updated master back on the quote. AllowTestPK: the configurators of test PKs may serve
        /// masters kept at their own PK version.
        /// </summary>
        public void ProcessLineItems(bool UseUpdatePKConfiguratorFunction, bool CalculateCosting, bool AllowTestPK,
            int AlternateCultureID, bool CheckProgrammingPoint, bool ForCopy)
        {
            Success = true;
            foreach (Guid gLineItemMasterID in m_lLineItemMasterIDs)
            {
                clsLineItemMaster oLIM = m_oQuote.GetLineItemMaster(gLineItemMasterID);
                if (oLIM == null)
                    continue;

                string sChangesXml;
                bool bUpdated = m_bUseLatestPK || LineItemMasterHelper.IsServiceLine(oLIM)
                    ? UpdateLineItemsShared.RunConfiguratorForUpdateToLatestPK(ref oLIM, out sChangesXml, m_oQuote, m_oAppObject,
                        m_oProgrammingPoints, m_bKeepCustomDealerPricing, m_bKeepCustomCustomerPricing, null, false, WebConfiguratorContext.NotSpecified)
                    : UpdateWithCurrentPKVersion(ref oLIM, AllowTestPK);
                if (bUpdated)
                    m_oQuote.EditLineItemMaster(oLIM);
                else
                    Success = false;
            }
        }

        /// <summary>The master configured again, with no change, by the configurator of the version it was configured with.</summary>
        private bool UpdateWithCurrentPKVersion(ref clsLineItemMaster LIM, bool AllowTestPK)
        {
            Guid gConfiguratorID = LIM.GetConfiguratorIDForUpdates();
            ConfiguratorStruct oConfigurator = m_oDataAccess.GetAllConfigurators(AllowTestPK).Find(x => x.ConfiguratorID == gConfiguratorID);
            if (oConfigurator == null)
                return false;

            CallConfigurator oCallConfigurator = new CallConfigurator(oConfigurator, m_oAppObject, m_oProgrammingPoints, m_oQuote, null);
            string sError = string.Empty;
            string sResultXml;
            string sPKMessages;
            return oCallConfigurator.ApplyGlobalChangesSeries(ref LIM, string.Empty, oConfigurator.GlobalChangesSeries, ref sError,
                m_bKeepCustomDealerPricing, m_bKeepCustomCustomerPricing, out sResultXml, false, -1, true, out sPKMessages, false);
        }
    }
}

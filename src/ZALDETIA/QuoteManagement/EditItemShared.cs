// Missing type of the program, written from its callers (038 PriroTor, 009's quote screen): the
// line-item editing shared by the quote screens, made for an application object and the programming
// points it calls.
using System;
using System.Collections;
using System.Linq;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CallOldParadigm;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.HelperClasses;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.QuoteManagement
{
    public class EditItemShared
    {
        private readonly clsApplicationObject m_oAppObject;
        private readonly AProgrammingPoints m_oProgrammingPoints;

        public EditItemShared(clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints)
        {
            m_oAppObject = AppObject;
            m_oProgrammingPoints = ProgrammingPoints;
        }

        /// <summary>
        /// Runs the line through the configurator installed for it (its rules and prices with the
        /// user's preferences, keeping custom prices) and puts the result in the quote. Refused on a
        /// read-only quote; without an installed configurator the user is told so.
        /// </summary>
        public bool EditItem(clsQuotation Quote, clsLineItemMaster LIM, clsLineItem SelectedLI, DateTime StartTimeOpenConfigurator, bool AllowMultiselect,
            float CustomerDiscount, bool ReadOnly, bool POView, bool ConfigDrivenGlobalChanges, bool CancelLineEnabled, out EditItemSharedResults Results)
        {
            Results = new EditItemSharedResults { LineItemMasterID = LIM != null ? LIM.LineItemMasterID : Guid.Empty };
            if (LIM == null || ReadOnly)
                return false;

            ConfiguratorStructList oConfigs = m_oAppObject.LocalDataAccess.GetAllConfigurators(true, false);
            ConfiguratorStruct oConfig = oConfigs.FirstOrDefault(c => c.ConfiguratorID == LIM.GetConfiguratorIDForUpdates());
            if (oConfig == null)
            {
                Results.ErrorMessage = HelperClasses.Resources.Strings.NoConfiguratorIsInstalledToConfigureThisItem;
                ZALDETIABox.Show(Results.ErrorMessage, string.Empty);
                return false;
            }

            Hashtable htConfigs = new Hashtable();
            foreach (ConfiguratorStruct oStruct in oConfigs)
                htConfigs[oStruct.ConfiguratorID] = oStruct;
            CallConfigurator oConfigurator = new CallConfigurator(oConfig, m_oAppObject, m_oProgrammingPoints, Quote, htConfigs);
            clsLineItemMaster oLIM = LIM;
            string sError = string.Empty;
            string sResultXml, sMessages;
            if (!oConfigurator.ApplyGlobalChangesSeries(ref oLIM, string.Empty, oConfig.GlobalChangesSeries, ref sError, true, true, out sResultXml, true, -1, true, out sMessages, false))
            {
                Results.ErrorMessage = sError;
                return false;
            }
            Quote.EditLineItemMaster(oLIM);
            OnLineItemEdit(Quote, oLIM.LineItemMasterID);
            UpdateQuoteAfterLineChanges(Quote, CustomerDiscount);
            Results.Changed = true;
            return true;
        }

        /// <summary>
        /// A new line needs the configurator chosen (Guid.Empty: the first one installed); without
        /// one the user is told so. Refused on a read-only quote. The configurators of this source
        /// offer no new-line entry (IConfigurator holds only the global changes), so no line is added.
        /// </summary>
        public bool NewItem(clsQuotation Quote, Guid ConfiguratorChoice, bool ReadOnly, out EditItemSharedResults Results)
        {
            Results = new EditItemSharedResults();
            if (ReadOnly)
                return false;
            ConfiguratorStructList oConfigs = m_oAppObject.LocalDataAccess.GetAllConfigurators(true, false);
            ConfiguratorStruct oConfig = oConfigs.FirstOrDefault(c => ConfiguratorChoice == Guid.Empty || c.ConfiguratorID == ConfiguratorChoice);
            if (oConfig == null)
            {
                Results.ErrorMessage = HelperClasses.Resources.Strings.NoConfiguratorIsInstalledToConfigureThisItem;
                ZALDETIABox.Show(Results.ErrorMessage, string.Empty);
                return false;
            }
            return false;
        }

        /// <summary>A line of the quote was changed: the quote has changes to save.</summary>
        public void OnLineItemEdit(clsQuotation Quote, Guid LineItemMasterID)
        {
            if (Quote.GetLineItemMaster(LineItemMasterID) != null)
                Quote.OnSetQuoteDirty(true, Quote);
        }

        /// <summary>The quote's setup charges and totals after its lines changed.</summary>
        public void UpdateQuoteAfterLineChanges(clsQuotation Quote, float CustomerDiscount)
        {
            PricingHelper.UpdateQuoteAfterLineChanges(Quote, CustomerDiscount, m_oAppObject, m_oProgrammingPoints);
        }
    }
}

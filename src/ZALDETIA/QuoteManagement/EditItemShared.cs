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
        /// Opens the line in the configurator installed for it and puts the finished line in the
        /// quote. Refused on a read-only quote or by the programming points' BeforeEditLineItem; without
        /// an installed configurator the user is told so. AfterEditLineItem follows the edit.
        /// </summary>
        public bool EditItem(clsQuotation Quote, clsLineItemMaster LIM, clsLineItem SelectedLI, DateTime StartTimeOpenConfigurator, bool AllowMultiselect,
            float CustomerDiscount, bool ReadOnly, bool POView, bool ConfigDrivenGlobalChanges, bool CancelLineEnabled, out EditItemSharedResults Results)
        {
            Results = new EditItemSharedResults { LineItemMasterID = LIM != null ? LIM.LineItemMasterID : Guid.Empty };
            if (LIM == null || ReadOnly || !m_oProgrammingPoints.BeforeEditLineItem(Quote, LIM, m_oAppObject))
                return false;

            ConfiguratorStructList oConfigs = m_oAppObject.LocalDataAccess.GetAllConfigurators(true, false);
            ConfiguratorStruct oConfig = oConfigs.FirstOrDefault(c => c.ConfiguratorID == LIM.GetConfiguratorIDForUpdates());
            if (oConfig == null)
            {
                Results.ErrorMessage = HelperClasses.Resources.Strings.NoConfiguratorIsInstalledToConfigureThisItem;
                ZALDETIABox.Show(Results.ErrorMessage, string.Empty);
                return false;
            }

            CallConfiguratorEditParams oParams = new CallConfiguratorEditParams { LineItemMaster = LIM, AllowMultiSelect = AllowMultiselect, ConfiguratorCalledFromPurchaseView = POView };
            if (!NewCallConfigurator(Quote, oConfig, oConfigs).CallConfiguratorEditLineItemMaster(oParams))
                return false;
            clsLineItemMaster oLIM = oParams.LineItemMaster;
            Quote.EditLineItemMaster(oLIM);
            m_oProgrammingPoints.AfterEditLineItem(Quote, oLIM, m_oAppObject);
            OnLineItemEdit(Quote, oLIM.LineItemMasterID);
            UpdateQuoteAfterLineChanges(Quote, CustomerDiscount);
            Results.Changed = true;
            return true;
        }

        /// <summary>
        /// A new line is configured in the configurator chosen (Guid.Empty: the first one installed)
        /// and added to the quote; without one the user is told so. Refused on a read-only quote or by
        /// the programming points' BeforeNewLineItem; AfterNewLineItem follows the added line.
        /// </summary>
        public bool NewItem(clsQuotation Quote, Guid ConfiguratorChoice, bool ReadOnly, out EditItemSharedResults Results)
        {
            Results = new EditItemSharedResults();
            if (ReadOnly || !m_oProgrammingPoints.BeforeNewLineItem(new BeforeNewLineItemParam(m_oAppObject, Quote)))
                return false;
            ConfiguratorStructList oConfigs = m_oAppObject.LocalDataAccess.GetAllConfigurators(true, false);
            ConfiguratorStruct oConfig = oConfigs.FirstOrDefault(c => ConfiguratorChoice == Guid.Empty || c.ConfiguratorID == ConfiguratorChoice);
            if (oConfig == null)
            {
                Results.ErrorMessage = HelperClasses.Resources.Strings.NoConfiguratorIsInstalledToConfigureThisItem;
                ZALDETIABox.Show(Results.ErrorMessage, string.Empty);
                return false;
            }
            CallConfiguratorNewParams oParams = new CallConfiguratorNewParams { LineItemMaster = new clsLineItemMaster(Quote.LineItemMasterCount() + 1) { ConfiguratorID = oConfig.ConfiguratorID } };
            if (!NewCallConfigurator(Quote, oConfig, oConfigs).NewLineItemMasterFromWindowSetID(oParams))
                return false;
            Quote.AddLineItemMaster(oParams.LineItemMaster);
            m_oProgrammingPoints.AfterNewLineItem(Quote, oParams.LineItemMaster, m_oAppObject);
            Results.LineItemMasterID = oParams.LineItemMaster.LineItemMasterID;
            Results.Changed = true;
            return true;
        }

        /// <summary>The call of the line's configurator, with every installed configurator by ID.</summary>
        private CallConfigurator NewCallConfigurator(clsQuotation Quote, ConfiguratorStruct Config, ConfiguratorStructList Configs)
        {
            Hashtable htConfigs = new Hashtable();
            foreach (ConfiguratorStruct oStruct in Configs)
                htConfigs[oStruct.ConfiguratorID] = oStruct;
            return new CallConfigurator(Config, m_oAppObject, m_oProgrammingPoints, Quote, htConfigs);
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

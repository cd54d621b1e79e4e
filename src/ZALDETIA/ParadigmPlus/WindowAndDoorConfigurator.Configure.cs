// Missing piece of WindowAndDoorConfigurator (part 011), written from its callers (CallConfigurator's edit and
// new-line calls, for the quote screen of 009 and PeldaRo's SKU entry) and the pieces it joins: StartEditSession
// and the WPF configurator controls of 016 in their ConfiguratorWindow.
using System;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.WindowAndDoorConfiguratorInterface;

namespace ZALDETIA.ParadigmPlus
{
    public partial class WindowAndDoorConfigurator
    {
        /// <summary>
        /// The configurator's edit and new-line entry: a configuration session of Params.LineItemMaster, or of a new
        /// line from Params.BaseLIMObjectForNewLine holding the window set WindowSetID (0: the product is chosen in the
        /// window), opens in the configurator window. Finish hands the built line back in Params.LineItemMasterList;
        /// false when the window was closed without finishing.
        /// </summary>
        public bool ConfigureLineItemMaster(ConfiguratorLineItemMasterParams Params, int WindowSetID, bool ReadOnly)
        {
            BusinessLogic.AddFormBusinessLogic oAddForm = new BusinessLogic.AddFormBusinessLogic(m_dctDataAccess, m_ConfigAppObject, false);
            BusinessLogic.ConfigurationSession oSession = StartLineSession(Params, WindowSetID, oAddForm);
            if (!ShowConfiguratorWindow(oSession, Params.LineItemMaster ?? Params.BaseLIMObjectForNewLine, Params.LineItemMaster == null, ReadOnly, oAddForm))
                return false;
            Params.LineItemMasterList = oSession.Parameters.OutputLineItemMasters;
            return Params.LineItemMasterList.Count > 0;
        }

        /// <summary>
        /// The line's session (StartEditSession); a new line's window set is added to its group as the add form adds it.
        /// The session's group is the configurator's current group, which GetLineItemMaster reads.
        /// </summary>
        private BusinessLogic.ConfigurationSession StartLineSession(ConfiguratorLineItemMasterParams Params, int WindowSetID, BusinessLogic.AddFormBusinessLogic AddForm)
        {
            BusinessLogic.ConfigurationSession oSession = StartEditSession(Params.LineItemMaster, null, Params.BaseLIMObjectForNewLine, false, false, null);
            if (WindowSetID > 0)
            {
                AWindowGroup oGroup = oSession.WindowGroup;
                bool bLimitationFound;
                AddForm.RunLogicForWindowSetAdd(out bLimitationFound, ref oGroup, AddForm.RetrieveChosenWindowsetObject(WindowSetID, oDA.CurrentBrandID, oGroup), EUnitType.Window, null, Guid.Empty, null);
            }
            windowgroup = oSession.WindowGroup;
            return oSession;
        }

        /// <summary>
        /// Shows the session in a ConfiguratorWindow hosting the UX configurator (the brand's UseUXConfigurator setting),
        /// else the steps configurator; the control's Finish adds the group's line to the session's output.
        /// </summary>
        private bool ShowConfiguratorWindow(BusinessLogic.ConfigurationSession Session, clsLineItemMaster Line, bool ForNewLine, bool ReadOnly, BusinessLogic.AddFormBusinessLogic AddForm)
        {
            DECGraphic.CombinedProductSelectionAndDECConfiguration oConfiguration = new DECGraphic.CombinedProductSelectionAndDECConfiguration
            {
                ConfiguratorAppConfig = oDA.ParadigmPlusAppConfig, AllDataAccess = m_dctDataAccess, MainDataAccess = oDA, ConfiguratorAppObject = m_ConfigAppObject,
                BraberenApplicationObject = ApplicationObject, BraberenAppConfig = m_oAppConfigCP, ProgrammingPoints = ProgrammingPoints, User = m_oUser, Quote = m_oQuote,
                WindowGroup = Session.WindowGroup, ReadOnly = ReadOnly, Debug = bDebug, Token = m_sToken, TokenID = m_iToken, MainBrandId = m_iCurrentBrandID,
                NoClientStockUnits = m_NoClientStockUnits, ScreensRequired = bScreensRequired, SpecialOrderUnitByDefault = bSpecialOrderUnit, ParadigmPerformanceList = ppl
            };
            BusinessLogic.ItemBusinessLogic oItems = new BusinessLogic.ItemBusinessLogic(m_dctDataAccess, oDA.ParadigmPlusAppConfig, ApplicationObject);
            DECGraphic.ConfiguratorWindow oWindow = new DECGraphic.ConfiguratorWindow { Title = m_oAppConfigCP == null ? null : m_oAppConfigCP.ApplicationName };
            bool bFinished = false;
            EventHandler dFinished = (o, e) => { Session.AddOutputLine(); bFinished = true; };
            if (UseUXConfigurator())
            {
                DECGraphic.UXConfiguratorControl oControl = new DECGraphic.UXConfiguratorControl
                {
                    Configuration = oConfiguration, WindowGroup = Session.WindowGroup, AddFormBusinessLogic = AddForm, ItemBusinessLogic = oItems, NextLIM = Line,
                    NumericDisplayParameters = NumericDisplayParameters, Context = BusinessLogic.ConfigurationSessionContexts.Normal, ParentForm = oWindow
                };
                oControl.Finished += dFinished;
                oWindow.Content = oControl;
                oControl.BeginConfiguration();
            }
            else
            {
                DECGraphic.Steps.StepsConfiguratorControl oControl = new DECGraphic.Steps.StepsConfiguratorControl
                {
                    Configuration = oConfiguration, WindowGroup = Session.WindowGroup, AddFormBusinessLogic = AddForm, ItemBusinessLogic = oItems, NextLIM = Line,
                    NumericDisplayParameters = NumericDisplayParameters, Context = BusinessLogic.ConfigurationSessionContexts.Normal, ParentWindow = oWindow
                };
                oControl.Finished += dFinished;
                oWindow.Content = oControl;
                oControl.BeginConfiguration(ForNewLine);
            }
            oWindow.ShowDialog();
            return bFinished;
        }
    }
}

/*
 * Implements the configurator's line-item operations, which mostly convert a quote line item
 * master into a window group, read or change that group, and hand back XML, serialized text, a
 * converted line or drawing data. Translation runs any custom programming-point logic first,
 * checks that the line's brand matches the current brand, converts the line and then translates
 * its descriptions. PK error visibility is switched on for a conversion and switched back off in a
 * finally block. Lead time, answer lookup and prime-container retrieval each convert the stored
 * line again before reading from the result. InitializeNoDomain builds the app config, programming
 * points, data access and token, and must run before the other operations use that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Xml;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.ABTesting;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.User;
using ZALDETIA.ParadigmPlus.I18N;
using Strings = ZALDETIA.ParadigmPlus.I18N.Strings;
using ZALDETIA.WindowAndDoorConfiguratorInterface;

namespace ZALDETIA.ParadigmPlus
{
    // the catalogue data access (a namespace ZALDETIA.LocalDataAccess holds the quote database)
    using LocalDataAccess = ZALDETIA.ParadigmPlus.Data.LocalDataAccess;
    public partial class WindowAndDoorConfigurator : MarshalByRefObject, IABTestConsumer, IABTestConsumerInAppDomain, IConfigurator, IWindowAndDoorConfigurator, IConfiguratorNoDomain
    {
        #region IConfigurator3 Implementation

        /// <summary>
        /// Translates an XML serialized description to a lineitem and generates a lineitem description.
        /// </summary>
        /// <param name="paramsSerialization">XML serialized params to send to TranslateLineItemDescription.</param>
        /// <returns>A translation return code.</returns>
        public virtual TranslatorReturnCodes TranslateLineItemDescription(ref string paramsSerialization)
        {
            // The caller's settings arrive as one serialized string; they are loaded into a params
            // object so the typed overload can work on them.
            CallConfiguratorTranslateLineItemDescriptionParams mainParams = new CallConfiguratorTranslateLineItemDescriptionParams();
            mainParams.LoadSerialization(paramsSerialization);

            // Translate the line.
            TranslatorReturnCodes iReturn = TranslateLineItemDescription(mainParams);

            // Serialize the possibly changed description back.
            paramsSerialization = mainParams.GetSerialization();

            // By now the serialization has been written back into the ref argument, so the caller
            // gets any changed description and error message with the return code.
            return iReturn;
        }

        /// <summary>
        /// The result starts as Error and becomes Success only when the description translation
        /// itself succeeds. Early hook failures, brand mismatch and exceptions all leave an error
        /// message in mainParams.
        /// </summary>
        public TranslatorReturnCodes TranslateLineItemDescription(CallConfiguratorTranslateLineItemDescriptionParams mainParams)
        {
            TranslatorReturnCodes iReturn = TranslatorReturnCodes.Error;

            try
            {
                // Custom translation logic runs only when both programming points and an
                // application object exist; otherwise the built-in path runs on its own.
                if (this.ProgrammingPoints != null && this.ApplicationObject != null)
                {
                    ConfiguratorTranslateLineItemDescriptionSettings t = new ConfiguratorTranslateLineItemDescriptionSettings(this.ApplicationObject, m_oQuote, mainParams.LineItemMaster);
                    t.TranslationCulture = mainParams.TranslationCulture;
                    t.ErrorMessage = string.Empty;
                    t.ParentWindowHandle = ParentWindowHandle;                    

                    // The client ID comes from the client info when present, else from the quote;
                    // with neither, it is left unset.
                    if (oClientInfo != null) 
                    { 
                        t.ClientID = oClientInfo.ClientID; 
                    }
                    else if (m_oQuote != null) 
                    { 
                        t.ClientID = m_oQuote.ClientID; 
                    }

                    TranslatorReturnCodes programmingPointsReturnCode = this.ProgrammingPoints.RunCustomLogicForConfiguratorTranslateLineItemDescription(t);
                    // Any non-Success code from the custom logic stops the built-in translation,
                    // and that code is returned as is. The finally block below still runs on this
                    // path.
                    if (programmingPointsReturnCode != TranslatorReturnCodes.Success)
                    {
                        mainParams.ErrorMessage = t.ErrorMessage;
                        return programmingPointsReturnCode;
                    }
                }


                // The data access reports culture is set before conversion so the translated
                // descriptions come out in the requested culture.
                oDA.ReportsCulture = mainParams.TranslationCulture;
                mainParams.ErrorMessage = string.Empty;

                // A line that holds an assessment without a configuration skips the brand check
                // below and is converted with its own assessment brand's data access.
                bool unknownWin = mainParams.LineItemMaster.HasAssessmentWithoutConfiguration(); // LineItemMaster is unknown, need to load and convert first

                // Example: current brand 3 and line brand 5 give a brand-mismatch error XML, no
                // conversion, and a return of Error.
                if (!unknownWin && (mainParams.LineItemMaster.BrandID != m_iCurrentBrandID))
                {
                    string sError = string.Format(Strings.TheCurrentBrand0DoesNotMatchTheBrandOfTheLineBeingUpdated1,
                                       m_iCurrentBrandID, mainParams.LineItemMaster.BrandID);
                    mainParams.ErrorMessage = GenerateErrorXML(sError, PKConversionErrorLevels.Error, sError);
                }
                else
                {
                    // We translate the line description so respect the mainParams.Preferences
                    //Users are worried about performance, when using replace localizations instead of putting localization on every translation call.
                    ModfifyPkErrorXML(true);

                    // Error visibility was switched on just before this, and is switched back off
                    // in the finally block on every exit.
                    ZALDETIA.ParadigmPlus.BusinessLogic.Convertor lineConvertor = GetConvertor();

                    AWindowGroup aWG;

                    // Known lines are converted with the current data access; the values below are
                    // replaced only for assessment lines.
                    Data.IAppDataAccess unknownWinDataAccess = this.oDA;
                    TQWinAssessmentTypes unknownWinAssessmentType = TQWinAssessmentTypes.NotSpecified;
                    if (unknownWin)
                    {
                        // Data access is looked up by the assessment's brand ID, and that brand's
                        // configuration file is loaded before it is used to convert.
                        unknownWinDataAccess = m_dctDataAccess.All[mainParams.LineItemMaster.TouchQuote.AssessmentBrandID];
                        unknownWinDataAccess.LoadBrandConfigurationFile();
                        unknownWinAssessmentType = TQWinAssessmentTypes.SupportAny;
                    }

                    // Preferences are passed only when the chosen data access's config asks for
                    // them to be applied to lost answers on update; otherwise null is passed.
                    ZALDETIA.ParadigmPlus.BusinessLogic.ConvertLIMToWGParams convertLIMToWGParams = new ZALDETIA.ParadigmPlus.BusinessLogic.ConvertLIMToWGParams()
                    {
                        LoadAssessmentConfiguration = unknownWinAssessmentType,
                        DataAccess = unknownWinDataAccess,
                        ScreensRequired = bScreensRequired,
                        Preferences = unknownWinDataAccess.ParadigmPlusAppConfig.ApplyPrefsToLostAnswersOnUpdate ? this.m_lPreferences : null,
                        ParentConfiguratorType = this.ParentConfiguratorType,
                        UpdateTheWorld = true,                        
                    };
                                        
                    aWG = lineConvertor.ConvertLIMToWG(mainParams.LineItemMaster, convertLIMToWGParams);

                    // The PK update messages from conversion replace the error message cleared
                    // earlier, even when the translation below succeeds.
                    mainParams.ErrorMessage = convertLIMToWGParams.PKUpdateMessages;

                    if (lineConvertor.TranslateLineDescriptions(mainParams.LineItemMaster, aWG))
                    {
                        iReturn = TranslatorReturnCodes.Success;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception becomes fatal error XML in the params, and the return code stays
                // Error.
                mainParams.ErrorMessage = GenerateFatalErrorXML(ex);
            }
            finally
            {
                // Resetting error visibility is wrapped in its own try so an exception here cannot
                // replace the result or the exception of the main block.
                try
                {
                    // Reset error visibility flag
                    ModfifyPkErrorXML(false);
                }
                catch
                {
                    // Be careful not to abort the thread!
                }
            }

            return iReturn;
        }

        /// <summary>
        /// Builds a text listing of every mull window group under the given group, one line per
        /// group, with line number, unit type and ID.
        /// </summary>
        private string BuildWGIDsString(AWindowGroup winGroup)
        {
            // The heading line says that these IDs correlate to line item IDs.
            StringBuilder sb = new StringBuilder("MullWindowGroupIDs (These correlate to LineItemIDs): " + Environment.NewLine);

            // We don't want to use recursion so use a stack.
            Stack<AMullWindowGroup> stack = new Stack<AMullWindowGroup>();

            // The children are startingly children of the winGroup object.
            foreach (AMullWindowGroup child in winGroup.mullWindowGroups)
            {
                // Top-level groups are pushed in list order, so they pop in reverse. With
                // top-level A and B, B and all its descendants are listed before A.
                stack.Push(child);
            }

            // A depth-first walk with an explicit stack. Each popped group is written and then its
            // children are pushed, so nested groups of any depth are visited.
            while (stack.Count > 0)
            {
                AMullWindowGroup mullWindowGroup = stack.Pop();

                sb.AppendLine("Number: " + mullWindowGroup.LineNumber + ", UnitType: " + mullWindowGroup.CommonDLL.UnitType + ", ID: " + mullWindowGroup.ID);

                foreach (AMullWindowGroup child in mullWindowGroup.Children)
                {
                    stack.Push(child);
                }
            }

            return sb.ToString();
        }
        #endregion

        #region UpdateLeadTime / GetLeadTime

        /// <summary>
        /// Returns lead-time XML for the line, one LI element per top-level mull window group. Each
        /// element holds a line item ID, a lead time (LT) and a purchasing lead time (PLT).
        /// </summary>
        public virtual string GetLeadTime(clsLineItemMaster lom)
        {
            MullWindowGroupList wgl = null;

            XmlDocument doc;
            XmlAttribute attrib;
            XmlNode bnode;
            int iLT;
            int iElement = 0;

            doc = new XmlDocument();
            // The LeadTime wrapper only acts as a parent here; the result is taken from the inner
            // leadtime element, so the wrapper is not in the output.
            doc.LoadXml("<LeadTime></LeadTime>");
            XmlNode node = doc.DocumentElement;

            bnode = doc.CreateNode(XmlNodeType.Element, "leadtime", "");
            attrib = doc.CreateAttribute("version");
            attrib.Value = "1.0";
            bnode.Attributes.Append(attrib);
            node.AppendChild(bnode);
            // From here on, node is the versioned leadtime element, and each LI is appended under
            // it.
            node = node.FirstChild;


            //Load the Window
            ZALDETIA.ParadigmPlus.BusinessLogic.Convertor cnv = GetConvertor();

            // The line is converted again, and only its top-level mull window groups are read.
            wgl = ConvertExistingLIMToWG(lom, false, TQWinAssessmentTypes.NotSpecified, true).mullWindowGroups;

            AMullWindowGroup amwg;

            // Example: two groups with lead times 5 and 8 give leadtime version 1.0 holding LI
            // with LT 5 and LI with LT 8, plus each group's PLT.
            for (int i = 0; i < wgl.Count; i++)
            {
                amwg = wgl[i];

                iLT = amwg.LeadTime;

                bnode = doc.CreateNode(XmlNodeType.Element, "LI", "");

                attrib = doc.CreateAttribute("ID");

                // Handle index out of bounds exception
                if (i < lom.LineItems.Count)
                {
                    // Groups are matched to line items by position, so group i takes the ID of
                    // lom.LineItems[i].
                    clsLineItem iLineItem = lom.LineItems[i];
                    attrib.Value = iLineItem.LineItemID.ToString();

                }
                else
                {
                    // When there are more groups than line items, the extra LI elements get
                    // Guid.Empty as their ID instead of throwing.
                    attrib.Value = Guid.Empty.ToString();
                }

                bnode.Attributes.Append(attrib);

                attrib = doc.CreateAttribute("LT");
                attrib.Value = iLT.ToString();
                bnode.Attributes.Append(attrib);

                attrib = doc.CreateAttribute("PLT");
                attrib.Value = amwg.PurchasingLeadTime.ToString();
                bnode.Attributes.Append(attrib);

                node.AppendChild(bnode);

                iElement++;
            }

            return node.OuterXml;
        }

        #endregion UpdateLeadTime / GetLeadTime

        #region GetLineItemMaster

        /// <summary>
        /// Builds a line item master from the current window group field. It returns false and
        /// leaves lom untouched when there is no window group.
        /// </summary>
        public bool GetLineItemMaster(ref clsLineItemMaster lom)
        {
            bool iReturn = false;

            if (windowgroup != null)
            {
                // The existing lom is passed in and replaced by the result of the new-line
                // conversion.
                lom = ConvertWGToLIMForNewLine(lom, windowgroup, ConfigurationStatus.NotSpecified, false, true);
                iReturn = true;
            }

            return iReturn;
        }

        #endregion GetLineItemMaster

        #region GenerateLineItemMaster

        /// <summary>
        /// Converts a window group into a line item master. A null group gives a false return and a
        /// null OutputLine.
        /// </summary>
        public bool GenerateLineItemMaster(AWindowGroup oWG, out clsLineItemMaster OutputLine, clsLineItemMaster oOriginalLine)
        {
            bool iReturn = false;

            OutputLine = null;

            //windowgroup can be grabbed from WindowGroup property
            if (oWG != null)
            {
                if (oOriginalLine == null)
                {
                    // With no original line, the group is converted as a new line.
                    OutputLine = ConvertWGToLIMForNewLine(null, oWG, ConfigurationStatus.NotSpecified, false, true);
                }
                else
                {
                    // With an original line, the existing-line conversion is used so the result is
                    // built from that line.
                    OutputLine = ConvertWGToLIMForExistingLine(oOriginalLine, oWG, false, true, false, true, false, false, true,
                        InitialConfigurationMethods.NotSpecified, false, null, false);
                }

                iReturn = true;
            }

            return iReturn;
        }
        #endregion GenerateLineItemMaster

        #region GetPKData

        // Allows getting multiple answers and descriptions by answer
        public bool GetPKData(clsLineItemMaster lom, ref string Data)
        {
            // Data holds a serialized name/ID/value list. It is parsed outside the try below, so a
            // parse failure goes to the caller instead of returning false.
            NameGuidValueList ngvl = new NameGuidValueList();
            ngvl.LoadSerialization(Data);

            bool iReturn = false;

            try
            {
                //Change Visibility for Error Optimization
                ModfifyPkErrorXML(true);

                //Load the Window
                ZALDETIA.ParadigmPlus.BusinessLogic.Convertor cnv = GetConvertor();

                // The line is converted to a window group, and each requested answer is then
                // looked up in its windows.
                AWindowGroup wg = ConvertExistingLIMToWG(lom, false, TQWinAssessmentTypes.NotSpecified, true);

                foreach (NameGuidValue item in ngvl)
                {
                    foreach (AWindowset set in wg.WindowSets)
                    {
                        foreach (AWindow win in set.Windows)
                        {                            
                            // An item with Guid.Empty as its ID matches every window in every
                            // window set; any other ID matches only the window with that ID.
                            if (item.ID == Guid.Empty || win.ID == item.ID)
                            {
                                foreach (QuestionGroup qg in win.QuestionGroups)
                                {
                                    foreach (Question q in qg.Questions)
                                    {
                                        // An answer matches on either display name or backend
                                        // name, and gets the question's current string value as
                                        // text.
                                        if (q.DisplayName == item.Name || q.BackendName == item.Name)
                                        {
                                            item.Value = q.CurrentStringValue;
                                            // The break only leaves the current question group.
                                            // Later groups and windows can overwrite the value, so
                                            // the last match visited wins. Example: an empty-ID
                                            // item named Color with matches in two windows ends up
                                            // with the second window's value.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Data is rewritten only after every item has been looked up. If an exception
                // occurs, the catch leaves Data as it was and the method returns false.
                Data = ngvl.GetSerialization();
                iReturn = true;

            }
            catch
            {
                //Do Nothing
            }
            finally
            {
                // Error visibility is switched back off whether or not the lookup threw.
                ModfifyPkErrorXML(false);
            }

            // The result is true only when the answers were filled and serialized back.
            return iReturn;
        }
        #endregion GetPKData

        #region GetPrimeContainers

        public System.Collections.ArrayList GetPrimeContainers(ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster lom, int DrawSection)
        {
            // The stored line is converted to a window group, and the work is done by the private
            // overload for the requested drawing section.
            AWindowGroup wg = ConvertExistingLIMToWG(lom, false, TQWinAssessmentTypes.NotSpecified, true);

            return GetPrimeContainers(wg, DrawSection);
        }

        /// <summary>
        /// Returns the ArrayList of PrimeContainers from the WindowGroup
        /// </summary>
        /// <param name="UnitConfiguration">The Unit Configuration From which to read the PrimeContainers</param>
        /// <param name="DrawSection">Which Drawing Section to look at.</param>
        /// <returns></returns>
        public System.Collections.ArrayList GetPrimeContainersFromUnitConfig(string UnitConfiguration, int DrawSection)
        {
            /* Instantiate the convertor object */
            ZALDETIA.ParadigmPlus.BusinessLogic.Convertor cnv = GetConvertor();

            /* Convert the UnitConfiguration to a WG */
            ConvertLIMToWGParams convertLIMToWGParams = new ConvertLIMToWGParams()
            {
                DataAccess = oDA,
                ScreensRequired = bScreensRequired,
                ParentConfiguratorType = this.ParentConfiguratorType,
                UpdateTheWorld = true,
            };

            // The unit configuration string is converted with the current data access. No
            // preferences or assessment type are set, so the params object keeps its defaults for
            // those.
            AWindowGroup wg = cnv.ConvertConfigToWG(UnitConfiguration, convertLIMToWGParams);

            return GetPrimeContainers(wg, DrawSection);
        }

        /// <summary>
        /// Returns an ArrayList whose first entry is the main group's prime containers, followed by
        /// one entry for each mull window group.
        /// </summary>
        private System.Collections.ArrayList GetPrimeContainers(AWindowGroup oWG, int DrawSection)
        {
            /* WG Copy Below */
            DrawingSection section = null;

            // The drawing section is looked up by its draw-me number. It stays null if no drawings
            // are available or none has that number.
            DrawingSectionList l = oWG.GetAvailableDrawings();

            /* Make Sure that the section exists */
            if (l != null)
            {
                section = l.FindByDrawMeNumber(DrawSection);
            }

            /* Variables for returns */
            System.Collections.ArrayList returnVal = new System.Collections.ArrayList();

            // Grille steps are set up before any containers are collected, so the containers below
            // are read after that setup.
            oWG.GrilleEngine.SetupSteps();

            if (section == null)
            {
                // With no matching section, the main group falls back to the overload that takes
                // the raw drawing section number.
                returnVal.Add(oWG.GetPrimeContainers(DrawSection));
            }
            else
            {
                returnVal.Add(oWG.GetPrimeContainers(section));
            }

            /* Load Mulls */
            foreach (AMullWindowGroup MWG in oWG.GetMullWindowGroups(true))
            {
                // Mull groups always get the section object, which is null when no match was found
                // above.
                returnVal.Add(MWG.GetPrimeContainers(section));
            }

            return returnVal;
        }

        /// <summary>
        /// Returns the same list layout as the private overload, main group first and then each
        /// mull group, but uses the overloads that take no drawing section.
        /// </summary>
        public System.Collections.ArrayList GetPrimeContainers(ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster lom)
        {
            System.Collections.ArrayList returnVal = new System.Collections.ArrayList();

            AWindowGroup wgMain = ConvertExistingLIMToWG(lom, false, TQWinAssessmentTypes.NotSpecified, true);

            returnVal.Add(wgMain.GetPrimeContainers(false));

            foreach (AMullWindowGroup MWG in wgMain.GetMullWindowGroups(true))
            {
                returnVal.Add(MWG.GetPrimeContainers());
            }

            return returnVal;
        }

        #endregion GetPrimeContainers

        #region Methods

        #region NoDomain Implementation

        /// <summary>
        /// Sets up the configurator for use without a separate domain. This includes preferences,
        /// the property bag, app config, programming points, application object, data access and
        /// token. Preferences and the web context are expected to be set before this call.
        /// </summary>
        public void InitializeNoDomain(clsPreferencesList preferences, string ParadigmPlusConfigFileOverridePath)
        {
            m_bRunNomenclaturePKTesting = RunNomenclaturePKTest;
            
            // Save the Preferences settings.
            m_lPreferences = preferences;

            // Create a new PropertyBag
            m_ahPropertyBag = new Hashtable();

            // boolean for web plan entry
            if (WebContext == WebConfiguratorContext.DesignPoint)
            {
                // At most one context flag goes into the new property bag; an unmatched WebContext
                // adds none.
                m_ahPropertyBag.Add("DesignPoint", true);
            }
            else if (WebContext == WebConfiguratorContext.TabletBrabeRen)
            {
                m_ahPropertyBag.Add("TabletBrabeRen", true);
            }
            else if (WebContext == WebConfiguratorContext.SecondMeasure)
            {
                m_ahPropertyBag.Add("SecondMeasure", true);
            }
            else if (WebContext == WebConfiguratorContext.WebAPI)
            {
                // The web-facing contexts WebAPI, WebBrabeRen, Inspire and View turn off brand
                // change on edit here, before the config-based check below.
                AllowChangeBrandOnEdit = false;// Don't allow for web
                m_ahPropertyBag.Add("WebAPI", true);
            }
            else if (WebContext == WebConfiguratorContext.WebBrabeRen)
            {
                AllowChangeBrandOnEdit = false;// Don't allow for web
                m_ahPropertyBag.Add("WebBrabeRen", true);
            }
            else if (WebContext == WebConfiguratorContext.Inspire)
            {
                AllowChangeBrandOnEdit = false;// Don't allow for web
                m_ahPropertyBag.Add("Inspire", true);
            }
            else if (WebContext == WebConfiguratorContext.TouchQuoteForWindows)
            {
                m_ahPropertyBag.Add("TouchQuoteForWindows", true);
            }
            else if (WebContext == WebConfiguratorContext.View)
            {
                AllowChangeBrandOnEdit = false;// Don't allow for web
                m_ahPropertyBag.Add("View", true);
            }
            else if(WebContext == WebConfiguratorContext.ImportUnit)
            {
                m_ahPropertyBag.Add("ImportUnit", true);
            }

            // A null override path becomes an empty string before the config is built from the
            // user XML.
            ParadigmPlusAppConfig appcfg = new ParadigmPlusAppConfig(UserXML, ParadigmPlusConfigFileOverridePath ?? string.Empty);
            m_ConfigAppObject.AppConfig = appcfg;

            // Update the AppConfig
            appcfg.CalculateDPRatings = bCalculateDPRatings;
            appcfg.LockMullType = bLockMullType;

            // PrepareAppConfigCP must run before these copies, since the values below are read
            // from m_oAppConfigCP.
            PrepareAppConfigCP();

            // Set up an Application Object so the Remote Class can get 
            // individual settings from the config as needed.         
            appcfg.CommentDefaultValue = m_oAppConfigCP.CommentDefaultValue;
            appcfg.CommentRoomFieldLength = m_oAppConfigCP.CommentRoomFieldLength;
            appcfg.CommentRoomFieldTitle = m_oAppConfigCP.CommentRoomFieldTitle;
            appcfg.CustomRenderBackgroundImage = m_oAppConfigCP.CustomRenderBackgroundImage;
            appcfg.TerminalServerDatabaseDirectory = m_oAppConfigCP.TerminalServerDatabaseDirectory;
            appcfg.UseSharedAppFolderForTerminalServices = m_oAppConfigCP.UseSharedAppFolderForTerminalServices;
            appcfg.SharedDatabasesForTerminalServices = m_oAppConfigCP.SharedDatabasesForTerminalServices;
            appcfg.TerminalServicesSharedPKDatabaseMinimumPKVersion = m_oAppConfigCP.TerminalServicesSharedPKDatabaseMinimumPKVersion;

            if (DebugMode)
            {
                appcfg.CanViewQAScriptHistory = true;
            }

            // Pass in changes made to the check for translation prefs
            QuotingPreferences.CheckForTranslation = m_oAppConfigCP.CheckForTranslatedPrefsGlobalChanges;

            if (this.ProgrammingPoints == null)
            {
                // The custom assembly path is the lowercased PK path with the lowercased private
                // path removed. Example: PK path C:\App\Private\PK and private path C:\App\Private
                // give \pk.
                string sCustomAssemblyPath = spkpath.ToLower().Replace(sprivatepath.ToLower(), "");
                // Programming points are created only once; an instance set earlier is kept.
                this.ProgrammingPoints = ProgrammingPointsHelper.CreateProgrammingPoints(m_oAppConfigCP, sCustomAssemblyPath);
            }

            // Initialize ApplicationObject
            if (this.ApplicationObject == null && !string.IsNullOrEmpty(ApplicationObjectSerialized))
            {
                // The application object is rebuilt from its serialization only when none exists
                // and serialized text was supplied, using the same config and user.
                ApplicationObject = new ZALDETIA.ApplicationObject.clsApplicationObject(true);
                ZALDETIA.ApplicationObject.ApplicationObjectCreationParams appObjAppObjCreationParams = new ZALDETIA.ApplicationObject.ApplicationObjectCreationParams();
                appObjAppObjCreationParams.AppConfig = m_oAppConfigCP;
                appObjAppObjCreationParams.User = m_oUser;

                ApplicationObject.LoadSerialization(ApplicationObjectSerialized, appObjAppObjCreationParams);
            }

            if (ProdNodeImageOverlayRepository == null && !string.IsNullOrEmpty(ProdNodeImageOverlayRepositorySerialized))
            {
                // The shared repository instance is loaded from the supplied serialization only
                // when no repository is set yet.
                ProdNodeImageOverlayRepository = CommonLibrary.ProdNodeImageOverlayRepository.Instance;
                ProdNodeImageOverlayRepository.LoadSerialization(ProdNodeImageOverlayRepositorySerialized);
            }
            
            // Turn on performance counters
            if (appcfg.GeneratePerformanceCounters == true)
            {
                // The performance list exists only when the config asks for counters; otherwise
                // ppl is null.
                ppl = new ParadigmPerformanceList();
            }
            else
            {
                ppl = null;
            }

            if (m_oUser == null || !m_oUser.ValidateSecurity("CanUseStockUnits"))
            {
                // Stock units are turned off for a missing user or a user without that right;
                // nothing here turns them back on.
                m_NoClientStockUnits = true;
            }

            if (AllowChangeBrandOnEdit)
            {
                // Brand change on edit can only be turned off here. It stays on only with all
                // brands in the product tree, no token filtering, a non-sunroom configurator type
                // and the UX configurator in use.
                AllowChangeBrandOnEdit = (appcfg.LoadAllBrandsIntoProductTree && !appcfg.UseTokenFiltering && this.WindowAndDoorConfiguratorType != WindowAndDoorConfiguratorTypes.Sunroom && this.UseUXConfigurator(appcfg));
            }
            
            // Setup the DataAccess
            oDA = InitializeDataAccess(bRemote, false, false, null, appcfg);

            // Translate the Token.
            m_iToken = TranslateToken(m_sToken, oDA);

            // The current brand becomes the previous brand, and the previous tree is reset to -1,
            // so later brand and tree changes are measured from this point.
            m_iPrevBrandID = m_iCurrentBrandID;
            m_iPrevTreeID = -1;

            // Throw an exception if the data access cannot support dbdriven pk

            if ((!bRemote) && (bDebug) && (ePKDataMethod == PKDataMethods.FromDB) && ((LocalDataAccess) oDA).CannotUseDBDriven())
                throw new ApplicationException(Strings.TheLocalDatabaseForThisPKVersionDoesNotSupportTheFromDBOptionDBDrivenPKSwitchToTheFromPKOptionPKDrivenPKOrUseTheRemoteDatabase);
        
            // Token translation above needs the data access, so it follows InitializeDataAccess.
            // The cast in the debug check is reached only when the data access is not remote.
            if (this.ConfigurationSessionPerformanceData != null)
                this.ConfigurationSessionPerformanceData.UseUXConfigurator = UseUXConfigurator(oDA.ParadigmPlusAppConfig);
        }

        /// <summary>
        /// Uses no config override path, which the main overload turns into an empty string.
        /// </summary>
        public void InitializeNoDomain(clsPreferencesList preferences)
        {
            InitializeNoDomain(preferences, null);
        }

        #endregion NoDomain Implementation
        #endregion
    }
}

// Missing piece of WindowAndDoorConfigurator (part 011), written from its other pieces: the conversions
// between the session's quote lines (clsLineItemMaster) and window groups, through the Convertor of 012.
using System;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus
{
    public partial class WindowAndDoorConfigurator
    {
        // the window group of the current configuring session
        private AWindowGroup windowgroup;

        // the PK error mode that was in force before a conversion hid PK errors
        private ZALDETIA.PKError.clsPKError.Modes m_ePKErrorModeBefore;

        /// <summary>
        /// While a line is converted, errors of the PK library are recorded rather than shown (unless the
        /// configurator runs in debug mode); false puts back the mode that was in force before.
        /// </summary>
        private void ModfifyPkErrorXML(bool HideErrors)
        {
            if (HideErrors)
            {
                m_ePKErrorModeBefore = ZALDETIA.PKError.clsPKError.Mode;
                ZALDETIA.PKError.clsPKError.Mode = DebugMode ? ZALDETIA.PKError.clsPKError.Modes.DIAG : ZALDETIA.PKError.clsPKError.Modes.Normal;
            }
            else
            {
                ZALDETIA.PKError.clsPKError.Mode = m_ePKErrorModeBefore;
            }
        }

        /// <summary>A new, empty window group of the current brand for the line.</summary>
        private AWindowGroup GetNewWindowGroup(clsLineItemMaster StartingLine)
        {
            AWindowGroup oGroup = Convertor.GetNewWindowGroup(StartingLine, oDA, bScreensRequired, WebContext, false);
            oGroup.DataAccess = oDA;
            return oGroup;
        }

        /// <summary>The window group of a configured line, loaded with the current brand's data access.</summary>
        private AWindowGroup ConvertExistingLIMToWG(clsLineItemMaster LineItemMaster, bool CheckPKUpdate, TQWinAssessmentTypes LoadAssessmentConfiguration, bool UpdateTheWorld)
        {
            ConvertLIMToWGParams oParams = new ConvertLIMToWGParams()
            {
                DataAccess = oDA,
                ScreensRequired = bScreensRequired,
                ParentConfiguratorType = this.ParentConfiguratorType,
                LoadAssessmentConfiguration = LoadAssessmentConfiguration,
                CheckPKUpdate = CheckPKUpdate,
                UpdateTheWorld = UpdateTheWorld,
            };
            return GetConvertor().ConvertLIMToWG(LineItemMaster, oParams);
        }

        private clsLineItemMaster ConvertWGToLIMForNewLine(clsLineItemMaster StartingLine, AWindowGroup WindowGroup)
        {
            return ConvertWGToLIMForNewLine(StartingLine, WindowGroup, ConfigurationStatus.NotSpecified, false, true);
        }

        /// <summary>
        /// A new quote line from a window group: the group's unit configuration, quantity and the current
        /// brand, described from the group. The starting line (if any) gives the line's other data.
        /// </summary>
        private clsLineItemMaster ConvertWGToLIMForNewLine(clsLineItemMaster StartingLine, AWindowGroup WindowGroup, ConfigurationStatus Status, bool p3, bool p4)
        {
            clsLineItemMaster oLine = StartingLine ?? new clsLineItemMaster();
            return WriteWGToLIM(oLine, WindowGroup);
        }

        /// <summary>The existing quote line written again from its (changed) window group.</summary>
        private clsLineItemMaster ConvertWGToLIMForExistingLine(clsLineItemMaster OriginalLine, AWindowGroup WindowGroup, bool p2, bool p3, bool p4, bool p5,
            bool p6, bool p7, bool p8, InitialConfigurationMethods InitialConfigurationMethod, bool p10, AWindowGroup PreClone, bool ForMullPostClone)
        {
            return WriteWGToLIM(OriginalLine, PreClone ?? WindowGroup);
        }

        /// <summary>A copied line loaded through the current catalogue and written again from its window group.</summary>
        private bool UpdateLineItemMasterForCopy(CallConfiguratorCopyParams Params)
        {
            AWindowGroup oGroup = ConvertExistingLIMToWG(Params.LineItemMaster, true, TQWinAssessmentTypes.NotSpecified, true);
            Params.LineItemMaster = ConvertWGToLIMForExistingLine(Params.LineItemMaster, oGroup, false, true, false, true, false, false, true,
                InitialConfigurationMethods.NotSpecified, false, null, false);
            return true;
        }

        private clsLineItemMaster WriteWGToLIM(clsLineItemMaster Line, AWindowGroup WindowGroup)
        {
            Line.UnitConfiguration = WindowGroup.GetSerialization();
            Line.Quantity = WindowGroup.Quantity;
            Line.BrandID = m_iCurrentBrandID;
            if (Line.LineItems.Count == 0)
            {
                // a new line gets one line item for each mull window group, named after it
                foreach (AMullWindowGroup oMWG in WindowGroup.GetMullWindowGroups(true))
                    Line.LineItems.Add(new clsLineItem { LineItemID = oMWG.ID, Quantity = Line.Quantity });
            }
            GetConvertor().TranslateLineDescriptions(Line, WindowGroup);
            return Line;
        }
    }
}

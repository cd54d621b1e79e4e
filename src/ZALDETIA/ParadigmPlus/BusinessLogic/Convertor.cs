// Missing type of the configurator business logic (part 012), written from its callers: converts between
// quote lines and window groups.
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public class Convertor
    {
        public Convertor(bool NoClientStockUnits, ConfiguratorAppObject ConfiguratorAppObject, bool p2)
        {
            this.NoClientStockUnits = NoClientStockUnits;
            this.ConfiguratorAppObject = ConfiguratorAppObject;
        }

        public bool NoClientStockUnits { get; set; }
        public ConfiguratorAppObject ConfiguratorAppObject { get; set; }

        /// <summary>A new, empty window group of the brand for the line (with the line's quantity when it has one).</summary>
        public static AWindowGroup GetNewWindowGroup(clsLineItemMaster StartingLine, IAppDataAccess DataAccess, bool ScreensRequired, object Context, bool p4)
        {
            AWindowGroup oGroup = (AWindowGroup)DataAccess.GetWindowGroupStandardObject();
            if (StartingLine != null && StartingLine.Quantity > 0)
            {
                oGroup.Quantity = StartingLine.Quantity;
            }
            if (Context != null)
            {
                oGroup.Context = Context;
            }
            return oGroup;
        }

        /// <summary>A window group loaded from a stored unit configuration through the parameters' data access.</summary>
        public AWindowGroup ConvertConfigToWG(string UnitConfiguration, ConvertLIMToWGParams Params)
        {
            IAppDataAccess oDA = (IAppDataAccess)Params.DataAccess;
            AWindowGroup oGroup = GetNewWindowGroup(null, oDA, Params.ScreensRequired, null, false);
            oGroup.DataAccess = oDA;
            oGroup.LoadSerialization(UnitConfiguration, false, true, Params.Preferences);
            if (Params.UpdateTheWorld)
            {
                oGroup.CalcMullWindowGroups(true);
            }
            return oGroup;
        }

        /// <summary>The window group of a quote line: its unit configuration, with the line's quantity.</summary>
        public AWindowGroup ConvertLIMToWG(clsLineItemMaster LineItemMaster, ConvertLIMToWGParams Params)
        {
            AWindowGroup oGroup = ConvertConfigToWG(LineItemMaster.UnitConfiguration, Params);
            if (LineItemMaster.Quantity > 0)
            {
                oGroup.Quantity = LineItemMaster.Quantity;
            }
            Params.PKUpdateMessages = string.Empty;
            return oGroup;
        }

        /// <summary>
        /// A quote line for pricing a window group (a product match): the group's brand, quantity, unit configuration
        /// and description. Null when the pricing run was cancelled.
        /// </summary>
        public clsLineItemMaster ConvertWGToLIMForPrice(AWindowGroup WindowGroup, System.ComponentModel.BackgroundWorker Worker)
        {
            if (WindowGroup == null || (Worker != null && Worker.CancellationPending))
            {
                return null;
            }
            clsLineItemMaster oLine = new clsLineItemMaster(1);
            oLine.BrandID = WindowGroup.DataAccess == null ? 0 : WindowGroup.DataAccess.CurrentBrandID;
            oLine.Quantity = WindowGroup.Quantity > 0 ? WindowGroup.Quantity : 1;
            oLine.UnitConfiguration = WindowGroup.GetSerialization();
            TranslateLineDescriptions(oLine, WindowGroup);
            return oLine;
        }

        /// <summary>
        /// Writes the line's description again from its window group (window set name and the answers of its
        /// windows, in the data access' current language). False when the group has no window set to describe.
        /// </summary>
        public bool TranslateLineDescriptions(clsLineItemMaster LineItemMaster, AWindowGroup WindowGroup)
        {
            if (WindowGroup == null || WindowGroup.WindowSets == null || WindowGroup.WindowSets.Count == 0)
            {
                return false;
            }
            System.Collections.Generic.List<string> lParts = new System.Collections.Generic.List<string>();
            foreach (AWindowset oSet in WindowGroup.WindowSets)
            {
                lParts.Add(oSet.DisplayName);
                foreach (AWindow oWindow in oSet.Windows ?? new System.Collections.Generic.List<AWindow>())
                {
                    foreach (QuestionGroup oGroup in oWindow.QuestionGroups ?? new QuestionGroupList())
                    {
                        foreach (Question oQuestion in oGroup.Questions)
                        {
                            if (oQuestion.CurrentAnswer != null)
                            {
                                lParts.Add(oQuestion.DisplayName + ": " + oQuestion.CurrentAnswer.DisplayName);
                            }
                        }
                    }
                }
            }
            LineItemMaster.Description = string.Join(", ", lParts);
            return true;
        }
    }
}

// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
// The piece of BusinessLogicQandA with its IDs and grille helpers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public partial class BusinessLogicQandA
    {
        /// <summary>Key parts that stand for the grille type and grille pattern questions in saved preferences.</summary>
        public const string GRILLE_TYPE_SENTINEL_VALUE = "<GRILLE TYPE>";
        public const string GRILLE_PATTERN_SENTINEL_VALUE = "<GRILLE PATTERN>";

        /// <summary>IDs of the questions and sections the business logic makes itself.</summary>
        public static readonly Guid STACKING_TYPE_QUESTION_ID = new Guid("0f1e2d3c-0000-4000-8000-000000000001");
        public static readonly Guid CENTER_STACKED_QUESTION_ID = new Guid("0f1e2d3c-0000-4000-8000-000000000002");
        public static readonly Guid APPLY_DEFAULTS_ID = new Guid("0f1e2d3c-0000-4000-8000-000000000003");
        public static readonly Guid NOMENCLATURE_SECTION_ID = new Guid("0f1e2d3c-0000-4000-8000-000000000004");
        public static readonly Guid NOMENCLATURE_SUBSECTION_ID = new Guid("0f1e2d3c-0000-4000-8000-000000000005");

        /// <summary>True when the window shows its grille type or grille pattern question.</summary>
        public static bool AreGrillesVisible(AWindow Window)
        {
            GrilleQuestionGroup oGroup = Window.GrilleQuestionGroup;
            return oGroup != null && ((oGroup.GrilleTypeQuestion != null && oGroup.GrilleTypeQuestion.Visible)
                || (oGroup.GrillePatternQuestion != null && oGroup.GrillePatternQuestion.Visible));
        }

        /// <summary>The visible grille types of the list.</summary>
        public static List<AGrilleApp> GetVisibleGrilleAppList(GrilleAppList GrilleApps)
        {
            return GrilleApps == null ? new List<AGrilleApp>() : GrilleApps.FindAll(g => g.Visible);
        }

        /// <summary>The grille type all the windows have, or null when they differ or have none.</summary>
        public static AGrilleApp GetCurrentCommonGrilleApp(List<AWindow> Windows)
        {
            AGrilleApp oCommon = null;
            foreach (AWindow oWindow in Windows)
            {
                if (oWindow.Grilleapp == null || (oCommon != null && oCommon.GAI != oWindow.Grilleapp.GAI))
                {
                    return null;
                }
                oCommon = oWindow.Grilleapp;
            }
            return oCommon;
        }

        /// <summary>The grille pattern all the windows have, or null when they differ or have none.</summary>
        public static AGrillePattern GetCurrentCommonGrillePattern(List<AWindow> Windows)
        {
            AGrillePattern oCommon = null;
            foreach (AWindow oWindow in Windows)
            {
                if (oWindow.Grillepattern == null || (oCommon != null && oCommon.GPI != oWindow.Grillepattern.GPI))
                {
                    return null;
                }
                oCommon = oWindow.Grillepattern;
            }
            return oCommon;
        }

        /// <summary>The children of the tree nodes (the nodes themselves when they have none).</summary>
        public static IEnumerable<ZALDETIA.ParadigmPlus.Data.TreeNode> GetTreeNodeChildren(IEnumerable<ZALDETIA.ParadigmPlus.Data.TreeNode> TreeNodes)
        {
            if (TreeNodes == null)
            {
                yield break;
            }
            foreach (ZALDETIA.ParadigmPlus.Data.TreeNode oNode in TreeNodes)
            {
                if (oNode.Children == null || oNode.Children.Count == 0)
                {
                    yield return oNode;
                    continue;
                }
                foreach (object oChild in oNode.Children)
                {
                    if (oChild is ZALDETIA.ParadigmPlus.Data.TreeNode)
                    {
                        yield return (ZALDETIA.ParadigmPlus.Data.TreeNode)oChild;
                    }
                }
            }
        }

        /// <summary>The tool tip of an answer: its help text, then the info link's message and address when it has one.</summary>
        public static string ComputeToolTip(object HelpDescription, string InfoLinkURL, string InfoLinkIconURL, string InfoLinkToolTipMessage, ParadigmPlusAppConfig AppConfig)
        {
            System.Text.StringBuilder sbTip = new System.Text.StringBuilder(Convert.ToString(HelpDescription));
            if (!string.IsNullOrEmpty(InfoLinkURL))
            {
                if (sbTip.Length > 0)
                {
                    sbTip.AppendLine();
                }
                sbTip.Append(string.IsNullOrEmpty(InfoLinkToolTipMessage) ? InfoLinkURL : InfoLinkToolTipMessage + " (" + InfoLinkURL + ")");
            }
            return sbTip.ToString();
        }
    }
}

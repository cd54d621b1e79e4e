// Missing piece of BusinessLogicQandA (part 012), written from its callers: the product selection
// questions (one question a level of the product tree), the change-workflow check, the window and
// dimension questions of a window set, and the full update of a window group.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public partial class BusinessLogicQandA
    {
        /// <summary>ID of the product selection section.</summary>
        public static readonly Guid PRODUCT_SELECTION_SECTION_ID = new Guid("0f1e2d3c-0000-4000-8000-000000000006");

        /// <summary>
        /// Builds the product selection questions again: the question of the tree's top level, then, when the
        /// window set is found in the tree, one answered question for each level on the way to it. The
        /// questions are locked when the line has a product and its change workflow is not permitted.
        /// </summary>
        public static QuestionSectionInformation RefreshProductSelectionQuestions(QuestionSectionInformation ProductSelectionSection, TreeNodeList ProductTree,
            bool changeWorkflowPermitted, bool DisplayingForSelectedUnits, AWindowset SelectedWindowset, int SelectedWindowsetIndex, AWindowGroup WindowGroup,
            MultiBrandDataAccess AllDataAccess, bool restrictSidesToSideGate, int sideGateForSideGateProducts = 0, int selectedGuidedProductSelectionNodeID = 0)
        {
            QuestionSectionInformation oSection = ProductSelectionSection ?? new QuestionSectionInformation
            {
                SectionName = Resources.Strings.ProductChange,
                SectionType = QuestionSectionType.Window,
                UniqueIdentifier = PRODUCT_SELECTION_SECTION_ID,
                ExpandedByDefault = true,
                GroupOrder = int.MinValue
            };
            oSection.SubQuestions = new List<QuestionInformation>();

            ParadigmPlusAppConfig oConfig = WindowGroup == null ? null : WindowGroup.ParadigmPlusAppConfig;
            bool bLocked = SelectedWindowset != null && !changeWorkflowPermitted;
            QuestionInformation oQuestion = AddProductSelectionQuestion(null, ProductTree, bLocked, AllDataAccess, oConfig);
            oSection.SubQuestions.Add(oQuestion);

            List<NormalTreeNode> lPath = SelectedWindowset == null ? null : FindPathToWindowset(ProductTree, SelectedWindowset.WSID,
                WindowGroup != null && WindowGroup.DataAccess != null ? WindowGroup.DataAccess.CurrentBrandID : -1);
            if (lPath == null && selectedGuidedProductSelectionNodeID > 0 && ProductTree != null)
            {
                lPath = FindPathToNode(ProductTree.OfType<NormalTreeNode>(), n => n.ID == selectedGuidedProductSelectionNodeID);
            }
            if (lPath != null)
            {
                foreach (NormalTreeNode oNode in lPath)
                {
                    oQuestion.AnswerText = oNode.DisplayName;
                    oQuestion.AnswerIntID = oNode.ID;
                    oQuestion.AnswerBrandID = oNode.BrandID;
                    oQuestion.AnswerTreeNode = oNode;
                    if (oNode.NodeType == TreeNodeType.Windowset || oNode.Children == null || oNode.Children.Count == 0)
                    {
                        break;
                    }
                    oQuestion = AddProductSelectionQuestion(oNode, ProductTree, bLocked, AllDataAccess, oConfig);
                    oSection.SubQuestions.Add(oQuestion);
                }
            }
            foreach (QuestionInformation oInfo in oSection.SubQuestions)
            {
                ItemBusinessLogic.ResetProductSelectionQuestionStopType(oInfo);
            }
            return oSection;
        }

        /// <summary>The product selection question of a tree node (of the tree's top level when the node is null): its answers are the node's children.</summary>
        public static QuestionInformation AddProductSelectionQuestion(NormalTreeNode TreeNode, TreeNodeList ProductTree, bool IsLocked, MultiBrandDataAccess AllDataAccess, ParadigmPlusAppConfig AppConfig)
        {
            QuestionInformation oInfo = new QuestionInformation();
            oInfo.QuestionClass = QuestionClass.WindowTreeNode;
            oInfo.TreeNode = TreeNode;
            oInfo.IsLocked = IsLocked;
            oInfo.AnswerIntID = 0;
            oInfo.UniqueIdentifier = TreeNode != null ? TreeNode.UniqueID : Guid.NewGuid();
            if (TreeNode != null)
            {
                oInfo.BrandID = TreeNode.BrandID;
                oInfo.QuestionText = string.IsNullOrEmpty(TreeNode.QuestionName) ? TreeNode.DisplayName : TreeNode.QuestionName;
                oInfo.TreeNodeAnswers = TreeNode.Children == null ? new List<ZALDETIA.ParadigmPlus.Data.TreeNode>() : TreeNode.Children.OfType<ZALDETIA.ParadigmPlus.Data.TreeNode>().ToList();
            }
            else
            {
                oInfo.BrandID = AllDataAccess != null && AllDataAccess.ProductSelectionBrands != null && AllDataAccess.ProductSelectionBrands.Count > 0
                    ? AllDataAccess.ProductSelectionBrands[0].CurrentBrandID : 0;
                oInfo.QuestionText = string.Empty;
                oInfo.TreeNodeAnswers = ProductTree == null ? new List<ZALDETIA.ParadigmPlus.Data.TreeNode>() : new List<ZALDETIA.ParadigmPlus.Data.TreeNode>(ProductTree);
            }
            return oInfo;
        }

        /// <summary>The answers of a product selection question that are tree nodes (of the brand, unless BrandID is -1); window sets come from the node's images.</summary>
        public static IEnumerable<AnswerTag> GetTreeNodeChildrenAnswers(QuestionInformation QuestionInfo, MultiBrandDataAccess AllDataAccess, ParadigmPlusAppConfig AppConfig,
            bool InUnitConfigurator, int BrandID)
        {
            if (QuestionInfo.TreeNodeAnswers == null)
            {
                yield break;
            }
            foreach (ZALDETIA.ParadigmPlus.Data.TreeNode oNode in QuestionInfo.TreeNodeAnswers)
            {
                NormalTreeNode oNormal = oNode as NormalTreeNode;
                if (oNormal == null || oNormal.NodeType == TreeNodeType.Windowset || (BrandID != -1 && oNormal.BrandID != BrandID))
                {
                    continue;
                }
                AnswerTag oTag = new AnswerTag();
                oTag.TreeNode = oNormal;
                oTag.IntID = oNormal.ID;
                oTag.BrandID = oNormal.BrandID;
                oTag.Order = oNormal.Order;
                oTag.AnswerText = oNormal.DisplayName;
                oTag.ProductTreeImageKind = ProductTreeImageType.TreeNode;
                yield return oTag;
            }
        }

        /// <summary>True when the answer is the one the product selection question holds (same node or window set, or the same text).</summary>
        public static bool ProductTreeQuestionAnswerMatches(QuestionInformation QuestionInfo, AnswerTag Answer)
        {
            if (QuestionInfo.IsUnanswered())
            {
                return false;
            }
            if (QuestionInfo.AnswerIntID.HasValue && QuestionInfo.AnswerIntID.Value != 0 && Answer.IntID.HasValue)
            {
                bool bSameKind = (QuestionInfo.AnswerTreeNode != null) == (Answer.TreeNode != null && Answer.ProductTreeImageKind != ProductTreeImageType.WindowSet);
                bool bSameBrand = !QuestionInfo.AnswerBrandID.HasValue || !Answer.BrandID.HasValue || QuestionInfo.AnswerBrandID.Value == Answer.BrandID.Value;
                return bSameKind && bSameBrand && QuestionInfo.AnswerIntID.Value == Answer.IntID.Value;
            }
            return !string.IsNullOrEmpty(QuestionInfo.AnswerText) && QuestionInfo.AnswerText == Answer.AnswerText;
        }

        /// <summary>
        /// Whether the product of the line may be changed: only with a window set to change, and on a line of
        /// one window set unless units are selected or the line is in a sub-configurator. The layout questions
        /// alone may be changed whenever there is a window set.
        /// </summary>
        public static void DetermineIfChangeWorkflowPermitted(AWindowGroup WindowGroup, AWindowset Windowset, bool IsSubconfigurator, bool DisplayingForSelectedUnits,
            out bool ChangeWorkflowPermitted, out bool ChangeWorkflowPermittedExcludeProductSelection)
        {
            ChangeWorkflowPermittedExcludeProductSelection = Windowset != null && WindowGroup != null;
            ChangeWorkflowPermitted = ChangeWorkflowPermittedExcludeProductSelection
                && (WindowGroup.WindowSets.Count == 1 || DisplayingForSelectedUnits || IsSubconfigurator);
        }

        /// <summary>Works the whole group out again: start Ys, mull groups, drawing, grilles, truncations and limitations.</summary>
        public static void RunUpdateTheWorld(AWindowGroup WindowGroup, bool SkipDrawing, bool SkipGrilles, bool SkipLimitations, bool ShowLimitations)
        {
            if (!WindowGroup.DrawMeUpdatesStartYs)
            {
                WindowGroup.CalculateStartYs();
            }
            WindowGroup.CalcMullWindowGroups(false);
            if (!SkipDrawing)
            {
                WindowGroup.DrawMe();
            }
            if (!SkipGrilles && WindowGroup.GrilleEngine != null)
            {
                WindowGroup.GrilleEngine.ApplyGrilles();
                WindowGroup.LoadGrillesTruncations(false);
            }
            if (!SkipLimitations)
            {
                WindowGroup.CalcAllLimitations(ShowLimitations, false, false);
            }
        }

        /// <summary>The question of a window set dimension, added to the section.</summary>
        public static QuestionInformation AddWindowSetDimension(AWindowset Windowset, Dimension Dim, QuestionClass QuestionClass, QuestionSectionInformation Section,
            GenerateDecModeQandAParams Params, string TextSuffix)
        {
            QuestionInformation oInfo = new QuestionInformation();
            oInfo.QuestionClass = QuestionClass;
            oInfo.Windowset = Windowset;
            oInfo.Dimension = Dim;
            oInfo.QuestionType = Dim.QuestionType;
            oInfo.QuestionText = Dim.DisplayName + TextSuffix;
            oInfo.AnswerText = Dim.CurrentAnswer != null ? Dim.CurrentAnswer.DisplayName : Dim.Value.ToString(System.Globalization.CultureInfo.CurrentCulture);
            oInfo.IsLocked = Dim.Locked;
            oInfo.StopType = Dim.UnansweredStopType;
            oInfo.UniqueIdentifier = GetCachedID(Params == null ? null : Params.WindowSetDimensionCache, Windowset.ID, Dim.DimensionID);
            if (Section != null)
            {
                Section.AddSubQuestion(oInfo);
            }
            return oInfo;
        }

        /// <summary>The question of the windows (null when it is hidden); its group is noted in SectionsSeen.</summary>
        public static QuestionInformation AddWindowQuestion(AWindow Window, List<Guid> WindowIDs, WindowList Windows, Question Question, QuestionGroup Group,
            QuestionClass QuestionClass, QuestionSectionInformation Section, bool IncludeHidden, Hashtable SectionsSeen, GenerateDecModeQandAParams Params)
        {
            if (!Question.Visible && !IncludeHidden)
            {
                return null;
            }
            QuestionInformation oInfo = new QuestionInformation();
            oInfo.QuestionClass = QuestionClass;
            oInfo.Question = Question;
            oInfo.QuestionGroup = Group;
            oInfo.QuestionType = Question.QuestionType;
            oInfo.QuestionText = Question.DisplayName;
            oInfo.TargetWindows = Windows == null ? new List<AWindow> { Window } : Windows.Cast<AWindow>().ToList();
            oInfo.AnswerText = Question.CurrentAnswer != null ? Question.CurrentAnswer.DisplayName : Question.CurrentStringValue;
            oInfo.StopType = Question.UnansweredStopType;
            oInfo.UniqueIdentifier = Question.QuestionID;
            if (SectionsSeen != null && Group != null && !SectionsSeen.ContainsKey(Group.ID))
            {
                SectionsSeen[Group.ID] = Group.Name;
            }
            if (Section != null)
            {
                Section.AddSubQuestion(oInfo);
            }
            return oInfo;
        }

        /// <summary>
        /// The answers of a tip-to-tip measurement entry type question (of the group or of the window set):
        /// the question's own answers, its current answer selected.
        /// </summary>
        private static void AddApplicationTipToTipMeasurementEntryTypeAnswers(AWindowGroup WindowGroup, AWindowset Windowset, QuestionInformation QuestionInfo,
            ref AnswerTag SelectedAnswer, AnswerTagList Answers, ParadigmPlusAppConfig AppConfig)
        {
            if (QuestionInfo.Question == null || QuestionInfo.Question.Answers == null)
            {
                return;
            }
            foreach (Answer oAnswer in QuestionInfo.Question.Answers)
            {
                AnswerTag oTag = new AnswerTag();
                oTag.Answer = oAnswer;
                oTag.AnswerText = oAnswer.DisplayName;
                oTag.CanDisplayHover = true;
                if (QuestionInfo.Question.CurrentAnswer == oAnswer)
                {
                    SelectedAnswer = oTag;
                }
                Answers.Add(oTag);
            }
        }

        /// <summary>A built-in image of the image list (made when none is given) as a stream in the format; null when the list has no such image.</summary>
        public static MemoryStream GetHardCodedImage(HardcodedImageType imageType, ImageFormat format, ref ImageList imageList)
        {
            if (imageList == null)
            {
                imageList = new ImageList();
            }
            int iIndex = (int)imageType;
            if (iIndex < 0 || iIndex >= imageList.Images.Count)
            {
                return null;
            }
            MemoryStream oStream = new MemoryStream();
            imageList.Images[iIndex].Save(oStream, format);
            oStream.Position = 0;
            return oStream;
        }

        private static Guid GetCachedID(Dictionary<Guid, Dictionary<Guid, Guid>> Cache, Guid OwnerID, Guid ItemID)
        {
            if (Cache == null)
            {
                return ItemID;
            }
            Dictionary<Guid, Guid> oOwner;
            if (!Cache.TryGetValue(OwnerID, out oOwner))
            {
                oOwner = new Dictionary<Guid, Guid>();
                Cache[OwnerID] = oOwner;
            }
            Guid gID;
            if (!oOwner.TryGetValue(ItemID, out gID))
            {
                gID = Guid.NewGuid();
                oOwner[ItemID] = gID;
            }
            return gID;
        }

        private static List<NormalTreeNode> FindPathToWindowset(TreeNodeList Tree, int WSID, int BrandID)
        {
            return Tree == null ? null : FindPathToNode(Tree.OfType<NormalTreeNode>(),
                n => n.NodeType == TreeNodeType.Windowset && n.ID == WSID && (BrandID == -1 || n.BrandID == BrandID));
        }

        private static List<NormalTreeNode> FindPathToNode(IEnumerable<NormalTreeNode> Nodes, Func<NormalTreeNode, bool> IsTarget)
        {
            foreach (NormalTreeNode oNode in Nodes)
            {
                if (IsTarget(oNode))
                {
                    return new List<NormalTreeNode> { oNode };
                }
                if (oNode.Children != null)
                {
                    List<NormalTreeNode> lPath = FindPathToNode(oNode.Children.OfType<NormalTreeNode>(), IsTarget);
                    if (lPath != null)
                    {
                        lPath.Insert(0, oNode);
                        return lPath;
                    }
                }
            }
            return null;
        }
    }
}

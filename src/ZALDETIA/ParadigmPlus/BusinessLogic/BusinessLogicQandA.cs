using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>
    /// Methods that handle Configurator's algorithmic functions related to QandA
    /// This class is being incrementally built as to move algorithmic functions away from presentation layer.
    /// Eventually including concept of AnswerTag to populate treeview.
    /// </summary>
    public partial class BusinessLogicQandA
    {
        private static float BoundsCheckStartX(AWindowset windowset, float NewStartX)
        {
            // See if new startx is actually to the Left
            if (NewStartX < windowset.StartX)
            {
                //If So check Bounds Based on Left Mulls

                //Find MaxStartx
                foreach (Mull mull in windowset.LeftMulls)
                {
                    // When moving left, the new start is raised to the largest left-mull StartX,
                    // so the unit never passes a left mull. For example, a request of 10 with
                    // mulls at 12 and 15 gives 15.
                    if (mull.StartX > NewStartX) { NewStartX = mull.StartX; }
                }
            }
            else
            {
                //Find Max Endx
                float MaxEndX = NewStartX + windowset.Width;

                foreach (Mull mull in windowset.RightMulls)
                {
                    // When not moving left, the end (start plus width) is capped at the smallest
                    // right-mull EndX. For example, width 30, request 50 and a mull ending at 70
                    // give 40.
                    if (mull.EndX < MaxEndX)
                    {
                        MaxEndX = mull.EndX;
                        NewStartX = MaxEndX - windowset.Width;
                    }
                }
                
            }

            return (NewStartX);
        }

        private static float BoundsCheckStartY(AWindowset windowset, float NewStartY)
        {
            // See if new startY is actually below
            if (NewStartY < windowset.StartY)
            {
                //If So check Bounds Based on Bottom Mulls

                //Find MaxStartY
                foreach (Mull mull in windowset.BottomMulls)
                {
                    // Moving down is bounded by the highest bottom-mull StartY; same rule as for
                    // X.
                    if (mull.StartY > NewStartY) { NewStartY = mull.StartY; }
                }
            }
            else
            {
                //Find Max EndY
                float MaxEndY = NewStartY + windowset.Height;

                foreach (Mull mull in windowset.TopMulls)
                {
                    // Moving up is capped so that start plus height does not pass the lowest
                    // top-mull EndY.
                    if (mull.EndY < MaxEndY)
                    {
                        MaxEndY = mull.EndY;
                        NewStartY = MaxEndY - windowset.Height;
                    }
                }

            }

            return (NewStartY);
        }

        /// <summary>
        /// parses a float value from a string for free numeric value.  returns true for success otherwise false for failure
        /// </summary>
        /// <param name="Answer">string that represents float value</param>
        /// <param name="ConvertUOM">flag that indicates if the free numeric value being parsed should be converted from
        /// display measurement type to backend measurement type during parsing</param>
        /// <param name="FloatAnswer">float value that was parsed from string if parse was successful else 0</param>
        /// <param name="NumericDisplayParameters">measurement conversion settings used during parsing.</param>
        /// <returns>true for success else false for parsing failure</returns>
        private static bool TryParseFreeNumeric(string Answer, bool ConvertUOM, out float FloatAnswer, NumericDisplayParameters NumericDisplayParameters)
        {
            // attempt to parse string as float and perform conversion if required
            return CommonFunctions.TryParseFreeNumeric(out FloatAnswer, Answer, ConvertUOM, NumericDisplayParameters.ConvertMeasurementValues, NumericDisplayParameters.DisplayMeasurementType, NumericDisplayParameters.BackendMeasurementType);
        }

        public static Dictionary<string, object> BuildConfigurationPreferenceDictionary(MullWindowGroupList oMWGL)
        {
            Dictionary<string, object> oDictionary = new Dictionary<string, object>();

            // for eacn NomenclatureForm based window group, iterate over all application windows in window group
            // this does NOT include nomenclature windows
            string sNodes = string.Empty;
            string sKey = string.Empty;
            
            foreach (AMullWindowGroup austinWG in oMWGL)
            {
                // The window group name follows the bar, so an empty name gives "NAME|". That
                // matches a preference node whose backend name is "##NONE##".
                sNodes = "|";
                // avoid adding "||" if group name is empty.
                if (!string.IsNullOrEmpty(austinWG.CommonDLL.GroupName))
                {
                    // built key has the window group display name
                    sNodes += austinWG.CommonDLL.GroupName.ToUpper();
                }

                // iterate over manufacturer questions - these could be a "per group" question,
                // i.e. one manufacturer question applies to each titlebar
                foreach (QuestionGroup austinQuestionGroup in austinWG.WrappingDLL.QuestionGroups)
                {
                    foreach (Question oQuestion in austinQuestionGroup.Questions)
                    {
                        // The key is "QUESTION NAME|GROUP NAME" in upper case, with the question
                        // name trimmed. It is the same shape SavePreferenceChanges builds from
                        // preference nodes, so both sides must stay in the same format.
                        sKey = oQuestion.DisplayName.Trim().ToUpper() + sNodes;
                        AddQuestionToConfigurationPreferenceDictionary(oDictionary, sKey, oQuestion);
                    }
                }

                // iterate over titlebars in this window group
                foreach (AWindow austinWindow in austinWG.Windows)
                {
                    BuildWindowConfigurationPreferenceDictionary(oDictionary, austinWindow);
                }
            }

            // return the dictionary
            return oDictionary;
        }

        /// <summary>
        /// This method adds one window's product selection question answers to the specified dictionary.
        /// This is a recursive method and will call itself to handle sub-units under the specified titlebar.
        /// </summary>
        /// <param name="oDictionary">The dictionary where this window's added to</param>
        /// <param name="window">The window who's products will be added</param>
        private static void BuildWindowConfigurationPreferenceDictionary(Dictionary<string, object> oDictionary, AWindow window)
        {
            // key is comprised of window display name "|" parent's display name for each window
            string sNodes = "|";
            // avoid adding "||" if group name is empty.
            if (!string.IsNullOrEmpty(window.ParentWindowset.GroupName))
            {
                // built key has the window group display name
                sNodes += window.ParentWindowset.GroupName.ToUpper();
            }

            // hold value from previous iteration.
            string sKeySave = sNodes;

            foreach (QuestionGroup oTBQ in window.QuestionGroups)
            {
                foreach (Question oTBQuestion in oTBQ.Questions)
                {
                    // The window keys use the parent windowset group name, so they can collide
                    // with group-level question keys of the same name and group. Colliding keys
                    // must agree or they get cleared.
                    sKeySave = oTBQuestion.DisplayName.Trim().ToUpper() + sNodes;
                    AddQuestionToConfigurationPreferenceDictionary(oDictionary, sKeySave, oTBQuestion);
                }
            }

            // to find the grille type and pattern questions, we use a predictable value for the
            // display name consisting of a sentinel value and the group display name.
            sKeySave = GRILLE_TYPE_SENTINEL_VALUE + sNodes;

            // add grille type to config & history
            AddGrilleTypeToConfigurationPreferenceDictionary(oDictionary, sKeySave, window.Grilleapp);

            // attempt to save grill app questions
            if (window.Grilleapp != null)
            {
                foreach (Question oQuestion in window.Grilleapp.Questions)
                {
                    sKeySave = oQuestion.DisplayName.Trim().ToUpper() + sNodes;
                    AddQuestionToConfigurationPreferenceDictionary(oDictionary, sKeySave, oQuestion);
                }
            }

            // repeat process for grille pattern
            sKeySave = GRILLE_PATTERN_SENTINEL_VALUE + sNodes;

            // get and save grille pattern value
            AddGrillePatternToConfigurationPreferenceDictionary(oDictionary, sKeySave, window.Grillepattern);

            // attempt to save grill pattern questions
            if (window.Grillepattern != null)
            {
                foreach (Question oQuestion in window.Grillepattern.Questions)
                {
                    sKeySave = oQuestion.DisplayName.Trim().ToUpper() + sNodes;
                    AddQuestionToConfigurationPreferenceDictionary(oDictionary, sKeySave, oQuestion);
                }
            }

            // handle units under the given titlebar (sub units) that have product selection questions
            // and need to store preferences
            foreach (AWindow oSubUnit in window.SubUnits)
            {
                // Sub units share the dictionary, so an answer that differs between a unit and its
                // sub unit clears the shared key.
                BuildWindowConfigurationPreferenceDictionary(oDictionary, oSubUnit);
            }
        }

        private static void AddQuestionToConfigurationPreferenceDictionary(Dictionary<string, object> oDictionary, string Key, Question oQuestion)
        {
            // Only visible (or logic-visible) questions that have an answer are recorded. Hidden
            // or unanswered ones neither add a key nor clear one that differs.
            if (oQuestion != null && (oQuestion.Visible || oQuestion.CommonLogicValue == CommonLogicValues.Visible) && oQuestion.IsNotAnswered(true) == false)
            {
                if (oDictionary.ContainsKey(Key))
                {
                    // A null stored value means an earlier conflict already cleared this key; it
                    // stays cleared no matter how many windows follow.
                    if (oDictionary[Key] != null)
                    {
                        bool AnswersDiffer = false;
                        Question OtherQuestion = (Question)(oDictionary[Key]);
                        switch (OtherQuestion.QuestionType)
                        {
                            case QuestionTypes.DiscreteNumeric:
                            case QuestionTypes.List:
                                // A null answer on either side counts as a difference, so two
                                // unanswered list questions still clear the key.
                                AnswersDiffer = (OtherQuestion.CurrentAnswer == null || oQuestion.CurrentAnswer == null || OtherQuestion.CurrentAnswer.BackendName.Equals(oQuestion.CurrentAnswer.BackendName) == false);
                                break;
                            case QuestionTypes.FreeNumeric:
                                // Exact float equality: 36.0 and 36.0001 differ and clear the key.
                                AnswersDiffer = (OtherQuestion.CurrentFloatValue.Equals(oQuestion.CurrentFloatValue) == false);
                                break;
                            case QuestionTypes.AnswerText:
                                // An empty or null text on either side counts as a difference, so
                                // two empty answers do not agree.
                                AnswersDiffer = (String.IsNullOrEmpty(OtherQuestion.CurrentStringValue) || String.IsNullOrEmpty(oQuestion.CurrentStringValue) || !OtherQuestion.CurrentStringValue.Equals(oQuestion.CurrentStringValue));
                                break;
                        }
                        if (AnswersDiffer)
                        {
                            // The key is set to null instead of removed, so it stays poisoned: any
                            // later window with the same key finds it present and never re-adds
                            // its own answer.
                            oDictionary[Key] = null;
                        }
                    }
                }
                else
                {
                    oDictionary.Add(Key, oQuestion);
                }
            }
        }

        private static void AddGrilleTypeToConfigurationPreferenceDictionary(Dictionary<string, object> oDictionary, string Key, AGrilleApp oGA)
        {
            if (oGA != null)
            {
                object oGrilleType;

                if (oDictionary.TryGetValue(Key, out oGrilleType))
                {
                    if (oGrilleType != null)
                    {
                        // if the stored value does not match our current
                        // clear the key or add the key
                        AGrilleApp ga = oGrilleType as AGrilleApp;

                        // A stored value of another type under the same key, or another display
                        // name, clears the key.
                        if (ga == null || !ga.DisplayName.Equals(oGA.DisplayName))
                        {
                            // clear the key
                            oDictionary[Key] = null;
                        }
                    }
                }
                else
                {
                    oDictionary.Add(Key, oGA);
                }
            }
        }

        private static void AddGrillePatternToConfigurationPreferenceDictionary(Dictionary<string, object> oDictionary, string Key, AGrillePattern oGP)
        {
            if (oGP != null)
            {
                // attempt to find the value in the dictionary.
                object oGrillePattern;

                if (oDictionary.TryGetValue(Key, out oGrillePattern))
                {
                    if (oGrillePattern != null)
                    {
                        // if the stored value does not match our current
                        // clear the key or add the key
                        AGrillePattern gp = oGrillePattern as AGrillePattern;

                        // A stored value of another type under the same key, or another display
                        // name, clears the key.
                        if (gp == null || !gp.DisplayName.Equals(oGP.DisplayName))
                        {
                            // clear the key
                            oDictionary[Key] = null;
                        }
                    }
                }
                else
                {
                    oDictionary.Add(Key, oGP);
                }
            }
        }

        public static void SavePreferenceChanges(AWindowGroup windowGroup, ConfiguratorAppObject ConfigAppObject,
            PreferenceGroupList PreferenceGroupsConfiguration, string PreferenceGroupsConfigurationXML)
        {
            // check to see if we should update configuration preferences when exiting after a non-CANCEL stop
            if (!ConfigAppObject.UpdateConfigurationPreferences)
            {
                return;
            }

            // load the preference group list 
            PreferenceGroupList oAusPrefGroupList;

            // use what they gave us (GSA does this so we don't have to load twice)
            if (PreferenceGroupsConfiguration != null)
            {
                oAusPrefGroupList = PreferenceGroupsConfiguration;
            }
            else
            {
                oAusPrefGroupList = new PreferenceGroupList();
                oAusPrefGroupList.LoadSerialization(PreferenceGroupsConfigurationXML);
            }

            // build a dictionary of Questions/Keys that we are interested in 
            Dictionary<string, object> oDictionary = BuildConfigurationPreferenceDictionary(windowGroup.mullWindowGroups);

            // for every pref group/node in pref node list, see if the Pref Node (group) Name or BackendName matches what we are interest in 
            string sKeySave = string.Empty;
            string strDisplayValue, strBackendValue, strDisplayName;
            bool bSaveValue;
            Question oQuestion;

            // process for all name/value pairs
            foreach (PreferenceGroup preferenceGroup in oAusPrefGroupList)
            {
                // skip if not for this brand.
                if (Equals(preferenceGroup.BrandID, windowGroup.DataAccess.CurrentBrandID))
                {
                    // match the node to the preference - should be query NODE_PARENTNAME = [SourceApp].[WindowSetName]
                    // and NODE_QUESTION = [SourceInstance - TheQuestion].[FLOATVALUE]

                    // grab the BackendName and the Group / Configuration Node Name - construct inner Key.
                    string sGroupNodeName = preferenceGroup.GroupName;
                    if (sGroupNodeName == null)
                    {
                        sGroupNodeName = string.Empty;
                    }

                    string BackendName = preferenceGroup.BackendName;
                    if (BackendName == null)
                    {
                        BackendName = string.Empty;
                    }

                    // The backend name is preferred over the group name when building the key.
                    // "##NONE##" maps to an empty node, so the key becomes "NAME|".
                    string sNode = BackendName;
                    if (string.IsNullOrEmpty(sNode))
                    {
                        sNode = sGroupNodeName;
                        if (sNode == null)
                        {
                            sNode = string.Empty;
                        }
                    }
                    else if (sNode.Equals("##NONE##"))
                    {
                        sNode = string.Empty;
                    }
                    sNode = sNode.ToUpper();

                    foreach (clsPrefHeader preferenceHeader in preferenceGroup.Headers)
                    {
                        string sHeaderName = preferenceHeader.Name;

                        foreach (clsPrefQuestion preferenceQuestion in preferenceHeader.Questions)
                        {
                            // a save.
                            bSaveValue = false;

                            // default new values to empty.
                            strDisplayValue = string.Empty;
                            strBackendValue = string.Empty;

                            // get the display name or the sentinel value.
                            strDisplayName = preferenceQuestion.Name;

                            string sDisplayName = strDisplayName;

                            // retranslate sentinel value to expected value.
                            if (sDisplayName == "Grille Type")
                            {
                                sDisplayName = GRILLE_TYPE_SENTINEL_VALUE;
                            }
                            else if (sDisplayName == "Grille Pattern")
                            {
                                sDisplayName = GRILLE_PATTERN_SENTINEL_VALUE;
                            }

                            // massage the key to what we expect.
                            sDisplayName = sDisplayName.Trim().ToUpper();

                            // create key
                            sKeySave = sDisplayName + "|" + sNode;

                            // attempt to look up the key.
                            object oImpostor;

                            // A null value marks a key whose answers disagreed across windows, so
                            // it is skipped and no preference is written for it.
                            if (oDictionary.TryGetValue(sKeySave, out oImpostor) && oImpostor != null)
                            {
                                // case:  base question.
                                if (oImpostor is Question)
                                {
                                    oQuestion = (Question)oImpostor;

                                    // yes we should save.
                                    switch (oQuestion.QuestionType)
                                    {
                                        // list question, discrete numeric question
                                        case QuestionTypes.DiscreteNumeric:
                                        case QuestionTypes.List:
                                            // this answer could be null.
                                            if (oQuestion.CurrentAnswer != null)
                                            {
                                                // upper for predictable string compare.
                                                string sDisplayAnswer = oQuestion.CurrentAnswer.DisplayName.Trim().ToUpper();

                                                foreach (clsPrefAnswer preferenceAnswer in preferenceQuestion.Answers)
                                                {
                                                    // The comparison is trimmed and case-insensitive. If
                                                    // none of the preference's answers matches, nothing
                                                    // is saved for this question.
                                                    if (preferenceAnswer.Name.Trim().ToUpper().Equals(sDisplayAnswer))
                                                    {
                                                        strDisplayValue = preferenceAnswer.Name;
                                                        strBackendValue = strDisplayValue;
                                                        bSaveValue = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            break;

                                        // free numeric question
                                        case QuestionTypes.FreeNumeric:
                                            {
                                                // The value is written with the current culture's
                                                // default float formatting.
                                                strDisplayValue = oQuestion.CurrentFloatValue.ToString();
                                                strBackendValue = strDisplayValue;
                                                bSaveValue = true;
                                            }
                                            break;

                                        // string question?
                                        case QuestionTypes.AnswerText:
                                            strDisplayValue = oQuestion.CurrentStringValue;
                                            strBackendValue = strDisplayValue;
                                            bSaveValue = true;
                                            break;
                                    }
                                }
                                // case:  grille type.
                                else if (oImpostor is AGrilleApp)
                                {
                                    AGrilleApp gApp = (AGrilleApp)oImpostor;

                                    strDisplayValue = gApp.DisplayName;
                                    strBackendValue = gApp.DisplayName;
                                    bSaveValue = true;
                                }
                                else if (oImpostor is AGrillePattern)
                                {
                                    AGrillePattern gPat = (AGrillePattern)oImpostor;

                                    strDisplayValue = gPat.DisplayName;
                                    strBackendValue = gPat.DisplayName;
                                    bSaveValue = true;
                                }
                            }

                            if (bSaveValue)
                            {
                                // Matched preference question Display Name and Source Question - numeric and list answers
                                windowGroup.DataAccess.UpdatePreference(windowGroup.DataAccess.CurrentBrandID, BackendName, sGroupNodeName, sHeaderName, strDisplayName, strDisplayValue, strBackendValue);
                            }
                        }
                    }
                }
            } // end of this preference node
        }

        public static QuestionInformation CheckForSpecialOrderQuestion(List<QuestionSectionInformation> questionSections)
        {
            return CheckForQuestion(questionSections, QuestionClass.IsSpecialOrder);
        }

        public static QuestionInformation CheckForQuestion(List<QuestionSectionInformation> questionSections, QuestionClass questionClass)
        {
            QuestionInformation questionInfo = null;
            if (questionSections != null && questionSections.Count > 0)
            {
                foreach (QuestionSectionInformation questionSection in questionSections)
                {
                    // The first match across sections in order is returned. The result is null if
                    // the list is null, empty or has no such class.
                    foreach (QuestionInformation qi in questionSection.EnumerateQuestions())
                    {
                        if (qi.QuestionClass.Equals(questionClass))
                        {
                            questionInfo = qi;
                            break;
                        }
                    }
                    if (questionInfo != null)
                    {
                        break;
                    }
                }
            }
            return (questionInfo);
        }

        /// <summary>
        /// retrieves static GUID from collection of windowsets and static question indexes 
        /// </summary>
        /// <param name="wsID">guid for which to retrieve static GUID</param>
        /// <param name="iQuestion">index for which to retrieve static GUID</param>
        /// <param name="StaticPropIDs">collection to contain static GUID lookup collections</param>
        /// <returns>static GUID</returns>
        public static Guid GetStaticWSPropID(Guid wsID, int iQuestion, Dictionary<Guid, Dictionary<int, Guid>> StaticPropIDs)
        {
            Dictionary<int, Guid> staticQuestionIDs;
            // Missing entries are created on first lookup, so the same windowset and index return
            // the same GUID for the life of this dictionary. The passed dictionary is modified.
            if (!StaticPropIDs.TryGetValue(wsID, out staticQuestionIDs))
            {
                staticQuestionIDs = new Dictionary<int, Guid>();
                StaticPropIDs.Add(wsID, staticQuestionIDs);
            }

            Guid staticGuid;
            if (!staticQuestionIDs.TryGetValue(iQuestion, out staticGuid))
            {
                // was unable to find a matching static GUID
                staticGuid = System.Guid.NewGuid();
                staticQuestionIDs.Add(iQuestion, staticGuid);
            }

            return staticGuid;
        }

        /// <summary>
        /// This method merges the lists of windowsets/quickcodes & tree node items by tree order.  If a windowset
        /// has the same tree order as a tree node, the item following the windowset/quickcode will be the tree node item
        /// </summary>
        /// <param name="oAnsTagWindowSetsQuickCodes"></param>
        /// <param name="oAnsTreeNodes"></param>
        public static IEnumerable<AnswerTag> MergeTreeNodeWindowSetsAndQuickCodesByTreeOrder(IEnumerable<AnswerTag> oAnsTagWindowSetsQuickCodes, IEnumerable<AnswerTag> oAnsTreeNodes)
        {
            // Either input may be null; its enumerator then stays null and its head is never set,
            // so the merge yields only the other list.
            IEnumerator WindowSetsQuickCodes = null;
            IEnumerator TreeNode = null;

            // default null if no windowsets/quickcodes
            if (oAnsTagWindowSetsQuickCodes != null)
            {
                WindowSetsQuickCodes = oAnsTagWindowSetsQuickCodes.GetEnumerator();
            }

            // default null if no tree nodes
            if (oAnsTreeNodes != null)
            {
                TreeNode = oAnsTreeNodes.GetEnumerator();
            }

            AnswerTag oNextWindowSetsQuickCodes = null;
            AnswerTag oNextTreeNode = null;
            if (WindowSetsQuickCodes != null && WindowSetsQuickCodes.MoveNext())
            {
                oNextWindowSetsQuickCodes = (AnswerTag)WindowSetsQuickCodes.Current;
            }
            if (TreeNode != null && TreeNode.MoveNext())
            {
                oNextTreeNode = (AnswerTag)TreeNode.Current;
            }

            // Each step emits whichever pending head has the lower order, so both inputs must
            // already be sorted by order for the output to be in tree order. Only the enumerator
            // whose head was emitted advances; the loop ends once both heads are null.
            while (oNextWindowSetsQuickCodes != null || oNextTreeNode != null)
            {
                // A tree node wins ties, so with a tree node order of 3 and a windowset order of 3
                // the tree node comes first. The tree node side is compared by TreeNode.Order and
                // the other side by the tag's own Order.
                if ((oNextTreeNode != null) && (oNextWindowSetsQuickCodes == null || oNextTreeNode.TreeNode.Order <= oNextWindowSetsQuickCodes.Order))
                {
                    yield return oNextTreeNode;
                    oNextTreeNode = null;
                    if (TreeNode.MoveNext())
                    {
                        oNextTreeNode = (AnswerTag)TreeNode.Current;
                    }
                    continue;
                }

                // Reaching this line means the windowset/quickcode head is not null, because
                // either the tree node head is null or the windowset head sorted earlier.
                yield return oNextWindowSetsQuickCodes;
                oNextWindowSetsQuickCodes = null;
                if (WindowSetsQuickCodes.MoveNext())
                {
                    oNextWindowSetsQuickCodes = (AnswerTag)WindowSetsQuickCodes.Current;
                }
            }
        }

        /// <summary>
        /// This method retrieves a Tree Node's child tree nodes answer tags, windowsets answer tags, and quick codes
        /// </summary>
        /// <param name="CurrentConfiguratorState"></param>
        /// <param name="oNormalTreeNode"></param>
        /// <param name="QuickCodes"></param>
        /// <param name="DataAccessDictionary"></param>
        /// <param name="MullingSites"></param>
        /// <returns></returns>
        public static IEnumerable<AnswerTag> GetTreeNodeWindowSetAndQuickCodeAnswers(NormalTreeNode oNormalTreeNode, CurrentConfiguratorState CurrentConfiguratorState, List<QuickCode> QuickCodes, 
            bool ProductSelectionIsForChangeWorkflow, AddFormBusinessLogic AddFormBusinessLogic, AWindowGroup WindowGroup,
            Dictionary<int, IAppDataAccess> DataAccessDictionary, bool IsStacking, bool SideBySideMulling,
            MullingSiteList MullingSites, MullingSiteList MullingSitesForChangeWorkflow, AWindowset LowerWS, int SelectedWindowsetIndex, ParadigmPlusAppConfig ConfiguratorConfig,
            Dictionary<int, HashSet<int>> restrictToWindowsets)
        {
            // recreate tree node data from new tree node
            TreeNodeData oTND = new TreeNodeData();
            oTND.BrandID = oNormalTreeNode.BrandID;
            oTND.ID = oNormalTreeNode.ID;
            if (oNormalTreeNode.Siblings != null && oNormalTreeNode.Siblings.Count > 0)
            {
                oTND.AddSiblings(oNormalTreeNode.Siblings, TreeNodeDataTypes.TreeNode);
            }

            bool DisplayMullAnswers = false;
            bool DisplaySideBySideMulls = false;
            MullingSiteList DisplayMullingSites = null;
            AWindowset SelectedWindowSet = null;
            if (CurrentConfiguratorState == CurrentConfiguratorState.ProductSelectionForMulledUnit)
            {
                DisplayMullAnswers = IsStacking;
                DisplaySideBySideMulls = SideBySideMulling;
                DisplayMullingSites = MullingSites;
                SelectedWindowSet = LowerWS;

                //When on last windowset, LowerWS value is null because we have nothing to mull with.
                // so just assign it to he last windowset in the list.
                if (SelectedWindowSet == null)
                {
                    // Indexing the last element requires WindowGroup to have at least one
                    // windowset.
                    SelectedWindowSet = WindowGroup.WindowSets[WindowGroup.WindowSets.Count - 1];
                }

            }
            else if (ProductSelectionIsForChangeWorkflow)
            {
                if (CurrentConfiguratorState == CurrentConfiguratorState.DEC || CurrentConfiguratorState == CurrentConfiguratorState.ProductSelectionForChange)
                {
                    // If we are using mulling and when in the selection screen, we have to choose between mulling sites and SelectedWindowSet.
                    // Since we can mull without having any mulling sites, we should default to mulling sites 
                    if (WindowGroup.MullingWorkflow == MullingWorkflows.MullingSites)
                    {
                        DisplayMullingSites = MullingSitesForChangeWorkflow;
                        // Mull answers are shown only when there are mulling sites. The list must
                        // not be null.
                        DisplayMullAnswers = (DisplayMullingSites.Count != 0);
                        DisplaySideBySideMulls = true;
                    }
                    else
                    {
                        DisplayMullAnswers = (SelectedWindowsetIndex > 0);
                        // Index 0 has no windowset to its left, so there is nothing to mull with
                        // and no selection.
                        SelectedWindowSet = ((SelectedWindowsetIndex > 0) ?
                            WindowGroup.WindowSets[SelectedWindowsetIndex - 1] : null);
                    }
                }
            }

            foreach (IProductTreeImage nextImage in AddFormBusinessLogic.GetProductTreeImagesForTreeNode(oTND, DisplaySideBySideMulls, DisplayMullAnswers, DisplayMullingSites,
                                                                     SelectedWindowSet, QuickCodes))
            {
                AnswerTag newAnswerTag = new AnswerTag();

                // collection for infolink tool tip messages for windowsets
                newAnswerTag.AdditionalInfo += ((IInfoLinkEntity)nextImage).InfoLinkToolTipMessage;

                newAnswerTag.ProductTreeImageKind = nextImage.Type;

                // default display text, may be modified
                string DisplayText = nextImage.DisplayName;

                // windowset case
                if (nextImage.Type == ProductTreeImageType.WindowSetImage)
                {
                    WindowSetImages wimg = (WindowSetImages)nextImage;

                    // make sure windowset is not restricted by grille app or pattern

                    if (restrictToWindowsets != null &&
                        restrictToWindowsets.ContainsKey(oNormalTreeNode.BrandID) &&
                        restrictToWindowsets[oNormalTreeNode.BrandID] != null &&
                        !restrictToWindowsets[oNormalTreeNode.BrandID].Contains(wimg.WindowSetID))
                    {
                        continue;
                    }

                    newAnswerTag.IntID = wimg.WindowSetID;
                    newAnswerTag.BrandID = wimg.BrandID;

                    newAnswerTag.Order = wimg.Order;

                    if (!ConfiguratorConfig.HideWindowsetNumberOnSelectionForm)
                    {
                        DisplayText += " [" + wimg.WindowSetID + "]";
                    }
                    // This expects a data access entry for the node's brand; a missing key throws.
                    newAnswerTag.MarketingText = DataAccessDictionary[oNormalTreeNode.BrandID].LoadMarketingTextForNode(wimg.WindowSetID, InTreeTypes.TreeWindowSets, "ORDER BY DisplayOrder");
                }
                else if (nextImage.Type == ProductTreeImageType.QuickcodeImage)
                {
                    QuickCodeInTree quickCodePTI = (QuickCodeInTree)nextImage;
                    //Populated to support merging by TreeOrder
                    newAnswerTag.Order = quickCodePTI.QuickCode.TreeOrder;
                    newAnswerTag.BrandID = quickCodePTI.QuickCode.BrandID;   
                }

                newAnswerTag.AnswerText = DisplayText;
                newAnswerTag.ProductTreeImage = nextImage;
                yield return newAnswerTag;
            }
        }

        /// <summary>
        /// This method gets list of question answer pair from questions on layout mesh.
        /// </summary>
        /// <param name="windowset">windowset whose layout questions will be checked</param>
        /// <returns>list of question answer pair for layout questions.</returns>
        public static IEnumerable<QuestionInformation> GetLayoutQuestions(AWindowset windowset, bool omitNumberWide, bool productSelectionSectionIsLocked)
        {
            // no layout questions allowed
            if (windowset.DataAccess.IsNomenclatureBrand)
            {
                yield break;
            }

            foreach (Question layoutQuestion in windowset.LayoutQuestions.VisibleQuestions)
            {
                bool doNotShowQuestionInReview = false;

                // don't show number wide layout question if specified.
                if (layoutQuestion.LayoutQuestionType == LayoutQuestionTypes.NumberWide)
                {
                    if (omitNumberWide)
                    {
                        doNotShowQuestionInReview = true;
                    }
                }

                if (doNotShowQuestionInReview == false)
                {

                    QuestionInformation tempQuestionInfo = BusinessLogicQandA.GetLayoutQuestionInfo(layoutQuestion, windowset);
                    // Locking the product selection section forces the entry locked, but otherwise
                    // leaves the lock set by GetLayoutQuestionInfo.
                    if (productSelectionSectionIsLocked)
                        tempQuestionInfo.IsLocked = true;
                    yield return tempQuestionInfo;
                }
            }
        }

        /// <summary>
        /// This method constructs a standard question for stacking type question.  it is used to track
        /// if a windowset is standard or custom aligned.
        /// </summary>
        /// <param name="windowset">specific windowset under consideration</param>
        /// <returns>Question info with stacking type question information</returns>
        internal static QuestionInformation GetStackingTypeQuestion(AWindowset windowset)
        {
            QuestionInformation stackingTypeQuestionInfo = new QuestionInformation();

            stackingTypeQuestionInfo.Windowset = windowset;
            stackingTypeQuestionInfo.BrandID = windowset.DataAccess.CurrentBrandID;
            stackingTypeQuestionInfo.QuestionClass = QuestionClass.StackingType;
            stackingTypeQuestionInfo.UniqueIdentifier = STACKING_TYPE_QUESTION_ID;
            stackingTypeQuestionInfo.QuestionText = Resources.Strings.StackingTypeQuestionText;

            if (windowset.StackingType == StackingTypes.Custom)
            {
                stackingTypeQuestionInfo.AnswerText = Resources.Strings.StackingTypeAnswerTextCustomAlignment;
            }
            else
            {
                stackingTypeQuestionInfo.AnswerText = Resources.Strings.StackingTypeAnswerTextStandardAlignment;
            }

            return (stackingTypeQuestionInfo);
        }

        /// <summary>
        /// This method constructs a standard question for center stacked question.  it is used to track
        /// if a windowset is bead aligned or center stacked.
        /// </summary>
        /// <param name="windowset">specific windowset under consideration</param>
        /// <returns>Question info with center stacked question information</returns>
        internal static QuestionInformation GetCenterStackedQuestion(AWindowset windowset)
        {
            QuestionInformation centerStackedQuestionInfo = new QuestionInformation();

            centerStackedQuestionInfo.Windowset = windowset;
            centerStackedQuestionInfo.BrandID = windowset.DataAccess.CurrentBrandID;
            centerStackedQuestionInfo.QuestionClass = QuestionClass.CenterStacked;
            centerStackedQuestionInfo.UniqueIdentifier = CENTER_STACKED_QUESTION_ID;
            centerStackedQuestionInfo.QuestionText = Resources.Strings.CenterStackedQuestionText;

            if (windowset.CenterStacked)
            {
                centerStackedQuestionInfo.AnswerText = Resources.Strings.Yes;
            }
            else
            {
                centerStackedQuestionInfo.AnswerText = Resources.Strings.No;
            }

            return (centerStackedQuestionInfo);
        }


        /// <summary>
        /// This method gets a Question info for a specific layout question.
        /// </summary>
        /// <param name="layoutQuestion">the layout question under consideration</param>
        /// <returns>Question info for the specific layout question</returns>
        public static QuestionInformation GetLayoutQuestionInfo(Question layoutQuestion, AWindowset windowset)
        {
            QuestionInformation layoutQuestionInfo = new QuestionInformation();
            layoutQuestionInfo.Windowset = windowset;
            layoutQuestionInfo.BrandID = windowset.DataAccess.CurrentBrandID;

            layoutQuestionInfo.QuestionText = layoutQuestion.DisplayName;

            string displayAnswer = null;
            switch (layoutQuestion.QuestionType)
            {
                case QuestionTypes.FreeNumeric:
                    displayAnswer = layoutQuestion.CurrentFloatValue.ToString();
                    break;

                case QuestionTypes.AnswerText:
                    // This requires a non-null string value.
                    displayAnswer = layoutQuestion.CurrentStringValue.ToString();
                    break;

                case QuestionTypes.List:
                case QuestionTypes.DiscreteNumeric:
                    displayAnswer = ((layoutQuestion.CurrentAnswer != null) ? layoutQuestion.CurrentAnswer.DisplayName : string.Empty);
                    break;
            }

            layoutQuestionInfo.AnswerText = displayAnswer;
            layoutQuestionInfo.Question = layoutQuestion;
            layoutQuestionInfo.QuestionClass = QuestionClass.LayoutQuestion;
            layoutQuestionInfo.UniqueIdentifier = layoutQuestion.QuestionID;
            layoutQuestionInfo.IsLocked = !(windowset.ShowLayoutQuestions);
            // A stop is mandatory only when the question is visible, the layout questions are
            // shown and it still needs an answer.
            layoutQuestionInfo.StopType = (layoutQuestion.Visible && !layoutQuestionInfo.IsLocked && layoutQuestion.IsNotAnswered()) ? StopTypeEnum.MANDATORY : StopTypeEnum.NONE;

            return (layoutQuestionInfo);
        }
    }
}

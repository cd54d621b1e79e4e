/*
 * Applies a list of find-and-replace global changes to a configured window group:
 * product-selection changes come first, then window question answers, grille settings and
 * mull-group wrapping questions. ApplyGlobalChangesToWindowGroup works in fixed stages. In each
 * stage it searches every remaining change with the FindGlobalChangeTargets family, applies only
 * the earliest target in layout order, and searches again, so each change sees the answers the
 * previous one left. The Apply methods either build GlobalChangeRecord lists, which DoSideEffects
 * writes, validates and rolls back on a limitation or mismatch, or drive the grille engine
 * directly. Results go to a shared GlobalChangesResultInfoList, and the ref and out flags
 * wasSuccessful and madeAnyChanges are threaded through every one of these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    using IDataAccess = ZALDETIA.ParadigmPlus.Data.IDataAccess;

    /// <summary>
    /// Has no fields of its own; all state travels through parameters, ref and out flags and the
    /// window group objects being changed.
    /// </summary>
    public class BusinessLogicGlobalChanges
    {
        /// <summary>
        /// Runs the whole global-change pass for one window group. It returns whether no fatal
        /// limitation was found and whether a product selection was applied. With doSideEffects
        /// false it is a preview that only searches and counts matches. lineItemIDs limits the work
        /// to those mull groups unless allLines is true. ConfiguredWindowGroup is both an input, a
        /// paired configured line kept in step with each answer, and an output, set to the working
        /// group when a product selection was applied. wasSuccessful starts true and is lowered by
        /// any failure; madeAnyChanges starts false.
        /// </summary>
        public static GlobalChangesWindowGroupResult ApplyGlobalChangesToWindowGroup(AWindowGroup windowGroup, StopTypeEnum unansweredStopType, GlobalChangeList globalChanges, bool doSideEffects, List<Guid> lineItemIDs, bool allLines, out bool wasSuccessful, out bool madeAnyChanges, GlobalChangesResultInfoList resultsList, string unitIndicator, bool ignoreLimitations, bool ignoreVisibilityOfQandA, ref AWindowGroup ConfiguredWindowGroup, AnsweredBy answeredBy = AnsweredBy.Generic, MultiBrandDataAccess dctDataAccess = null, ParadigmPlusAppConfig appConfig = null, ZALDETIA.ApplicationObject.clsApplicationObject braberenAppObject = null, ConfiguratorAppObject configAppObject = null, int? productId = null)
        {
            // Product-selection changes are handled by ApplyGlobalChangesToProductSelection, so
            // the staged loop below only sees the other changes. This list is also used up: each
            // applied change is removed from it.
            GlobalChangeList originalChanges = new GlobalChangeList(globalChanges.Where(x => !x.IsProductSelection).ToArray());
            // Stays false on the new-windowset-failure path; only the side-effect and preview
            // branches below set it.
            bool noUnanswered = false;

            madeAnyChanges = false;

            wasSuccessful = true;

            // Limitation checks are skipped when the caller asks for it or the current user holds
            // the AllowHardLimitations right. When UserObject is null, the caller's flag alone
            // decides.
            bool ignoreLimits = ignoreLimitations || (windowGroup.DataAccess.UserObject != null && windowGroup.DataAccess.UserObject.ValidateSecurity("AllowHardLimitations"));

            //get all mull groups
            windowGroup.CalcMullWindowGroups(true);

            // The mull groups are recalculated just before they are read, so the snapshot below
            // reflects the current layout.
            MullWindowGroupList mullWindowGroups = windowGroup.GetMullWindowGroups(true);

            // Display names of wrapping (mull-group) questions that are already unanswered before
            // any change; later, only names missing from this list are reported. Names are pooled
            // across all mull groups, so a name that was unanswered anywhere beforehand is not
            // reported anywhere.
            System.Collections.Generic.List<string> lUnansweredQuestion = new System.Collections.Generic.List<string>();
            // The same snapshot for each window's own question groups, later handed to
            // CheckForUnansweredQuestions. Sub-units are not walked here.
            System.Collections.Generic.List<string> lEmptyWindQuestions = new System.Collections.Generic.List<string>();
            // The snapshot is only needed when unanswered questions will be flagged afterwards, so
            // it is skipped when the stop type is None.
            if (unansweredStopType != StopTypeEnum.None)
            {
                foreach (AMullWindowGroup oMWG in mullWindowGroups)
                {
                    foreach (ZALDETIA.CommonLibrary.QuestionGroup oQG in oMWG.WrappingDLL.QuestionGroups)
                    {
                        foreach (ZALDETIA.CommonLibrary.Question oQ in oQG.Questions)
                        {
                            // IsNotAnswered(true) is the same test used after the changes, so the
                            // before and after lists compare like with like.
                            if (oQ.IsNotAnswered(true))
                            {
                                if (!lUnansweredQuestion.Contains(oQ.DisplayName))
                                {
                                    lUnansweredQuestion.Add(oQ.DisplayName);
                                }
                            }
                        }
                    }
                    for (int i = 0; i < oMWG.Windows.Count; i++)
                    {
                        foreach (ZALDETIA.CommonLibrary.QuestionGroup oQG in oMWG.Windows[i].QuestionGroups)
                        {
                            foreach (ZALDETIA.CommonLibrary.Question oQ in oQG.Questions)
                            {
                                if (oQ.IsNotAnswered(true))
                                {
                                    if (!lEmptyWindQuestions.Contains(oQ.DisplayName))
                                    {
                                        lEmptyWindQuestions.Add(oQ.DisplayName);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The grille question group's order splits window question groups into those before
            // grilles (order strictly below it) and those after grilles (strictly above). A value
            // of 0 becomes Int32.MaxValue, so every group counts as before grilles and the after
            // range is empty. Example: with order 50, groups 10 and 40 fall before, 60 falls
            // after, and a group of exactly 50 falls in neither.
            int grilleQuestionGroupOrder = windowGroup.DataAccess.GetGrilleQuestionGroupOrder();
            if (grilleQuestionGroupOrder == 0) grilleQuestionGroupOrder = Int32.MaxValue;

            //moved from after window/subunits are set, because we need Unanswered list and answers to be set when in limitationsenginelogic.. which only happens once :-/
            ApplyGlobalChangesToProductSelectionResult productSelectionChangeResult = ApplyGlobalChangesToProductSelection(windowGroup, globalChanges, resultsList, false, ref ConfiguredWindowGroup, dctDataAccess, appConfig, braberenAppObject, configAppObject, productId);

            bool newWindowsetsFailed = false;

            //if we made new windowsets, replace reference before proceeding...
            if (productSelectionChangeResult.AppliedChanges && ConfiguredWindowGroup != null)
            {
                // From here on, every change targets the group the product selection produced; it
                // is handed back through ConfiguredWindowGroup at the end.
                windowGroup = ConfiguredWindowGroup;
                ConfiguredWindowGroup = null; // reset this so we dont recreate already created units
                // Forces the remaining changes onto every mull group of the working group,
                // whatever lineItemIDs holds.
                allLines = true;
                ignoreLimits = true;
            }
            else if (productSelectionChangeResult.AppliedChanges) // if we didnt make a new window group, but changed the product selection
            {
                allLines = true;  // this forces all lines to be recalculated below
                ignoreLimits = true; // ignor limitations because they were calculated when we did earlier global changes
            }
            else if (productSelectionChangeResult.ShouldApplyChanges && ConfiguredWindowGroup != null && !productSelectionChangeResult.AppliedChanges)
            {
                // All question-level stages are skipped. noUnanswered stays false, so the caller
                // sees the pass as incomplete, and ConfiguredWindowGroup is left as it is.
                newWindowsetsFailed = true;
            }
            else if (productSelectionChangeResult.ShouldApplyChanges && !productSelectionChangeResult.AppliedChanges) //we apply product selection, but failed to find manuf/width/height/etc.
            {
                // Earlier results are dropped so the caller sees one product-change failure. Every
                // change, including non-product ones, is marked as tried.
                resultsList.Clear();
                wasSuccessful = false;
                foreach (var change in globalChanges)
                {
                    change.TriedToApplyGlobalChange = true;
                }
                resultsList.AddGlobalChangeResult(Resources.Strings.ProductChange, String.Empty, GlobalChangeResult.FailedMatchingProductSelectionNotFound, Resources.Strings.Globalchangefailedmatchingproductnotfound, String.Empty, false);
                // Both flags are false: nothing was applied and the pass is not reported clean.
                return new GlobalChangesWindowGroupResult(false,false);
            }

            if (!newWindowsetsFailed)
            {
                // Caches of every grille app and grille pattern question display name. They are
                // filled lazily the first time a window without a grille app or pattern is
                // searched, and shared across all iterations of the loop.
                List<string> allGrilleAppQuestionDisplayNames = null;
                List<string> allGrillePatternQuestionDisplayNames = null;

                //peel 1 off each, and then find..rinse..  recurse...  also window/group question order is a problem
                GlobalChangeStages passThroughWhich = GlobalChangeStages.WindowQuestionsBeforeGrilles;
                // The stage only moves forward: window questions before grilles, then grilles,
                // then window questions after grilles, then wrapping. It advances only when a
                // whole search of the current stage finds nothing.
                bool morePassThroughNeeded = true;
                // Each iteration either applies exactly one change or advances the stage, so the
                // loop runs at most once per change plus four stage moves. Changes that never find
                // a target stay in originalChanges and are left unapplied.
                while (morePassThroughNeeded && originalChanges.Count > 0)
                {
                    // Targets are rebuilt every iteration because matching tests current answers
                    // and visibility, which the previous application may have changed.
                    List<FindGlobalChangeTarget> findChangeTargets = new List<FindGlobalChangeTarget>();
                    // Every remaining change is searched in the current stage. A finder can return
                    // one target per window, glass or mull group, so several targets for one
                    // change are normal.
                    foreach (GlobalChange gc in originalChanges)
                    {
                        switch(passThroughWhich)
                        {
                            case GlobalChangeStages.WindowQuestionsBeforeGrilles:
                                List<FindGlobalChangeTarget> beforeGrillesTargets = FindGlobalChangeTargets(windowGroup, gc, lineItemIDs, allLines, int.MinValue, grilleQuestionGroupOrder, ignoreVisibilityOfQandA, GlobalChangeQuestionStages.WindowBeforeGrilles);
                                if (beforeGrillesTargets != null && beforeGrillesTargets.Count > 0)
                                    findChangeTargets.AddRange(beforeGrillesTargets);
                                break;
                            case GlobalChangeStages.Grilles:
                                List<FindGlobalChangeTarget> grilleTargets = FindGlobalChangeTargetsForGrilles(windowGroup, gc, lineItemIDs, allLines, grilleQuestionGroupOrder, ignoreVisibilityOfQandA, ref allGrilleAppQuestionDisplayNames, ref allGrillePatternQuestionDisplayNames);
                                if (grilleTargets != null && grilleTargets.Count > 0)
                                    findChangeTargets.AddRange(grilleTargets);
                                break;
                            case GlobalChangeStages.WindowQuestionsAfterGrilles:
                                List<FindGlobalChangeTarget> afterGrillesTargets = FindGlobalChangeTargets(windowGroup, gc, lineItemIDs, allLines, grilleQuestionGroupOrder, int.MaxValue, ignoreVisibilityOfQandA, GlobalChangeQuestionStages.WindowAfterGrilles);
                                if (afterGrillesTargets != null && afterGrillesTargets.Count > 0)
                                    findChangeTargets.AddRange(afterGrillesTargets);
                                break;
                            case GlobalChangeStages.Wrapping:
                                List<FindGlobalChangeTarget> wrappingTargets = FindGlobalChangeTargetsForWrapping(windowGroup, gc, lineItemIDs, allLines, ignoreVisibilityOfQandA);
                                if (wrappingTargets != null && wrappingTargets.Count > 0)
                                    findChangeTargets.AddRange(wrappingTargets);
                                break;
                        }
                    }
                    if (findChangeTargets.Count > 0)
                    {
                        // The winner has the lowest Stage, then the lowest group order, then the
                        // lowest question order, so changes apply in layout order rather than list
                        // order. Only the chosen change is applied, but it reaches every eligible
                        // window or mull group, not just the one where it was found. Example: a
                        // change matching a question in group order 20 wins over one matching
                        // group order 30, whatever their positions in the list.
                        FindGlobalChangeTarget globalChangeTarget = findChangeTargets.OrderBy(c => c.Stage).ThenBy(c => c.Group.GroupOrder).ThenBy(c => c.Question.QuestionOrder).First();
                        switch (passThroughWhich)
                        {
                            case GlobalChangeStages.WindowQuestionsBeforeGrilles:
                                // A one-change list keeps the chosen change isolated. The order
                                // bounds are the same as in its search, so the apply step sees the
                                // same question groups.
                                ApplyGlobalChangesToWindowQuestions(windowGroup, new GlobalChangeList(new GlobalChange[] { globalChangeTarget.Change }), lineItemIDs, allLines, doSideEffects, ignoreLimits, ref wasSuccessful, ref madeAnyChanges, resultsList, false, int.MinValue, grilleQuestionGroupOrder, unitIndicator, ignoreVisibilityOfQandA, ref ConfiguredWindowGroup, answeredBy);
                                break;
                            case GlobalChangeStages.WindowQuestionsAfterGrilles:
                                ApplyGlobalChangesToWindowQuestions(windowGroup, new GlobalChangeList(new GlobalChange[] { globalChangeTarget.Change }), lineItemIDs, allLines, doSideEffects, ignoreLimits, ref wasSuccessful, ref madeAnyChanges, resultsList, false, grilleQuestionGroupOrder, int.MaxValue, unitIndicator, ignoreVisibilityOfQandA, ref ConfiguredWindowGroup, answeredBy);
                                break;
                            case GlobalChangeStages.Grilles:
                                // Grille changes go through the grille engine directly rather than
                                // answer records, so they take no ignoreLimits and no configured
                                // group.
                                ApplyGlobalChangesToGrilles(windowGroup, new GlobalChangeList(new GlobalChange[] { globalChangeTarget.Change }), lineItemIDs, allLines, doSideEffects, ref wasSuccessful, ref madeAnyChanges, resultsList, false, unitIndicator, ignoreVisibilityOfQandA, answeredBy);
                                break;
                            case GlobalChangeStages.Wrapping:
                                ApplyGlobalChangesToWrappingQuestions(windowGroup, new GlobalChangeList(new GlobalChange[] { globalChangeTarget.Change }), lineItemIDs, allLines, doSideEffects, ignoreLimits, ref wasSuccessful, ref madeAnyChanges, resultsList, false, unitIndicator, ignoreVisibilityOfQandA, ref ConfiguredWindowGroup, answeredBy);
                                break;
                        }
                        // The change is removed even if applying it failed, so a rejected answer
                        // is not searched again and cannot keep the loop running.
                        originalChanges.Remove(globalChangeTarget.Change);
                    }
                    else
                    {
                        // No change found anything in this stage, so the loop moves to the next
                        // one; after Wrapping it stops even if changes remain.
                        switch (passThroughWhich)
                        {
                            case GlobalChangeStages.WindowQuestionsBeforeGrilles:
                                passThroughWhich = GlobalChangeStages.Grilles;
                                break;
                            case GlobalChangeStages.Grilles:
                                passThroughWhich = GlobalChangeStages.WindowQuestionsAfterGrilles;
                                break;
                            case GlobalChangeStages.WindowQuestionsAfterGrilles:
                                passThroughWhich = GlobalChangeStages.Wrapping;
                                break;
                            case GlobalChangeStages.Wrapping:
                                morePassThroughNeeded = false;
                                break;
                        }
                    }
                }



                // Final validation runs only when changes were actually written; preview mode
                // skips redraw, limitation and unanswered checks.
                if (doSideEffects)
                {
                    // Start Y positions are computed here only when DrawMe does not update them
                    // itself.
                    if (!windowGroup.DrawMeUpdatesStartYs)
                    {
                        windowGroup.CalculateStartYs();
                    }
                    windowGroup.DrawMe();

                    bool isFatalLimitationFound = false;
                    // Limitations are recalculated once after all stages. Each non-informational
                    // limitation is reported separately, and any one of them marks the pass failed
                    // and clears madeAnyChanges. This step reports but does not roll back answers.
                    System.Collections.ArrayList oLimitations = windowGroup.CalcAllLimitations(true, false);
                    if (oLimitations != null && oLimitations.Count > 0 && !ignoreLimits)
                    {
                        foreach (ZALDETIA.CommonLibrary.Limitations oLimit in oLimitations)
                        {
                            if (oLimit.LimitationLevel != ZALDETIA.CommonLibrary.LimitationLevels.Informational)
                            {
                                isFatalLimitationFound = true;
                                madeAnyChanges = false;
                                wasSuccessful = false;
                                if (resultsList != null)
                                {
                                    resultsList.AddGlobalChangeResult(string.Empty, string.Empty, GlobalChangeResult.CausedLimitation, oLimit.Message, null, false);
                                }
                            }
                        }
                    }

                    // noUnanswered reflects only the limitation check. Unanswered questions found
                    // below lower wasSuccessful but leave it true.
                    noUnanswered = !isFatalLimitationFound;
                    // Unanswered questions are only flagged when a stop type is requested and no
                    // fatal limitation was found.
                    if (unansweredStopType != StopTypeEnum.None && noUnanswered)
                    {
                        // Both counters run across all mull groups. mullGroupVisualIndex numbers
                        // groups from 1, and unitIndex numbers windows from 1 without resetting,
                        // so the third window overall is unit 3 even when it is in the second
                        // group.
                        int mullGroupVisualIndex = 0;
                        int unitIndex = 0;

                        // Mull groups are read again here, because the changes above may have
                        // regrouped windows.
                        foreach (AMullWindowGroup oMWG in windowGroup.GetMullWindowGroups(true))
                        {
                            mullGroupVisualIndex++;
                            string currentMullVisualIndicator = oMWG.CommonDLL.GetVisualIndicator();

                            if (string.IsNullOrEmpty(currentMullVisualIndicator))
                            {
                                currentMullVisualIndicator = windowGroup.ParadigmPlusAppConfig.MullGroupDisplayText + " " + mullGroupVisualIndex.ToString();

                            }

                            if (!string.IsNullOrEmpty(unitIndicator))
                            {
                                currentMullVisualIndicator = unitIndicator + " " + currentMullVisualIndicator;
                            }

                            foreach (ZALDETIA.CommonLibrary.QuestionGroup oQG in oMWG.WrappingDLL.QuestionGroups)
                            {
                                foreach (ZALDETIA.CommonLibrary.Question oQ in oQG.Questions)
                                {
                                    if (oQ.IsNotAnswered(true))
                                    {
                                        // Only names absent from the before-change snapshot are
                                        // reported, so questions that were blank before the change
                                        // are not charged to it.
                                        if (!lUnansweredQuestion.Contains(oQ.DisplayName))
                                        {
                                            if (resultsList != null)
                                            {
                                                resultsList.AddGlobalChangeResult(oQ.DisplayName, String.Empty, GlobalChangeResult.FailedUnanswered, String.Empty, currentMullVisualIndicator, false);
                                            }
                                            // The question is marked with the requested stop type
                                            // as well as being reported.
                                            oQ.StopType = unansweredStopType;
                                            wasSuccessful = false;
                                        }
                                    }
                                }
                            }
                            foreach (AWindow oW in oMWG.Windows)
                            {
                                unitIndex++;

                                // The window label is its own indicator or the formatted unit text
                                // with the running index. The windowset name is put in front of
                                // that, then unitIndicator in front of everything.
                                string currentVisualIndicator = oW.VisualIndicator;

                                if (string.IsNullOrEmpty(currentVisualIndicator))
                                {
                                    currentVisualIndicator = string.Format(Resources.Strings.UnitTextVisualIndicator, unitIndex.ToString());
                                }


                                if ((oW.ParentWindowset != null) && (!string.IsNullOrEmpty(oW.ParentWindowset.Name)))
                                {
                                    currentVisualIndicator = oW.ParentWindowset.Name + " " + currentVisualIndicator;
                                }


                                if (!string.IsNullOrEmpty(unitIndicator))
                                {
                                    currentVisualIndicator = unitIndicator + " " + currentVisualIndicator;
                                }

                                CheckForUnansweredQuestions(oW, unansweredStopType, resultsList, lEmptyWindQuestions, currentVisualIndicator, ref wasSuccessful);
                            }
                        }
                    }

                    // Grille steps are rebuilt and grilles reapplied last, so the final layout
                    // reflects every stage.
                    windowGroup.GrilleEngine.SetupSteps();  
                    windowGroup.GrilleEngine.ApplyGrilles();
                }
                else
                {
                    noUnanswered = true;  //defaults to true, unless we want to actually check for limitations
                }

            }

            // Hands the working group back to the caller: the newly configured group after a
            // switch above, otherwise the group that was passed in.
            if (productSelectionChangeResult.AppliedChanges)
            {
                ConfiguredWindowGroup = windowGroup;
            }

            return new GlobalChangesWindowGroupResult(noUnanswered, productSelectionChangeResult.AppliedChanges);
        }

        /// <summary>
        /// Recursively reports questions on a window and its sub-units that are unanswered now but
        /// were not in the snapshot list. Each hit sets the question's StopType and lowers
        /// wasSuccessful. Labels build up: a sub-unit with a display name adds it to its parent's
        /// label, and one without a name reuses the parent's label.
        /// </summary>
        private static void CheckForUnansweredQuestions(AWindow oW, StopTypeEnum UnansweredStopType, GlobalChangesResultInfoList Results, System.Collections.Generic.List<string> oEmptyWindQuestions, string Unit, ref bool wasSuccessful)
        {
            foreach (ZALDETIA.CommonLibrary.QuestionGroup oQG in oW.QuestionGroups)
            {
                foreach (ZALDETIA.CommonLibrary.Question oQ in oQG.Questions)
                {
                    if (oQ.IsNotAnswered(true))
                    {
                        if (!oEmptyWindQuestions.Contains(oQ.DisplayName))
                        {
                            if (Results != null)
                            {
                                Results.AddGlobalChangeResult(oQ.DisplayName, String.Empty, GlobalChangeResult.FailedUnanswered, String.Empty, Unit, false);
                            }
                            oQ.StopType = UnansweredStopType;
                            wasSuccessful = false;
                        }
                    }
                }
            }
            foreach (AWindow oSubUnit in oW.SubUnits)
            {
                string SubUnit = Unit;
                if (!string.IsNullOrEmpty(oSubUnit.SubUnitDisplayName))
                {
                    SubUnit = SubUnit + " " + oSubUnit.SubUnitDisplayName;
                }
                CheckForUnansweredQuestions(oSubUnit, UnansweredStopType, Results, oEmptyWindQuestions, SubUnit, ref wasSuccessful);
            }
        }


        /// <summary>
        /// Applies product-selection changes by replaying them as answers to the product-selection
        /// questions, which may build a new windowset and unit. It works on configuredWindowGroup
        /// when one is given, else on windowgroup; the ref parameter is read here but never
        /// assigned. The result's first constructor argument is true whenever product-selection
        /// changes were attempted. The second is true only when a new windowset was produced after
        /// at least one match.
        /// </summary>
        public static ApplyGlobalChangesToProductSelectionResult ApplyGlobalChangesToProductSelection(AWindowGroup windowgroup, GlobalChangeList globalChanges, GlobalChangesResultInfoList Results, bool skipWriteSuccess, ref AWindowGroup configuredWindowGroup, MultiBrandDataAccess dctDataAccess, ParadigmPlusAppConfig appConfig, ZALDETIA.ApplicationObject.clsApplicationObject braberenAppObject, ConfiguratorAppObject configAppObject, int? productId)
        {
            AWindowGroup oWindowGroup = null;
            if (configuredWindowGroup != null)
            {
                oWindowGroup = configuredWindowGroup;
            }
            else
            {
                oWindowGroup = windowgroup;
            }

            int nMatches = 0;
            int nMatchesNoNew = 0;

            // Runs only when some change is a product selection and either a configured group was
            // supplied or, without one, TrackProductSelectionChangesForDec is on. Otherwise
            // nothing happens and (false, false) is returned.
            if ((globalChanges.Any(x => x.IsProductSelection) && configuredWindowGroup != null) || (configuredWindowGroup == null && windowgroup.ParadigmPlusAppConfig.TrackProductSelectionChangesForDec && globalChanges.Any(x => x.IsProductSelection) && windowgroup != null))
            {
                // Only single-windowset units are supported. With more, the attempt is reported as
                // failed and (true, false) is returned without touching anything.
                if (oWindowGroup.WindowSets.Count > 1)
                {
                    if (Results != null)
                    {
                        Results.AddGlobalChangeResult(ZALDETIA.ParadigmPlus.BusinessLogic.Resources.Strings.ProductChange, String.Empty, GlobalChangeResult.CouldNotChangeProductSelection, ZALDETIA.ParadigmPlus.BusinessLogic.Resources.Strings.Unitswithmorethan1windowsetarenotsupported, string.Empty, false);
                    }

                    return new ApplyGlobalChangesToProductSelectionResult(true, false);
                }

                ItemBusinessLogic bll = new ItemBusinessLogic(dctDataAccess, appConfig, braberenAppObject);
                AddFormBusinessLogic AddFormLogic = new AddFormBusinessLogic(dctDataAccess, configAppObject, true);
                BusinessLogicLayoutQuestions BusLogicLayoutQuestions = new BusinessLogicLayoutQuestions(configAppObject, true);
                // Optional per-brand set of allowed windowset IDs that restricts the product tree.
                // It comes from the nomenclature when the brand uses one, from productId's catalog
                // otherwise, and is null, meaning no restriction, when neither applies.
                Dictionary<int, HashSet<int>> restrictToWindowSetsByBrandID = null;


                if (windowgroup.DataAccess.IsNomenclatureBrand)
                {
                    restrictToWindowSetsByBrandID = ItemBusinessLogic.GetRestrictToWindowSetsPerNomenclature(dctDataAccess, windowgroup, true);
                }
                else if (productId.HasValue)
                {
                    restrictToWindowSetsByBrandID = ItemBusinessLogic.GetRestrictToWindowSetsForConfiguredTouchquoteCatalog(dctDataAccess, windowgroup, productId.Value);
                }
                else
                {
                    restrictToWindowSetsByBrandID = null;
                }

                // The product tree and the product-selection section are built once and shared by
                // every product-selection change below. The section is seeded from the first
                // windowset when there is one.
                TreeNodeList productTree = bll.GetProductTree(null, true, true, false, restrictToWindowSetsByBrandID, false, false, -1);
                QuestionSectionInformation productSelectionSection = BusinessLogicQandA.RefreshProductSelectionQuestions(null, productTree, oWindowGroup.WindowCount() > 0, false, oWindowGroup.WindowSets.Count > 0 ? oWindowGroup.WindowSets[0] : null, 0, oWindowGroup, dctDataAccess, false);

                // Holds the windowset produced by the latest selection, so each later change
                // continues from the previous change's result rather than the original windowset.
                AWindowset oNewWindowset = null;

                // Each change looks for one matching question in the section. It can be a
                // tree-node question whose node has the change's brand and either an ID equal to
                // Tag or a display name equal to the replacement value. Or it can be a layout
                // question whose text equals the change's name and that has an answer with the
                // replacement display name.
                foreach (GlobalChange w in globalChanges.Where(x => x.IsProductSelection))
                {
                    List<GlobalChangeRecord> lRecordList = new List<GlobalChangeRecord>();


                    AnswerTag answerTag = null;
                    // index ends as the matched question's position in SubQuestions, which
                    // SelectProductSelectionAnswer receives.
                    int index = -1;
                    QuestionInformation newQuestionInformation = null;
                    foreach (QuestionInformation questionInfo in productSelectionSection.SubQuestions)
                    {
                        index++;
                        if (questionInfo.QuestionClass == QuestionClass.WindowTreeNode)
                        {
                            foreach (TreeNode treeNode in BusinessLogicQandA.GetTreeNodeChildren(questionInfo.TreeNodeAnswers))
                            {
                                if (treeNode.BrandID == w.BrandID)
                                {
                                    int intID = treeNode.ID;

                                    // Node IDs are compared as invariant-culture strings, so ID
                                    // 1234 matches Tag "1234" in any culture.
                                    if (intID.ToString(System.Globalization.CultureInfo.InvariantCulture) == w.Tag || treeNode.DisplayName == w.ReplacementValue)
                                    {
                                        answerTag = GetAnswerTagForProductSelectionQuestion(questionInfo, productSelectionSection, w.ReplacementValue, treeNode.UniqueID, treeNode.ID, oWindowGroup, restrictToWindowSetsByBrandID, dctDataAccess, AddFormLogic);
                                        newQuestionInformation = questionInfo;

                                        // nMatchesNoNew counts matches of either kind; nMatches
                                        // counts only layout-question matches and is later
                                        // compared with the number of visible layout questions.
                                        // Both are counted even if no answer tag is found.
                                        nMatchesNoNew++;
                                        break;
                                    }
                                }
                            }
                        }


                        // After a tree-node match, the else below stops the scan. A layout
                        // question with the right text also stops the scan, even when none of its
                        // answers matched.
                        if (newQuestionInformation == null)
                        {
                            if (questionInfo.QuestionClass == QuestionClass.LayoutQuestion)
                            {
                                if (questionInfo.QuestionText == w.Name)
                                {
                                    foreach (Answer ans in questionInfo.Question.Answers)
                                    {
                                        if (ans.DisplayName == w.ReplacementValue)
                                        {
                                            answerTag = GetAnswerTagForProductSelectionQuestion(questionInfo, productSelectionSection, w.ReplacementValue, ans.ID, 0, oWindowGroup, restrictToWindowSetsByBrandID, dctDataAccess, AddFormLogic);
                                            newQuestionInformation = questionInfo;
                                            nMatches++;
                                            nMatchesNoNew++;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Both a question and an answer tag are needed; a match whose tag lookup
                    // returned null is skipped without adding a result.
                    if (newQuestionInformation != null && answerTag != null)
                    {
                        AWindowset oWindowsetSource = null;
                        if (oWindowGroup.WindowSets.Count > 0)
                        {
                            oWindowsetSource = oWindowGroup.WindowSets[0];
                        }

                        bool isChangeWorkflowPermitted;
                        bool isChangeWorkflowPermittedExcludeProductSelection;
                        BusinessLogicQandA.DetermineIfChangeWorkflowPermitted(oWindowGroup, oWindowsetSource, true, false, out isChangeWorkflowPermitted, out isChangeWorkflowPermittedExcludeProductSelection);

                        // The configurator state follows what already exists: a group with windows
                        // is treated as DEC, one with windowsets but no windows as a product
                        // change, and an empty group as a new line.
                        CurrentConfiguratorState currentConfiguratorState = CurrentConfiguratorState.ProductSelectionForNewLine;
                        if (oWindowGroup.WindowCount() > 0)
                        {
                            currentConfiguratorState = CurrentConfiguratorState.DEC;
                        }
                        else if (oWindowGroup.WindowSets.Count > 0)
                        {
                            if (newQuestionInformation.QuestionClass == QuestionClass.LayoutQuestion && oWindowGroup.WindowCount() > 0)
                            {
                                // we dont want to setup unit selection an already configured line..
                                currentConfiguratorState = CurrentConfiguratorState.DEC;
                            }
                            else
                            {
                                currentConfiguratorState = CurrentConfiguratorState.ProductSelectionForChange;
                            }
                        }

                        // The previous change's new windowset is preferred as the one to change,
                        // which chains consecutive product changes.
                        AWindowset changeWindowSet = null;
                        if (oNewWindowset != null)
                        {
                            changeWindowSet = oNewWindowset;
                        }
                        else
                        {
                            changeWindowSet = oWindowsetSource;
                        }

                        // Success is recorded as soon as the selection call returns. Whether a
                        // usable line resulted is judged afterwards from oNewWindowset and the
                        // match counts.
                        SelectProductSelectionAnswerReturn ReturnObject = BusinessLogic.ItemBusinessLogic.SelectProductSelectionAnswer(new SelectProductSelectionAnswerParams(AddFormLogic, dctDataAccess, true, appConfig, currentConfiguratorState, productTree, index, newQuestionInformation, false, BusLogicLayoutQuestions, null, isChangeWorkflowPermitted, productSelectionSection, changeWindowSet, true, answerTag, w.ReplacementValue, changeWindowSet, oWindowGroup.WebContext, oWindowGroup) { RestrictToWindowsets = restrictToWindowSetsByBrandID, SelectedWindowsetIndex = 0, SideBySideMulling = false, InUnitConfigurator = false, ChangeWorkflowIsForClearAnswers = false }, AnsweredBy.Generic);
                        w.TriedToApplyGlobalChange = true;
                        Results.AddGlobalChangeResult(w.Name, w.ReplacementValue, GlobalChangeResult.Success, string.Empty, string.Empty, skipWriteSuccess);
                        // A null ProductSelectionWindowset keeps the earlier one, so a later
                        // change that produces nothing does not discard an earlier result.
                        if (ReturnObject.ProductSelectionWindowset != null)
                        {
                            oNewWindowset = ReturnObject.ProductSelectionWindowset;

                        }
                        foreach (GlobalChangeRecord oRecord in lRecordList)
                        {
                            if (Results != null)
                            {
                                Results.AddGlobalChangeResult(w.Name, w.ReplacementValue, oRecord.ResultCode, oRecord.QuestionMessage, oRecord.Unit, skipWriteSuccess);
                            }
                        }
                    }
                }

                // A new windowset that has no windows still needs its unit built. When fewer
                // layout questions were answered by matches than are visible, required answers are
                // applied and LayoutQuestionsNeedInput puts the first question still needing input
                // into oQ.
                if (oNewWindowset != null && oNewWindowset.Windows.Count == 0)
                {
                    Question oQ = null;
                    // Example: 3 visible layout questions and 3 layout matches skip this step and
                    // leave oQ null, so the unit is built; with 2 matches the remaining question
                    // is checked first.
                    if (nMatches < oNewWindowset.LayoutQuestions.VisibleQuestions.Count)
                    {
                        Dictionary<Guid, HashSet<Guid>> visibleAnswerIDs = null;
                        BusLogicLayoutQuestions.ApplyRequiredAnswersForSearchResult(windowgroup, oNewWindowset, ref visibleAnswerIDs, NomenclatureRoles.Source);
                        BusinessLogicLayoutQuestions.LayoutQuestionsNeedInput(oNewWindowset, out oQ, visibleAnswerIDs);
                    }

                    // The unit is built when no question needs input, or when no layout question
                    // holds an invalid answer.
                    if (oQ == null || oNewWindowset.LayoutQuestions.QuestionsWithInvalidAnswers.Count == 0)
                    {
                        // If windowsets already exist, the unit is changed through ChangeUnit,
                        // with GlobalChangesChangeWorkflow syncing data from the source windowset.
                        // An empty group instead gets the windowset added as a custom unit,
                        // followed by mull validation.
                        if (oWindowGroup.WindowSets.Count > 0)
                        {
                            GlobalChangesChangeWorkflow oGlobalChanges = new GlobalChangesChangeWorkflow(oWindowGroup, appConfig);
                            BusinessLogicDEC.ChangeUnit(oWindowGroup, ref oNewWindowset, AddFormLogic, new BusinessLogicDEC.ChangeWorkflowDelegate(oGlobalChanges.PerformChangeWorkflow));
                        }
                        else
                        {
                            bool limitationFound;
                            AddFormLogic.RunLogicForWindowSetAdd(out limitationFound, ref oWindowGroup, oNewWindowset, EUnitType.Custom, null, Guid.Empty, oWindowGroup);
                            AddFormLogic.PerformMullValidation(oWindowGroup, oNewWindowset);
                        }

                        int EnabledLimitCount = 0;
                        int EnabledLimitWarningCount = 0;

                        ZALDETIA.CommonLibrary.LimitationList globalLimitations;
                        // These steps bring the rebuilt group to the state of a normally
                        // configured line, in this order: the step between initial product
                        // selection and DEC, start Ys, mull groups, drawing, grilles, grille
                        // truncations and limitations.
                        BusinessLogicDEC.BetweenInitialProductSelectionAndDEC(oWindowGroup, windowgroup, out globalLimitations, false, ref EnabledLimitCount, ref EnabledLimitWarningCount, NomenclatureRoles.Source);

                        if (!oWindowGroup.DrawMeUpdatesStartYs)
                        {
                            oWindowGroup.CalculateStartYs();
                        }
                        oWindowGroup.CalcMullWindowGroups(false);
                        oWindowGroup.DrawMe();
                        oWindowGroup.GrilleEngine.ApplyGrilles();
                        oWindowGroup.LoadGrillesTruncations(false);
                        oWindowGroup.CalcAllLimitations(false, false, false);
                    }
                }

                // Success needs at least one match, a group that still has windowsets, and a
                // windowset produced by the selections; otherwise one could-not-change result is
                // added. Example: a matched layout question whose selection returned no windowset
                // leaves oNewWindowset null and fails.
                bool retVal = nMatchesNoNew > 0 && oWindowGroup != null && oWindowGroup.WindowSets.Count > 0 && oNewWindowset != null;
                if (!retVal)
                {
                    if (Results != null)
                    {
                        Results.AddGlobalChangeResult(ZALDETIA.ParadigmPlus.BusinessLogic.Resources.Strings.ProductChange, String.Empty, GlobalChangeResult.CouldNotChangeProductSelection, ZALDETIA.ParadigmPlus.BusinessLogic.Resources.Strings.Unabletocreatechangethisline, string.Empty, false);
                    }
                }

                return new ApplyGlobalChangesToProductSelectionResult(true, retVal);
            }
            return new ApplyGlobalChangesToProductSelectionResult(false, false);
        }




        /// <summary>
        /// Finds the tag for the chosen answer among those the question offers. Layout questions
        /// compare answer Guid IDs. Other questions compare the tag's tree-node integer ID, or
        /// failing that a positive IntID. Returns null when nothing matches, and the caller then
        /// skips the change.
        /// </summary>
        private static AnswerTag GetAnswerTagForProductSelectionQuestion(QuestionInformation question, QuestionSectionInformation productSelectionSection, string answerText, Guid answerID, int answerIDInt, AWindowGroup windowgroup, Dictionary<int, HashSet<int>> restrictToWindowSetsByBrandID, MultiBrandDataAccess dctDataAccess, AddFormBusinessLogic addFormLogic)
        {
            AnswerTag answerTag = null;
            if (question.QuestionClass == QuestionClass.LayoutQuestion)
            {
                bool useTextEntries = false;
                bool layoutUseManufLast = false;

                // answerTag receives an out value from this call, but only a tag taken from the
                // enumeration is ever returned.
                foreach (AnswerTag oAnswerTag in BusinessLogicQandA.GetAnswersForQuestion(question, out answerTag, ref useTextEntries, windowgroup.ParadigmPlusAppConfig.DisplayUnansweredAnswer, null, windowgroup, layoutUseManufLast, dctDataAccess))
                {
                    if (oAnswerTag.Answer.ID == answerID)
                    {
                        return oAnswerTag;
                    }
                }
            }
            else
            {
                foreach (AnswerTag oAnswerTag in ItemBusinessLogic.GetAnswersForProductSelectionQuestion(question, ref answerTag, new List<QuickCode>(), windowgroup, dctDataAccess, windowgroup.ParadigmPlusAppConfig, false, CurrentConfiguratorState.ProductSelectionForNewLine, false, addFormLogic, false, false, null, null, 0, restrictToWindowSetsByBrandID, productSelectionSection))
                {
                    if (oAnswerTag.TreeNode != null && oAnswerTag.TreeNode.ID == answerIDInt)
                    {
                        return oAnswerTag;
                    }
                    // IntID must be positive, so a tag without a tree node and with IntID 0 never
                    // matches an answerIDInt of 0.
                    if (oAnswerTag.IntID != null && oAnswerTag.IntID > 0 && oAnswerTag.IntID == answerIDInt)
                    {
                        return oAnswerTag;
                    }
                }
            }
            return null;
        }


        #region GrilleGlobalChanges

        /// <summary>
        /// Finds grille targets for each top-level window (sub-units are skipped) in eligible mull
        /// groups and in the change's group name, if one is given. Up to four kinds are searched in
        /// order: grille type, grille app questions, grille pattern and grille pattern questions.
        /// The last three need a grille app, and pattern questions also need a pattern.
        /// </summary>
        private static List<FindGlobalChangeTarget> FindGlobalChangeTargetsForGrilles(AWindowGroup windowgroup, GlobalChange globalChange, List<Guid> liIDs, bool allLines, int grilleQuestionGroupOrder, bool ignoreVisibilityOfQandA, ref List<string> AllGrilleAppQuestionDisplayNames, ref List<string> AllGrillePatternQuestionDisplayNames)
        {
            List<FindGlobalChangeTarget> findTargets = new List<FindGlobalChangeTarget>();

            foreach (AMullWindowGroup oMWG in windowgroup.mullWindowGroups)
            {
                //reworked for different mulling iterations
                if (oMWG.Windows != null)
                {
                    // A mull group is eligible when all lines are requested, when its ID is among
                    // the selected line IDs, or when RunSecondPassForMullingGroups is configured.
                    // Every finder and applier in this class uses the same rule.
                    bool runLimitCheck = allLines || liIDs.Contains(oMWG.ID) || windowgroup.ParadigmPlusAppConfig.RunSecondPassForMullingGroups;
                    foreach (AWindow oW in oMWG.Windows)
                    {
                        if (runLimitCheck)
                        {
                            // An empty GroupBackendName lets the change reach every window.
                            // Otherwise only windows whose windowset group name matches qualify,
                            // ignoring case under the current culture.
                            if (String.IsNullOrEmpty(globalChange.GroupBackendName) || globalChange.GroupBackendName.Equals(oW.ParentWindowset.GroupName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                if (oW.SubUnitType == SubUnitTypes.None) //non sub unit (Window) level check
                                {
                                    List<FindGlobalChangeTarget> returns = FindGlobalChangeTargetsForGrilleType(globalChange, oW, ignoreVisibilityOfQandA);
                                    if (returns != null && returns.Count > 0)
                                        findTargets.AddRange(returns);

                                    if (oW.Grilleapp != null)
                                    {
                                        returns = FindGlobalChangeTargetsForGrilleQuestions(globalChange, oW, false, ignoreVisibilityOfQandA, ref AllGrilleAppQuestionDisplayNames, ref AllGrillePatternQuestionDisplayNames);
                                        if (returns != null && returns.Count > 0)
                                            findTargets.AddRange(returns);
                                    }

                                    if (oW.Grilleapp != null)
                                    {
                                        returns = FindGlobalChangeTargetsForGrillePattern(globalChange, oW, ignoreVisibilityOfQandA);
                                        if (returns != null && returns.Count > 0)
                                            findTargets.AddRange(returns);
                                    }

                                    if (oW.Grilleapp != null && oW.Grillepattern != null)
                                    {
                                        returns = FindGlobalChangeTargetsForGrilleQuestions(globalChange, oW, true, ignoreVisibilityOfQandA, ref AllGrilleAppQuestionDisplayNames, ref AllGrillePatternQuestionDisplayNames);
                                        if (returns != null && returns.Count > 0)
                                            findTargets.AddRange(returns);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return findTargets;
        }

        /// <summary>
        /// Collects window-question targets from every eligible window and its sub-units whose
        /// group name matches, limited to question groups strictly inside the given group-order
        /// range.
        /// </summary>
        private static List<FindGlobalChangeTarget> FindGlobalChangeTargets(AWindowGroup windowgroup, GlobalChange globalChange, List<Guid> liIDs, bool allLines, int greaterThanValue, int lessThanValue, bool ignoreVisibilityOfQandA, GlobalChangeQuestionStages questionStage)
        {
            List<FindGlobalChangeTarget> findTargets = new List<FindGlobalChangeTarget>();

            foreach (AMullWindowGroup oMWG in windowgroup.mullWindowGroups)
            {
                //reworked for different mulling iterations
                if (oMWG.Windows != null)
                {
                    bool runLimitCheck = allLines || liIDs.Contains(oMWG.ID) || windowgroup.ParadigmPlusAppConfig.RunSecondPassForMullingGroups;
                    foreach (AWindow oW in oMWG.Windows)
                    {
                        if (runLimitCheck)
                        {
                            if (String.IsNullOrEmpty(globalChange.GroupBackendName) || globalChange.GroupBackendName.Equals(oW.ParentWindowset.GroupName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                List<FindGlobalChangeTarget> returns = FindGlobalChangeTargets(oW, globalChange, greaterThanValue, lessThanValue, ignoreVisibilityOfQandA, questionStage);
                                if (returns != null && returns.Count > 0)
                                    findTargets.AddRange(returns);
                            }
                        }
                    }
                }
            }
            return findTargets;
        }

        /// <summary>
        /// Searches the window's own question groups, then recurses into each sub-unit. Each target
        /// carries the ID of the window or sub-unit where its question was found.
        /// </summary>
        private static List<FindGlobalChangeTarget> FindGlobalChangeTargets(AWindow window, GlobalChange globalChange, int greaterThanValue, int lessThanValue, bool ignoreVisibilityOfQandA, GlobalChangeQuestionStages questionStage)
        {
            List<FindGlobalChangeTarget> findTargets = new List<FindGlobalChangeTarget>();

            List<FindGlobalChangeTarget> returns = FindGlobalChangeTargets(window.QuestionGroups, window.ID, globalChange, greaterThanValue, lessThanValue, ignoreVisibilityOfQandA, questionStage);
            if (returns != null && returns.Count > 0)
                findTargets.AddRange(returns);

            if (window.SubUnits != null)
            {
                foreach (AWindow oSubUnit in window.SubUnits)
                {
                    returns = FindGlobalChangeTargets(oSubUnit, globalChange, greaterThanValue, lessThanValue, ignoreVisibilityOfQandA, questionStage);
                    if (returns != null && returns.Count > 0)
                        findTargets.AddRange(returns);
                }
            }

            return findTargets;
        }

        #endregion GrilleGlobalChanges

        #region WindowQuestionGlobalChanges

        /// <summary>
        /// Applies each change to every eligible window and sub-unit within the group-order range.
        /// Matching questions are only recorded here. With doSideEffects, DoSideEffects writes one
        /// change's records as a batch, verifies them and reverts failures. Every record is then
        /// reported under the change's name and replacement value.
        /// </summary>
        public static void ApplyGlobalChangesToWindowQuestions(AWindowGroup windowgroup, GlobalChangeList globalChanges, List<Guid> liIDs, bool allLines, bool doSideEffects, bool ignoreLimits, ref bool wasSuccessful, ref bool madeAnyChanges, GlobalChangesResultInfoList Results, bool skipWriteSuccess, int greaterThanValue, int lessThanValue, string Unit, bool ignoreVisibilityOfQandA, ref AWindowGroup ConfiguredWindowGroup, AnsweredBy answeredBy = AnsweredBy.Generic)
        {
            foreach (GlobalChange oGC in globalChanges)
            {
                // One record list per change, so a limitation found after writing this change
                // rolls back only this change's answers.
                List<GlobalChangeRecord> lRecordList = new List<GlobalChangeRecord>();
                // Incremented once per window across all mull groups, ineligible ones included, so
                // a window's fallback label number does not depend on which lines are selected.
                int mullGroupIndex = 0;
                foreach (AMullWindowGroup oMWG in windowgroup.mullWindowGroups)
                {
                    if (oMWG.Windows != null)
                    {
                        bool runLimitCheck = allLines || liIDs.Contains(oMWG.ID) || windowgroup.ParadigmPlusAppConfig.RunSecondPassForMullingGroups;
                        foreach (AWindow oW in oMWG.Windows)
                        {
                            mullGroupIndex++;
                            if (runLimitCheck)
                            {
                                if (String.IsNullOrEmpty(oGC.GroupBackendName) || oGC.GroupBackendName.Equals(oW.ParentWindowset.GroupName, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // Result label: the window's indicator or the formatted unit
                                    // text, then the windowset name and Unit put in front.
                                    string currentMullVisualIndicator = oW.VisualIndicator;

                                    if (string.IsNullOrEmpty(currentMullVisualIndicator))
                                    {
                                        currentMullVisualIndicator = string.Format(Resources.Strings.UnitTextVisualIndicator, mullGroupIndex.ToString());
                                    }

                                    if ((oW.ParentWindowset != null) && (!string.IsNullOrEmpty(oW.ParentWindowset.Name)))
                                    {
                                        currentMullVisualIndicator = oW.ParentWindowset.Name + " " + currentMullVisualIndicator;
                                    }

                                    if (!string.IsNullOrEmpty(Unit))
                                    {
                                        currentMullVisualIndicator = Unit + " " + currentMullVisualIndicator;
                                    }
                                    DetermineGlobalChangeForWindowQuestionGroups(oGC, oW, ref wasSuccessful, ref madeAnyChanges, doSideEffects, greaterThanValue, lessThanValue, currentMullVisualIndicator, lRecordList, ignoreVisibilityOfQandA);
                                }
                            }
                        }
                    }
                }
                if (doSideEffects)
                {
                    // The change is marked as tried only if some question matched. The OR keeps an
                    // earlier true.
                    oGC.TriedToApplyGlobalChange |= (lRecordList.Count > 0);
                    DoSideEffects(lRecordList, windowgroup, ref wasSuccessful, ref madeAnyChanges, ignoreLimits, false, ref ConfiguredWindowGroup, answeredBy);
                }
                foreach (GlobalChangeRecord oRecord in lRecordList)
                {
                    if (Results != null)
                    {
                        Results.AddGlobalChangeResult(oGC.Name, oGC.ReplacementValue, oRecord.ResultCode, oRecord.QuestionMessage, oRecord.Unit, skipWriteSuccess);
                    }
                }
            }
        }

        #region Grille



        /// <summary>
        /// Applies grille changes window by window through the grille engine instead of answer
        /// records; sub-units are skipped. For each window four steps run in a fixed order: type,
        /// app questions, pattern, pattern questions. The later steps check for a grille app, and
        /// pattern questions also for a pattern. The display-name caches are shared by every change
        /// in the list.
        /// </summary>
        public static void ApplyGlobalChangesToGrilles(AWindowGroup windowgroup, GlobalChangeList globalChanges, List<Guid> liIDs, bool allLines, bool doSideEffects, ref bool wasSuccessful, ref bool madeAnyChanges, GlobalChangesResultInfoList Results, bool skipWriteSuccess, string Unit, bool ignoreVisibilityOfQandA, AnsweredBy answeredBy = AnsweredBy.Generic)
        {
            List<string> allGrilleAppQuestionDisplayNames = null;
            List<string> allGrillePatternQuestionDisplayNames = null;

            foreach (GlobalChange oGC in globalChanges)
            {
                List<AWindowset> changedWindowsets = new List<AWindowset>();
                int mullGroupIndex = 0;
                foreach (AMullWindowGroup oMWG in windowgroup.mullWindowGroups)
                {
                    if (oMWG.Windows != null)
                    {
                        bool runLimitCheck = allLines || liIDs.Contains(oMWG.ID) || windowgroup.ParadigmPlusAppConfig.RunSecondPassForMullingGroups;

                        foreach (AWindow oW in oMWG.Windows)
                        {
                            mullGroupIndex++;
                            if (runLimitCheck)
                            {
                                if (String.IsNullOrEmpty(oGC.GroupBackendName) || oGC.GroupBackendName.Equals(oW.ParentWindowset.GroupName, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    if (oW.SubUnitType == SubUnitTypes.None) //non sub unit (Window) level check
                                    {
                                        // A per-window flag, so only windowsets in which this
                                        // window actually changed are refreshed afterwards.
                                        bool MadeAnyChangesLocal = false;

                                        string currentMullVisualIndicator = oW.VisualIndicator;

                                        if (string.IsNullOrEmpty(currentMullVisualIndicator))
                                        {
                                            currentMullVisualIndicator = string.Format(Resources.Strings.UnitTextVisualIndicator, mullGroupIndex.ToString());
                                        }


                                        if ((oW.ParentWindowset != null) && (!string.IsNullOrEmpty(oW.ParentWindowset.Name)))
                                        {
                                            currentMullVisualIndicator = oW.ParentWindowset.Name + " " + currentMullVisualIndicator;
                                        }


                                        if (!string.IsNullOrEmpty(Unit))
                                        {
                                            currentMullVisualIndicator = Unit + " " + currentMullVisualIndicator;
                                        }

                                        ApplyGlobalChangeToGrilleType(oGC, oW, ref MadeAnyChangesLocal, ref wasSuccessful, Results, doSideEffects, skipWriteSuccess, currentMullVisualIndicator, ignoreVisibilityOfQandA, answeredBy);

                                        if (oW.Grilleapp != null)
                                        {
                                            ApplyGlobalChangeToGrilleQuestions(oGC, oW, false, ref MadeAnyChangesLocal, ref wasSuccessful, Results, doSideEffects, skipWriteSuccess, ref allGrilleAppQuestionDisplayNames, ref allGrillePatternQuestionDisplayNames, currentMullVisualIndicator, ignoreVisibilityOfQandA, answeredBy);
                                        }

                                        if (oW.Grilleapp != null)
                                        {
                                            ApplyGlobalChangeToGrillePattern(oGC, oW, ref MadeAnyChangesLocal, ref wasSuccessful, Results, doSideEffects, skipWriteSuccess, currentMullVisualIndicator, ignoreVisibilityOfQandA, answeredBy);
                                        }

                                        if (oW.Grilleapp != null && oW.Grillepattern != null)
                                        {
                                            ApplyGlobalChangeToGrilleQuestions(oGC, oW, true, ref MadeAnyChangesLocal, ref wasSuccessful, Results, doSideEffects, skipWriteSuccess, ref allGrilleAppQuestionDisplayNames, ref allGrillePatternQuestionDisplayNames, currentMullVisualIndicator, ignoreVisibilityOfQandA, answeredBy);
                                        }
                                        if (MadeAnyChangesLocal)
                                        {
                                            madeAnyChanges = true;
                                            if (!changedWindowsets.Contains(oW.ParentWindowset))
                                            {
                                                changedWindowsets.Add(oW.ParentWindowset);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The refresh happens once per change: affected windowsets rewrap their windows,
                // then grille steps are rebuilt and grilles reapplied for the whole group.
                if (changedWindowsets.Count > 0)
                {
                    //fixup the steps
                    foreach (AWindowset oWS in changedWindowsets)
                    {
                        if (oWS != null)
                        {
                            oWS.FillWindowsWrap();
                        }
                    }

                    windowgroup.GrilleEngine.SetupSteps();
                    windowgroup.GrilleEngine.ApplyGrilles();
                }
            }
        }

        /// <summary>
        /// Finds wrapping-question targets for each eligible mull group. The group-name filter uses
        /// the mull group's CommonDLL group name rather than a windowset's. Every group order is
        /// searched, and targets carry the mull group ID.
        /// </summary>
        private static List<FindGlobalChangeTarget> FindGlobalChangeTargetsForWrapping(AWindowGroup windowgroup, GlobalChange globalChange, List<Guid> liIDs, bool allLines, bool ignoreVisibilityOfQandA)
        {
            List<FindGlobalChangeTarget> findTargets = new List<FindGlobalChangeTarget>();

            foreach (AMullWindowGroup oMWG in windowgroup.mullWindowGroups)
            {
                //reworked for different mulling iterations
                if (allLines || liIDs.Contains(oMWG.ID) || windowgroup.ParadigmPlusAppConfig.RunSecondPassForMullingGroups)
                {
                    if (String.IsNullOrEmpty(globalChange.GroupBackendName) || globalChange.GroupBackendName.Equals(oMWG.CommonDLL.GroupName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        List<FindGlobalChangeTarget> returns = FindGlobalChangeTargets(oMWG.WrappingDLL.QuestionGroups, oMWG.ID, globalChange, int.MinValue, int.MaxValue, ignoreVisibilityOfQandA, GlobalChangeQuestionStages.Wrapping);
                        if (returns != null && returns.Count > 0)
                            findTargets.AddRange(returns);
                    }
                }
            }
            return findTargets;
        }

        /// <summary>
        /// Applies each change to the wrapping questions of every eligible mull group. The records
        /// are tracked against WrappingDLL rather than a window, so DoSideEffects is called with
        /// bForWrap true, which skips the window cast and windowset rewrap.
        /// </summary>
        public static void ApplyGlobalChangesToWrappingQuestions(AWindowGroup windowgroup, GlobalChangeList globalChanges, List<Guid> liIDs, bool allLines, bool doSideEffects, bool ignoreLimits, ref bool wasSuccessful, ref bool madeAnyChanges, GlobalChangesResultInfoList Results, bool skipWriteSuccess, string Unit, bool ignoreVisibilityOfQandA, ref AWindowGroup ConfiguredWindowGroup, AnsweredBy answeredBy = AnsweredBy.Generic)
        {
            foreach (GlobalChange oGC in globalChanges)
            {
                List<GlobalChangeRecord> lRecordList = new List<GlobalChangeRecord>();

                // Counted per mull group before the eligibility check, so a label's number matches
                // the group's position.
                int mullGroupIndex = 0;
                foreach (AMullWindowGroup oMWG in windowgroup.mullWindowGroups)
                {
                    {
                        mullGroupIndex++;
                        //reworked for different mulling iterations
                        if (allLines || liIDs.Contains(oMWG.ID) || windowgroup.ParadigmPlusAppConfig.RunSecondPassForMullingGroups)
                        {
                            if (String.IsNullOrEmpty(oGC.GroupBackendName) || oGC.GroupBackendName.Equals(oMWG.CommonDLL.GroupName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                // Label: the mull group's own indicator, else the configured
                                // mull-group text with the index, with Unit put in front.
                                string currentMullVisualIndicator = oMWG.CommonDLL.GetVisualIndicator();

                                if (string.IsNullOrEmpty(currentMullVisualIndicator))
                                {
                                    currentMullVisualIndicator = windowgroup.ParadigmPlusAppConfig.MullGroupDisplayText + " " + mullGroupIndex.ToString();
                                }
                                if (!string.IsNullOrEmpty(Unit))
                                {
                                    currentMullVisualIndicator = Unit + " " + currentMullVisualIndicator;
                                }
                                DetermineGlobalChangeForQuestionGroups(oGC, oMWG.WrappingDLL.QuestionGroups, oMWG.WrappingDLL, oMWG.WrappingDLL.DataAccess, ref wasSuccessful, ref madeAnyChanges, doSideEffects, int.MinValue, int.MaxValue, currentMullVisualIndicator, lRecordList, ignoreVisibilityOfQandA);
                            }
                        }
                    }
                }
                if (doSideEffects)
                {
                    oGC.TriedToApplyGlobalChange |= (lRecordList.Count > 0);
                    DoSideEffects(lRecordList, windowgroup, ref wasSuccessful, ref madeAnyChanges, ignoreLimits, true, ref ConfiguredWindowGroup, answeredBy);
                }
                foreach (GlobalChangeRecord oRecord in lRecordList)
                {
                    if (Results != null)
                    {
                        Results.AddGlobalChangeResult(oGC.Name, oGC.ReplacementValue, oRecord.ResultCode, oRecord.QuestionMessage, oRecord.Unit, skipWriteSuccess);
                    }
                }
            }


        }

        #endregion Grille



        #endregion WindowQuestionGlobalChanges

        #region HelperMethods

        /// <summary>
        /// Keeps a paired configured line in step after one assessment question changes. For a
        /// product-selection question, the configured group is kept only if its first windowset is
        /// allowed for its brand by the nomenclature restriction and no layout question mismatches.
        /// Otherwise ConfiguredWindowGroup becomes null, which ends the pairing for every later
        /// record in the run.
        /// </summary>
        private static void ProcessConfiguredUnitAfterGlobalChange(AWindowGroup AssessmentWindowGroup, ref AWindowGroup ConfiguredWindowGroup, Question SourceAssessmentQuestion, QuestionGroup SourceAssessmentQuestionGroup)
        {
            bool assessmentQuestionIsProductSelection =
                BusinessLogicNomenclature.AssessmentQuestionIsProductSelection(SourceAssessmentQuestion, AssessmentWindowGroup);

            bool assessmentQuestionIsApplied =
                BusinessLogicNomenclature.AssessmentQuestionIsApplied(SourceAssessmentQuestion, AssessmentWindowGroup);

            // If the global change changes a product selection on an As Configured line,
            // preserve changes made in assessment to the new configured line so long as the change
            // picks a valid line that supports the nomenclature.
            //
            // This means that the As Configured line should be matched against the restricted window sets:
            if (assessmentQuestionIsProductSelection)
            {
                bool maintainLine = false;

                // The restriction is read through the configured group's data access but computed
                // from the assessment group.
                Dictionary<int, HashSet<int>> restrictedWindowSets = ItemBusinessLogic.GetRestrictToWindowSetsPerNomenclature
                    (new MultiBrandDataAccess(ConfiguredWindowGroup.DataAccess), AssessmentWindowGroup, false);

                HashSet<int> windowSetsForConfiguredBrand = null;
                // A null dictionary or no entry for the configured brand leaves maintainLine
                // false, which drops the configured group.
                if (restrictedWindowSets != null && restrictedWindowSets.TryGetValue
                    (ConfiguredWindowGroup.DataAccess.CurrentBrandID, out windowSetsForConfiguredBrand))
                {
                    maintainLine = windowSetsForConfiguredBrand.Contains(ConfiguredWindowGroup.WindowSets[0].WSID);
                }

                if (maintainLine)
                {
                    maintainLine = !BusinessLogicNomenclature.HasLayoutQuestionMismatches(ConfiguredWindowGroup, AssessmentWindowGroup);
                }

                if (!maintainLine)
                {
                    ConfiguredWindowGroup = null;
                }
            }

            // Note: You can only apply a change to a specifc question, so we dont need to check if its nomenclatured question is already applied

            if (assessmentQuestionIsApplied && ConfiguredWindowGroup != null && SourceAssessmentQuestion != null &&
                !SourceAssessmentQuestion.IsNotAnswered(true))
            {
                // Only this single question is reapplied to the configured line, not every
                // nomenclature answer.
                QAPairList answersToReapplyInConfiguredLine = new QAPairList(1);

                // Specifically reset the change for just this question:
                answersToReapplyInConfiguredLine.Add(BusinessLogicNomenclature.CreateQAPairFromQuestion
                    (SourceAssessmentQuestionGroup, SourceAssessmentQuestion));

                QAPairList unappliedAnswers;
                DimensionList appliedDimensions;
                LimitationList nomenclatureLimitations;
                UpdateLayoutQuestionList updatedLayoutQuestions = null;

                BusinessLogicNomenclature.ApplyNomenclature(AssessmentWindowGroup, ConfiguredWindowGroup,
                    false, out unappliedAnswers, out appliedDimensions, out nomenclatureLimitations, ref updatedLayoutQuestions,
                    false, null, null, NomenclatureRoles.Source, answersToReapplyInConfiguredLine, false, null, false);
            }
        }


        /// <summary>
        /// Writes recorded answers and validates them as a batch. The first pass writes each
        /// Success record with its real type through TrackQuestionChange and notes its windowset.
        /// Then windowsets are rewrapped, grilles redone and limitations calculated. The second
        /// pass downgrades and reverts each Success record to its old answer and answerer when a
        /// fatal limitation exists or the question does not hold the intended value. An exception
        /// turns every record still marked Success into an error result.
        /// </summary>
        private static void DoSideEffects(List<GlobalChangeRecord> lRecordList, AWindowGroup oWG, ref bool bWasSuccessful, ref bool bChangeMade, bool bIgnoreLimitations, bool bForWrap, ref AWindowGroup ConfiguredWindowGroup, AnsweredBy answeredBy = AnsweredBy.Generic)
        {
            if (lRecordList.Count > 0)
            {
                try
                {
                    List<AWindowset> changedWindowsets = new List<AWindowset>();

                    foreach (GlobalChangeRecord r in lRecordList)
                    {
                        // Records that failed while their answer was being found keep their
                        // failure code and are never written.
                        if (r.ResultCode == GlobalChangeResult.Success)
                        {
                            if (bForWrap == false)
                            {
                                //Walk those that had a change.. add them to the changed window set list
                                AWindow oWindow = (AWindow)r.TargetWindow;
                                // Each windowset is listed once, so it is rewrapped once however
                                // many of its windows changed.
                                if (!changedWindowsets.Contains(oWindow.ParentWindowset))
                                {
                                    changedWindowsets.Add(oWindow.ParentWindowset);
                                }
                            }

                            //cast the generic answer to its real type before applying it
                            switch (r.AnswerType)
                            {
                                case AnswerTypes.Float:
                                    r.TargetWindow.TrackQuestionChange(r.TargetQuestion, ((float)r.NewAnswer), answeredBy);
                                    break;
                                case AnswerTypes.String:
                                    r.TargetWindow.TrackQuestionChange(r.TargetQuestion, (string)r.NewAnswer, answeredBy);
                                    break;
                                case AnswerTypes.AnswerObj:
                                    r.TargetWindow.TrackQuestionChange(r.TargetQuestion, (Answer)r.NewAnswer, answeredBy);
                                    break;
                            }


                            // The configured line is synced after each single write, so it follows
                            // the assessment question by question.
                            if (ConfiguredWindowGroup != null)
                            {
                                ProcessConfiguredUnitAfterGlobalChange(oWG, ref ConfiguredWindowGroup, r.TargetQuestion, r.TargetQuestionGroup);
                            }
                        }
                    }

                    foreach (var changedWindowset in changedWindowsets)
                    {
                        changedWindowset.FillWindowsWrap();
                    }

                    // Grilles are rebuilt after the rewrap and before limitations are calculated,
                    // so the limitation check runs on the updated layout.
                    oWG.GrilleEngine.SetupSteps();
                    oWG.GrilleEngine.ApplyGrilles();

                    bool isFatalLimitationFound = false;
                    // The first non-informational limitation is enough and ends the scan. With
                    // bIgnoreLimitations the scan is skipped and the writes stand.
                    System.Collections.ArrayList oLimitations = oWG.CalcAllLimitations(true, false);
                    if (oLimitations != null && oLimitations.Count > 0 && !bIgnoreLimitations)
                    {
                        foreach (ZALDETIA.CommonLibrary.Limitations oLimit in oLimitations)
                        {
                            if (oLimit.LimitationLevel != LimitationLevels.Informational)
                            {
                                isFatalLimitationFound = true;
                                bWasSuccessful = false;
                                break;
                            }
                        }
                    }

                    foreach (GlobalChangeRecord r in lRecordList)
                    {
                        if (r.ResultCode == GlobalChangeResult.Success)
                        {
                            // A fatal limitation reverts every successful record in this batch,
                            // not only one linked to it.
                            bool resetAnswer = false;
                            // this check is for limitations only
                            if (isFatalLimitationFound == true)
                            {
                                //Put results into record..
                                r.ResultCode = GlobalChangeResult.CausedLimitation;
                                //put old answer back in, and mark failure..
                                resetAnswer = true;
                            }
                            else
                            {
                                //we made our changes, and we didnt limit ourselves, so report success..
                                //check to see if our answer is still what we wanted..
                                //if so.. no resets.. and we made a change..
                                bool answersDontMatch = false;
                                // Checks that the question now holds the requested value. Floats
                                // compare within the question's CompareValueTolerance, strings
                                // exactly, and answers by ID, with a blank current answer failing
                                // against a non-blank request. If either answer object is null,
                                // the record counts as matching.
                                switch (r.AnswerType)
                                {
                                    case AnswerTypes.Float:
                                        answersDontMatch = !GeneralMath.EqualWithinTolerance(r.TargetQuestion.CurrentFloatValue, (float)r.NewAnswer, r.TargetQuestion.CompareValueTolerance);
                                        break;
                                    case AnswerTypes.String:
                                        answersDontMatch = (r.TargetQuestion.CurrentStringValue != ((string)r.NewAnswer));
                                        break;
                                    case AnswerTypes.AnswerObj:
                                        Answer newAnswer = (Answer)r.NewAnswer;
                                        Answer answerSet = r.TargetQuestion.CurrentAnswer;
                                        if ((newAnswer != null) && (answerSet != null))
                                        {
                                            // Example: a requested answer with ID 7 fails against
                                            // a current answer with ID 9, and also against a blank
                                            // current answer when the requested one is not blank.
                                            if ((answerSet.IsBlankAnswer() && !newAnswer.IsBlankAnswer()) || answerSet.ID != newAnswer.ID)
                                            {
                                                answersDontMatch = true;
                                            }
                                        }
                                        break;
                                }
                                if (answersDontMatch == true)
                                {
                                    r.ResultCode = GlobalChangeResult.FailedQuestionInvalidAnswer;
                                    resetAnswer = true;
                                    bWasSuccessful = false;
                                }
                                else
                                {
                                    //communicate to life out of function that we made successful global change
                                    bChangeMade = true;
                                }
                            }

                            // Reverting writes the old value back with its old AnsweredBy, then
                            // resyncs the configured line so that it drops the reverted answer
                            // too.
                            if (resetAnswer == true)
                            {
                                switch (r.AnswerType)
                                {
                                    case AnswerTypes.Float:
                                        r.TargetWindow.TrackQuestionChange(r.TargetQuestion, ((float)r.OldAnswer), r.OldAnsweredBy);
                                        break;
                                    case AnswerTypes.String:
                                        r.TargetWindow.TrackQuestionChange(r.TargetQuestion, (string)r.OldAnswer, r.OldAnsweredBy);
                                        break;
                                    case AnswerTypes.AnswerObj:
                                        r.TargetWindow.TrackQuestionChange(r.TargetQuestion, (Answer)r.OldAnswer, r.OldAnsweredBy);
                                        break;
                                }
                                if (ConfiguredWindowGroup != null)
                                {
                                    ProcessConfiguredUnitAfterGlobalChange(oWG, ref ConfiguredWindowGroup, r.TargetQuestion, r.TargetQuestionGroup);
                                }
                            }

                            //recalc due to side effects
                            if (bChangeMade)
                            {
                                // Once the ref flag is true, whether set by this batch or by the
                                // caller before it, mull groups are recalculated after every later
                                // Success record.
                                oWG.CalcMullWindowGroups(false);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    //trap hard error result, put it into question
                    foreach (GlobalChangeRecord r in lRecordList)
                    {
                        // Only records still marked Success are converted; records already
                        // downgraded keep their specific code. The message includes the
                        // exception's message and stack trace.
                        if (r.ResultCode == GlobalChangeResult.Success)
                        {
                            r.ResultCode = GlobalChangeResult.CouldNotChangeError;
                            r.QuestionMessage = String.Format(Resources.Strings.ErrorAttemptingToChangeQuestion, e.Message, e.StackTrace);
                        }
                    }
                    bWasSuccessful = false;
                }
            }
        }

        /// <summary>
        /// Builds at most one target when the change names the grille type. The name must equal the
        /// translated grille type name when translation is checked (or the literal "Grille Type"
        /// otherwise), or the window's grille type question display name. The first grille app
        /// whose display name equals the replacement value, and that is visible unless visibility
        /// is ignored, supplies the sort order. MatchValues are not checked here;
        /// ApplyGlobalChangeToGrilleType checks them.
        /// </summary>
        private static List<FindGlobalChangeTarget> FindGlobalChangeTargetsForGrilleType(GlobalChange oGC, AWindow Window, bool ignoreVisibilityOfQandA)
        {
            List<FindGlobalChangeTarget> findTargets = new List<FindGlobalChangeTarget>();

            if ((QuotingPreferences.CheckForTranslation ? oGC.Name == QuotingPreferences.TryGetTranslatedGrilleTypeOrPatternName()
                  : oGC.Name == "Grille Type") || (Window.GrilleQuestionGroup != null &&
                  Window.GrilleQuestionGroup.GrilleTypeQuestion != null &&
                  oGC.Name == Window.GrilleQuestionGroup.GrilleTypeQuestion.DisplayName))
            {
                foreach (AGrilleApp oGA in Window.AllGrilleApps)
                {
                    if (oGA.DisplayName == oGC.ReplacementValue && (oGA.Visible || ignoreVisibilityOfQandA))
                    {
                        // New QuestionGroup and Question objects carry just the name and order
                        // needed to sort this target against question targets; the window's
                        // BackendID identifies it.
                        QuestionGroup findQuestionGroup = new QuestionGroup(Window.GrilleQuestionGroup.Name);
                        findQuestionGroup.GroupOrder = Window.GrilleQuestionGroup.GroupOrder;
                        Question findQuestion = new Question(Window.GrilleQuestionGroup.GrilleTypeQuestion.DisplayName);
                        findQuestion.QuestionOrder = oGA.Order;
                        findTargets.Add(new FindGlobalChangeTarget(Window.BackendID, oGC, findQuestionGroup, findQuestion, GlobalChangeQuestionStages.GrilleApp));
                        break;
                    }
                }
            }
            return findTargets;
        }

        /// <summary>
        /// The pattern counterpart of the grille type finder. It matches the translated pattern
        /// name (false argument) or the literal "Grille Pattern", or the window's pattern question
        /// name, and the first matching visible pattern supplies the order.
        /// </summary>
        private static List<FindGlobalChangeTarget> FindGlobalChangeTargetsForGrillePattern(GlobalChange oGC, AWindow Window, bool ignoreVisibilityOfQandA)
        {
            List<FindGlobalChangeTarget> findTargets = new List<FindGlobalChangeTarget>();

            if ((QuotingPreferences.CheckForTranslation ? oGC.Name == QuotingPreferences.TryGetTranslatedGrilleTypeOrPatternName(false)
                : oGC.Name == "Grille Pattern") || (Window.GrilleQuestionGroup != null &&
                Window.GrilleQuestionGroup.GrillePatternQuestion != null &&
                oGC.Name == Window.GrilleQuestionGroup.GrillePatternQuestion.DisplayName))
            {
                foreach (AGrillePattern oGP in Window.AllGrillePatterns)
                {
                    if (oGP.DisplayName == oGC.ReplacementValue && (oGP.Visible || ignoreVisibilityOfQandA))
                    {
                        QuestionGroup findQuestionGroup = new QuestionGroup(Window.GrilleQuestionGroup.Name);
                        findQuestionGroup.GroupOrder = Window.GrilleQuestionGroup.GroupOrder;
                        Question findQuestion = new Question(Window.GrilleQuestionGroup.GrillePatternQuestion.DisplayName);
                        findQuestion.QuestionOrder = oGP.Order;
                        findTargets.Add(new FindGlobalChangeTarget(Window.BackendID, oGC, findQuestionGroup, findQuestion, GlobalChangeQuestionStages.GrillePattern));
                        break;
                    }
                }
            }
            return findTargets;
        }


        /// <summary>
        /// Applies a grille type change to one window. With MatchValues set, the current grille
        /// app's display name must equal one of them exactly, or the method returns without a
        /// result. With side effects, the first matching app is applied through the grille engine
        /// and the answerer recorded; no matching app gives FailedQuestionBadAnswer and lowers
        /// WasSuccessful. Without side effects the change counts as made. A result is added
        /// whenever the name matched and the filters passed.
        /// </summary>
        private static void ApplyGlobalChangeToGrilleType(GlobalChange oGC, AWindow Window, ref bool MadeAnyChanges, ref bool WasSuccessful, GlobalChangesResultInfoList Results, bool DoSideEffects, bool skipWriteSuccess, string Unit, bool ignoreVisibilityOfQandA, AnsweredBy answeredBy = AnsweredBy.Generic)
        {
            bool gotIt = false;
            if ((QuotingPreferences.CheckForTranslation ? oGC.Name == QuotingPreferences.TryGetTranslatedGrilleTypeOrPatternName()
                : oGC.Name == "Grille Type") || (Window.GrilleQuestionGroup != null &&
                Window.GrilleQuestionGroup.GrilleTypeQuestion != null &&
                oGC.Name == Window.GrilleQuestionGroup.GrilleTypeQuestion.DisplayName))
            {
                gotIt = false;
                GlobalChangeResult theResult = GlobalChangeResult.Success;
                if (oGC.MatchValues != null)
                {
                    if (Window.Grilleapp == null)
                    {
                        return;
                    }

                    bool wereGood = false;
                    foreach (string searchTerm in oGC.MatchValues)
                    {
                        if (Window.Grilleapp.DisplayName.Equals(searchTerm))
                        {
                            wereGood = true;
                            break;
                        }
                    }
                    if (!wereGood)
                    {
                        return;
                    }
                }

                if (DoSideEffects == true)
                {
                    foreach (AGrilleApp oGA in Window.AllGrilleApps)
                    {
                        if (oGA.DisplayName == oGC.ReplacementValue && (oGA.Visible || ignoreVisibilityOfQandA))
                        {
                            Window.GrilleEngine.ApplyGrilleAppToWindow(Window, oGA);

                            if (oGC.TreatAsPreference)
                            {
                                // The answerer is stored as Preference for preference changes,
                                // else as the answeredBy passed in.
                                Window.GrillePatternAnsweredBy = AnsweredBy.Preference;
                            }
                            else
                            {
                                Window.GrillePatternAnsweredBy = answeredBy;
                            }
                            MadeAnyChanges = true;
                            gotIt = true;
                            break;
                        }
                    }

                    if (gotIt == false)
                    {
                        theResult = GlobalChangeResult.FailedQuestionBadAnswer;
                    }

                    //mark that we tried, even if no matching grille type was found
                    oGC.TriedToApplyGlobalChange = true;
                }
                else
                {
                    MadeAnyChanges = true;
                    gotIt = true;
                }

                if (!gotIt)
                {
                    WasSuccessful = false;
                }
                if (Results != null)
                {
                    Results.AddGlobalChangeResult(oGC.Name, oGC.ReplacementValue, theResult, String.Empty, Unit, skipWriteSuccess);
                }
            }
        }

        /// <summary>
        /// Applies a grille pattern change to one window, with the same name and MatchValues
        /// filtering against the current pattern. With side effects, a grille app other than "None"
        /// is needed, else the result is FailedNoGrilleAppForPattern; the first matching visible
        /// pattern is then applied, or FailedQuestionBadAnswer results. Any side-effect outcome
        /// without a match lowers WasSuccessful.
        /// </summary>
        private static void ApplyGlobalChangeToGrillePattern(GlobalChange oGC, AWindow Window, ref bool MadeAnyChanges, ref bool WasSuccessful, GlobalChangesResultInfoList Results, bool DoSideEffects, bool skipWriteSuccess, string Unit, bool ignoreVisibilityOfQandA, AnsweredBy answeredBy = AnsweredBy.Generic)
        {
            if ((QuotingPreferences.CheckForTranslation ? oGC.Name == QuotingPreferences.TryGetTranslatedGrilleTypeOrPatternName(false)
                : oGC.Name == "Grille Pattern") || (Window.GrilleQuestionGroup != null &&
                Window.GrilleQuestionGroup.GrillePatternQuestion != null &&
                oGC.Name == Window.GrilleQuestionGroup.GrillePatternQuestion.DisplayName))
            {
                GlobalChangeResult theResult = GlobalChangeResult.Success;
                bool gotIt = false;
                if (oGC.MatchValues != null)
                {
                    if (Window.Grillepattern == null)
                    {
                        return;
                    }

                    bool wereGood = false;
                    foreach (string searchTerm in oGC.MatchValues)
                    {
                        if (Window.Grillepattern.DisplayName.Equals(searchTerm))
                        {
                            wereGood = true;
                            break;
                        }
                    }
                    if (!wereGood)
                    {
                        return;
                    }
                }

                if (DoSideEffects == true)
                {
                    // A window whose grille app is named "None" has no app to carry a pattern.
                    if (Window.Grilleapp.DisplayName != "None")
                    {
                        foreach (AGrillePattern oGP in Window.AllGrillePatterns)
                        {
                            if (oGP.DisplayName == oGC.ReplacementValue && (oGP.Visible || ignoreVisibilityOfQandA))
                            {
                                Window.GrilleEngine.ApplyGrillePatternToWindow(Window, oGP);

                                if (oGC.TreatAsPreference)
                                {
                                    Window.GrillePatternAnsweredBy = AnsweredBy.Preference;
                                }
                                else
                                {
                                    Window.GrillePatternAnsweredBy = answeredBy;
                                }
                                gotIt = true;
                                MadeAnyChanges = true;
                                break;
                            }
                        }

                        if (gotIt == false)
                        {
                            theResult = GlobalChangeResult.FailedQuestionBadAnswer;
                        }
                    }
                    else
                    {
                        theResult = GlobalChangeResult.FailedNoGrilleAppForPattern;
                    }

                    //mark that we tried, even if no matching grille pattern was found
                    oGC.TriedToApplyGlobalChange = true;
                }
                else
                {
                    MadeAnyChanges = true;
                    gotIt = true;
                }

                if (!gotIt)
                {
                    WasSuccessful = false;
                }
                if (Results != null)
                {
                    Results.AddGlobalChangeResult(oGC.Name, oGC.ReplacementValue, theResult, String.Empty, Unit, skipWriteSuccess);
                }
            }
        }

        #endregion HelperMethods

        #region WindowQuestionHelpers

        /// <summary>
        /// Finds targets among the grille app's questions or, with GrillePatternQuestions, among
        /// each glass's questions. With a real app, and pattern for pattern questions, it adds the
        /// first matching question of each list, so at most one per glass. Without one, if the
        /// change names a known grille question, it still adds a target with QuestionOrder
        /// Int32.MaxValue. That target sorts after real questions of the same group and lets the
        /// apply step report the missing app or pattern.
        /// </summary>
        private static List<FindGlobalChangeTarget> FindGlobalChangeTargetsForGrilleQuestions(GlobalChange globalChange, AWindow Window, bool GrillePatternQuestions, bool ignoreVisibilityOfQandA, ref List<string> AllGrilleAppQuestionDisplayNames, ref List<string> AllGrillePatternQuestionDisplayNames)
        {
            List<FindGlobalChangeTarget> findTargets = new List<FindGlobalChangeTarget>();
            // An app or pattern named "None" counts as absent.
            bool hasGrilleApp = Window.Grilleapp.DisplayName != "None";
            if (GrillePatternQuestions)
            {
                hasGrilleApp = hasGrilleApp && Window.Grillepattern.DisplayName != "None";
            }

            if (hasGrilleApp)
            {
                List<QuestionList> lQuestionLists = new List<QuestionList>();
                if (GrillePatternQuestions)
                {
                    foreach (Glass oG in Window.glass)
                    {
                        if (oG.Questions != null && oG.Questions.Count > 0)
                        {
                            lQuestionLists.Add(oG.Questions);
                        }
                    }
                }
                else
                {
                    lQuestionLists.Add(Window.Grilleapp.Questions);
                }
                if (lQuestionLists != null && lQuestionLists.Count > 0)
                {
                    foreach (QuestionList oQList in lQuestionLists)
                    {
                        for (int i = 0; i < oQList.Count; i++)
                        {
                            ZALDETIA.CommonLibrary.Question oQ = oQList[i];
                            if (QuestionMatchesAllSearchCriteria(oQ, globalChange, ignoreVisibilityOfQandA))
                            {
                                QuestionGroup findQuestionGroup = new QuestionGroup(Window.GrilleQuestionGroup.Name);
                                findQuestionGroup.GroupOrder = Window.GrilleQuestionGroup.GroupOrder;
                                if (GrillePatternQuestions)
                                {
                                    findTargets.Add(new FindGlobalChangeTarget(Window.ID, globalChange, findQuestionGroup, oQ, GlobalChangeQuestionStages.GrillePatternQuestion));
                                    break;
                                }
                                else
                                {
                                    findTargets.Add(new FindGlobalChangeTarget(Window.ID, globalChange, findQuestionGroup, oQ, GlobalChangeQuestionStages.GrilleAppQuestion));
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Both name lists are loaded together once from the data access and kept through
                // the ref parameters for later windows and changes.
                if (AllGrilleAppQuestionDisplayNames == null)
                {
                    AllGrilleAppQuestionDisplayNames = new List<string>();
                    AllGrillePatternQuestionDisplayNames = new List<string>();
                    ((IAppDataAccess)Window.DataAccess).GetAllGrilleAppAndGrillePatternQuestionDisplayNames(AllGrilleAppQuestionDisplayNames, AllGrillePatternQuestionDisplayNames);
                }
                if ((GrillePatternQuestions ? AllGrillePatternQuestionDisplayNames : AllGrilleAppQuestionDisplayNames).Contains(globalChange.Name))
                {
                    QuestionGroup findQuestionGroup = new QuestionGroup(Window.GrilleQuestionGroup.Name);
                    findQuestionGroup.GroupOrder = Window.GrilleQuestionGroup.GroupOrder;
                    Question findQuestion = new Question(globalChange.Name);
                    findQuestion.QuestionOrder = Int32.MaxValue;
                    if (GrillePatternQuestions)
                    {
                        findTargets.Add(new FindGlobalChangeTarget(Window.ID, globalChange, findQuestionGroup, findQuestion, GlobalChangeQuestionStages.GrillePatternQuestion));
                    }
                    else
                    {
                        findTargets.Add(new FindGlobalChangeTarget(Window.ID, globalChange, findQuestionGroup, findQuestion, GlobalChangeQuestionStages.GrilleAppQuestion));
                    }
                }
            }
            return findTargets;
        }

        /// <summary>
        /// Applies the change to the first matching grille question of each list. theResult starts
        /// as QuestionNotFound, which adds no result. A match becomes Success. With side effects, a
        /// locked question gives FailedQuestionLocked; otherwise the answer is set and read back,
        /// and a differing value gives FailedQuestionInvalidAnswer. No revert is done here.
        /// Scanning stops after a list whose match succeeded, while a failed match moves on to the
        /// next glass. Example: locked on glass 1 and matched on glass 2 reports a lock, then a
        /// success.
        /// </summary>
        private static void ApplyGlobalChangeToGrilleQuestions(GlobalChange oGC, AWindow Window, bool GrillePatternQuestions,
            ref bool MadeAnyChanges, ref bool WasSuccessful, GlobalChangesResultInfoList Results, bool DoSideEffects, bool skipWriteSuccess,
            ref List<string> AllGrilleAppQuestionDisplayNames, ref List<string> AllGrillePatternQuestionDisplayNames, string Unit, bool ignoreVisibilityOfQandA, AnsweredBy answeredBy = AnsweredBy.Generic)
        {
            GlobalChangeResult theResult = GlobalChangeResult.QuestionNotFound;
            bool hasGrilleApp = Window.Grilleapp.DisplayName != "None";
            if (GrillePatternQuestions)
            {
                hasGrilleApp = hasGrilleApp && Window.Grillepattern.DisplayName != "None";
            }

            if (hasGrilleApp)
            {
                List<QuestionList> lQuestionLists = new List<QuestionList>();
                if (GrillePatternQuestions)
                {
                    foreach (Glass oG in Window.glass)
                    {
                        if (oG.Questions != null && oG.Questions.Count > 0)
                        {
                            lQuestionLists.Add(oG.Questions);
                        }
                    }
                }
                else
                {
                    lQuestionLists.Add(Window.Grilleapp.Questions);
                }
                if (lQuestionLists != null && lQuestionLists.Count > 0)
                {
                    foreach (QuestionList oQList in lQuestionLists)
                    {
                        for (int i = 0; i < oQList.Count; i++)
                        {
                            Question oQ = oQList[i];
                            if (QuestionMatchesAllSearchCriteria(oQ, oGC, ignoreVisibilityOfQandA))
                            {
                                theResult = GlobalChangeResult.Success;
                                if (DoSideEffects == true)
                                {
                                    // No need to search LayoutQuestions here; Thinking is that we do not want to allow
                                    // layout question changing for things like doortype
                                    bool gotIt = false;
                                    if (oQ.Locked == true)
                                    {
                                        theResult = GlobalChangeResult.FailedQuestionLocked;
                                        gotIt = true;
                                    }
                                    else
                                    {
                                        // For preference changes, PreferredAnswer and its value
                                        // are stored first, and AnsweredBy is forced to Preference
                                        // after the answer is set, overriding the answeredBy
                                        // passed in.
                                        if (oGC.TreatAsPreference)
                                        {   //PREFERENCES STUFF
                                            oQ.PreferredAnswer = oGC.ReplacementValue;
                                            oQ.PreferredAnswerValue = oGC.ReplacementAnswerValue;
                                        }

                                        Window.SetGrilleQuestionToAnswer(oQ, oGC.ReplacementValue, !GrillePatternQuestions, !ignoreVisibilityOfQandA, answeredBy);

                                        if (oGC.TreatAsPreference)
                                        {
                                            //PREFERENCES STUFF
                                            oQ.AnsweredBy = AnsweredBy.Preference;
                                        }

                                        //because we can't track if it was not tracked previously, we'll need to check the answer's value
                                        bool answersMatch = false;
                                        // Read-back: float answers are compared exactly after
                                        // parsing the replacement with the same unit conversion
                                        // used for input, strings exactly, and boolean and list
                                        // answers by the current answer's display name. An
                                        // unparsable number or any other question type counts as a
                                        // mismatch.
                                        switch (oQ.QuestionType)
                                        {
                                            case QuestionTypes.Float:
                                                float compare;
                                                if (CommonFunctions.TryParseFreeNumeric(out compare, oGC.ReplacementValue, oQ.UOMConversion, (Window.DataAccess.UserMeasurementType != Window.DataAccess.BackendMeasurementType), Window.DataAccess.UserMeasurementType, Window.DataAccess.BackendMeasurementType))
                                                {
                                                    answersMatch = oQ.CurrentFloatValue == compare;
                                                }
                                                else
                                                {
                                                    answersMatch = false;
                                                }
                                                break;
                                            case QuestionTypes.String:
                                                answersMatch = (oQ.CurrentStringValue == oGC.ReplacementValue);
                                                break;
                                            case QuestionTypes.Boolean:
                                            case QuestionTypes.ListAnswer:
                                                answersMatch = (oQ.CurrentAnswer != null && oQ.CurrentAnswer.DisplayName == oGC.ReplacementValue);
                                                break;
                                        }

                                        if (answersMatch)
                                        {
                                            if (GrillePatternQuestions)
                                            {
                                                // After a pattern question changes, the pattern's
                                                // layout is reapplied.
                                                Window.Grillepattern.ApplyLayout();
                                            }
                                            MadeAnyChanges = true;
                                        }
                                        else
                                        {
                                            theResult = GlobalChangeResult.FailedQuestionInvalidAnswer;
                                            gotIt = true;
                                        }
                                    }
                                    if (gotIt == true)
                                    {
                                        WasSuccessful = false;
                                    }

                                    //mark that we tried, even if the answer could not be set
                                    oGC.TriedToApplyGlobalChange = true;

                                }
                                else
                                {
                                    MadeAnyChanges = true;
                                }
                                if (Results != null)
                                {
                                    Results.AddGlobalChangeResult(oGC.Name, oGC.ReplacementValue, theResult, String.Empty, Unit, skipWriteSuccess);
                                }

                                break;
                            }
                        }
                        if (theResult == GlobalChangeResult.Success)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                if (AllGrilleAppQuestionDisplayNames == null)
                {
                    AllGrilleAppQuestionDisplayNames = new List<string>();
                    AllGrillePatternQuestionDisplayNames = new List<string>();
                    ((IAppDataAccess)Window.DataAccess).GetAllGrilleAppAndGrillePatternQuestionDisplayNames(AllGrilleAppQuestionDisplayNames, AllGrillePatternQuestionDisplayNames);
                }
                // Naming a grille question on a window without an app, or without a pattern for
                // pattern questions, is reported as a failure and marks the change tried. A name
                // that belongs to no grille question produces nothing.
                if ((GrillePatternQuestions ? AllGrillePatternQuestionDisplayNames : AllGrilleAppQuestionDisplayNames).Contains(oGC.Name))
                {
                    WasSuccessful = false;
                    oGC.TriedToApplyGlobalChange = true;
                    if (GrillePatternQuestions)
                    {
                        theResult = GlobalChangeResult.FailedNoGrillePattern;
                    }
                    else
                    {
                        theResult = GlobalChangeResult.FailedNoGrilleApp;
                    }
                    if (Results != null)
                    {
                        Results.AddGlobalChangeResult(oGC.Name, oGC.ReplacementValue, theResult, String.Empty, Unit, skipWriteSuccess);
                    }
                }
            }
        }

        #endregion WindowQuestionHelpers

        #region Questions Generics Helpers


        /// <summary>
        /// Runs the question-group search on a window and then recursively on its sub-units, adding
        /// at most one record per window or sub-unit. Each sub-unit label extends its parent's with
        /// the sub-unit display name when there is one.
        /// </summary>
        private static void DetermineGlobalChangeForWindowQuestionGroups(GlobalChange globalChangeInfo, AWindow window, ref bool wasSuccessful, ref bool madeAnyChanges, bool doSideEffects, int greaterThanValue, int lessThanValue, string unitName, List<GlobalChangeRecord> recordList, bool ignoreVisibilityOfQandA)
        {
            //standard for changes
            DetermineGlobalChangeForQuestionGroups(globalChangeInfo, window.QuestionGroups, window, window.DataAccess, ref wasSuccessful, ref madeAnyChanges, doSideEffects, greaterThanValue, lessThanValue, unitName, recordList, ignoreVisibilityOfQandA);

            if (window.SubUnits != null)
            {

                foreach (AWindow oSubUnit in window.SubUnits)
                {
                    string SubUnit = unitName;
                    if (!string.IsNullOrEmpty(oSubUnit.SubUnitDisplayName))
                    {
                        SubUnit = SubUnit + " " + oSubUnit.SubUnitDisplayName;
                    }
                    DetermineGlobalChangeForWindowQuestionGroups(globalChangeInfo, oSubUnit, ref wasSuccessful, ref madeAnyChanges, doSideEffects, greaterThanValue, lessThanValue, SubUnit, recordList, ignoreVisibilityOfQandA);
                }
            }
        }


        /// <summary>
        /// Returns at most one target: the first matching question, in list order, in the first
        /// group whose GroupOrder lies strictly between the bounds. Example: with bounds MinValue
        /// and 50, groups of order 10 and 40 are searched but not 50; if group 10 has no match and
        /// group 40 does, that single target is returned.
        /// </summary>
        private static List<FindGlobalChangeTarget> FindGlobalChangeTargets(QuestionGroupList QuestionGroupList, Guid Id, GlobalChange globalChangeInfo, int greaterThanValue, int lessThanValue, bool ignoreVisibilityOfQandA, GlobalChangeQuestionStages questionStage)
        {
            List<FindGlobalChangeTarget> findTargets = new List<FindGlobalChangeTarget>();

            bool foundTarget = false;
            foreach (ZALDETIA.CommonLibrary.QuestionGroup oQG in QuestionGroupList)
            {
                //check to see if we need to go deeper
                if (oQG.GroupOrder > greaterThanValue && oQG.GroupOrder < lessThanValue)
                {
                    foreach (ZALDETIA.CommonLibrary.Question oQ in oQG.Questions)
                    {
                        if (QuestionMatchesAllSearchCriteria(oQ, globalChangeInfo, ignoreVisibilityOfQandA))
                        {
                            foundTarget = true;
                            findTargets.Add(new FindGlobalChangeTarget(Id, globalChangeInfo, oQG, oQ, questionStage));
                            break;
                        }
                    }
                    //since this is a peel 1 off at a time method..   keep looping in outer group until the change is found..
                    if (foundTarget)
                        break;
                }
            }
            return findTargets;
        }

        /// <summary>
        /// This is where we locate the Question Groups in layout order for our FIND TARGETS
        /// execute changes to these (if necessary)
        /// </summary>
        /// <param name="QuestionGroupList">The list of Question Groups to go through in order for the search</param>
        /// <param name="dataAccess">data access object to get to the values for trans</param>
        private static void DetermineGlobalChangeForQuestionGroups(ZALDETIA.CommonLibrary.GlobalChange GlobalChangeInfo, ZALDETIA.CommonLibrary.QuestionGroupList QuestionGroupList, ZALDETIA.CommonLibrary.ITrackQuestionChanges2 TrackChangesObject, IDataAccess dataAccess, ref bool WasSuccessful, ref bool ChangeMade, bool DoSideEffects, int iGreaterThanValue, int iLessThanValue, string Unit, List<GlobalChangeRecord> lRecordList, bool ignoreVisibilityOfQandA)
        {
            // Like the finder, this records at most one question per group list, the first
            // in-range match. With side effects the record gets its old and new answers; in
            // preview it only flags a change. The record is added even if finding the answer
            // fails, and then carries that failure code.
            bool foundTarget = false;
            for (int oQGNum = 0; oQGNum < QuestionGroupList.Count; oQGNum++)
            {
                ZALDETIA.CommonLibrary.QuestionGroup oQG = QuestionGroupList[oQGNum];

                //check to see if we need to go deeper
                if (oQG.GroupOrder > iGreaterThanValue && oQG.GroupOrder < iLessThanValue)
                {
                    foreach (ZALDETIA.CommonLibrary.Question oQ in oQG.Questions)
                    {
                        if (QuestionMatchesAllSearchCriteria(oQ, GlobalChangeInfo, ignoreVisibilityOfQandA))
                        {
                            foundTarget = true;
                            //add a global change record to our tracking list
                            //set current Q AND Old Answers..
                            GlobalChangeRecord oRecord = new GlobalChangeRecord(TrackChangesObject, oQ, oQG);
                            oRecord.Unit = Unit;
                            lRecordList.Add(oRecord);
                            if (DoSideEffects == true)
                            {
                                FindAnswerForGlobalChangeToQuestion(GlobalChangeInfo, oQ, dataAccess, ref WasSuccessful, oRecord, ignoreVisibilityOfQandA);
                            }
                            else
                            {
                                ChangeMade = true;
                            }

                            //found it, so break out
                            break;

                        }
                    }
                    //if we found it, break out of main loop
                    if (foundTarget)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Used to validate a specific question in a global change, for a set of criteria
        /// </summary>
        /// <param name="Question">The question to test the answer for against globalchanges match values</param>
        /// <param name="GlobalChangeInfo">Object includes all the data we are looking for, so we know if we match in both caps</param>
        /// <returns>match == good == true</returns>
        private static bool QuestionAnswerMatchesFindValues(Question Question, GlobalChange GlobalChangeInfo)
        {
            // Null MatchValues means any answered question matches. An unanswered question matches
            // only when MatchUnanswered is set, whatever the match values are.
            List<string> lValuesToMatch = GlobalChangeInfo.MatchValues;

            if (Question.IsNotAnswered(true))
            {
                return GlobalChangeInfo.MatchUnanswered;
            }

            if (lValuesToMatch == null)
            {
                return true;
            }

            // Float answers are compared by parsing each match value with float.TryParse under the
            // current culture and testing exact equality; unparsable values are skipped. Example:
            // values "24" and "abc" against an answer of 24 match on "24". Other types compare
            // display names or string values with case-sensitive ordinal equality. Unsupported
            // types never match.
            bool usingNumeric = false;
            float answer = -1.0f;
            string possibleAnswer = string.Empty;

            switch (Question.QuestionType)
            {
                case (QuestionTypes.Float):
                    usingNumeric = true;
                    answer = Question.CurrentAnswer.FloatValue;
                    break;
                case (QuestionTypes.ListAnswer):
                    possibleAnswer = Question.CurrentAnswer.DisplayName;
                    break;
                case (QuestionTypes.String):
                    usingNumeric = false;
                    possibleAnswer = Question.CurrentStringValue;
                    break;
                case (QuestionTypes.Boolean):
                    usingNumeric = false;
                    possibleAnswer = Question.CurrentAnswer.DisplayName;
                    break;
                default:
                    return false;
            }

            if (usingNumeric)
            {
                float answerTest;
                foreach (string possibleValue in lValuesToMatch)
                {
                    //try to parse the number and test it.
                    if (float.TryParse(possibleValue, out answerTest))
                    {
                        if (answerTest == answer)
                        {
                            //got one..
                            return true;
                        }
                    }
                }
            }
            else
            {
                foreach (string possibleValue in lValuesToMatch)
                {
                    if (possibleValue.Equals(possibleAnswer))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Method is used by stand determine to test the Name == the find text
        /// If its a match, it also "drills down" to question.. to grab the answers.HasFind
        /// </summary>
        /// <param name="q">The question to test the name and find values against</param>
        /// <param name="gc">The object that holds all the data we are looking for, so we know if we match in both caps</param>
        /// <returns>true == match on qname and find values, false if not</returns>
        private static bool QuestionMatchesAllSearchCriteria(ZALDETIA.CommonLibrary.Question q, GlobalChange gc, bool ignoreVisibilityOfQandA)
        {
            // A hidden question is still a candidate when visibility is ignored or its logic value
            // is GlobalChangesOnly. Names are compared after trimming, ignoring case under the
            // current culture, so " Color " matches "color".
            if (ignoreVisibilityOfQandA || q.Visible || q.CommonLogicValue == ZALDETIA.ParadigmPlus.CommonLogicValues.GlobalChangesOnly)
            {
                if (String.Equals(q.DisplayName.Trim(), gc.Name.Trim(), StringComparison.CurrentCultureIgnoreCase) && QuestionAnswerMatchesFindValues(q, gc))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pass through helper, needed to seperate code out because of the way the inner question and answer
        /// loops are constructed.
        /// </summary>
        /// <param name="GlobalChangeInfo">The GlobalChange object that contains the ATTEMPT variables</param>
        /// <param name="Question">The datamodel Q to manip..</param>
        /// <param name="oRecord">The GlobalChangeRecord that is used to track progress</param>
        private static void FindAnswerForGlobalChangeToQuestion(GlobalChange GlobalChangeInfo, Question Question, IDataAccess dataAccess, ref bool WasSuccessful, GlobalChangeRecord oRecord, bool ignoreVisibilityOfQandA)
        {
            // Turns the replacement text into an old and new answer pair on the record, according
            // to question type; DoSideEffects later writes that pair and checks it.
            string sNewAnswerSetting = GlobalChangeInfo.ReplacementValue;
            //track float values i.e. the curr answer and the potential new one
            float CurrAnswerFloat = 0;
            float SetToAnswerFloat = 0;
            string SetToAnswerString = string.Empty;

            Answer CurrAnswerAnswer = null;
            Answer SetToAnswerAnswer = null;

            bool NumericAnswer = false;
            bool StringAnswer = false;
            bool ListAnswer = false;

            try
            {
                switch (Question.QuestionType)
                {
                    case (QuestionTypes.Float):
                        NumericAnswer = true;
                        CurrAnswerFloat = Question.CurrentFloatValue;
                        // A parse failure is recorded on the record as CouldNotChangeError with a
                        // message naming the entered value, and the switch then breaks normally.
                        try
                        {
                            // must account for appconfig setting in ERP to use BackendMeasurementType
                            SetToAnswerFloat = CommonFunctions.ParseFreeNumeric(sNewAnswerSetting, Question.UOMConversion,
                                (dataAccess.UserMeasurementType != dataAccess.BackendMeasurementType),
                                dataAccess.UserMeasurementType, dataAccess.BackendMeasurementType);
                        }
                        catch
                        {
                            oRecord.ResultCode = GlobalChangeResult.CouldNotChangeError;
                            oRecord.QuestionMessage = String.Format(Resources.Strings.ValueEnteredIsNotAValidNumber, sNewAnswerSetting);
                            WasSuccessful = false;
                        }
                        break;
                    case (QuestionTypes.ListAnswer):
                        ListAnswer = true;
                        CurrAnswerAnswer = Question.CurrentAnswer;
                        // Holds the trimmed, upper-cased replacement value. Matching ignores case
                        // after trimming both sides, and it only considers visible answers unless
                        // visibility is ignored; the first hit wins. Example: a replacement of "
                        // white " selects an answer shown as "White".
                        string upperOldAnswer = sNewAnswerSetting.Trim().ToUpper();
                        foreach (Answer oAns in Question.Answers)
                        {
                            if (((oAns.DisplayName.Trim().ToUpper()) == upperOldAnswer) && (oAns.Visible || ignoreVisibilityOfQandA))
                            {
                                SetToAnswerAnswer = oAns;
                                break;
                            }
                        }
                        // With no acceptable answer, the record fails as a bad answer and no new
                        // answer is set.
                        if (SetToAnswerAnswer == null)
                        {
                            oRecord.ResultCode = GlobalChangeResult.FailedQuestionBadAnswer;
                            WasSuccessful = false;
                            return;
                        }
                        break;
                    case (QuestionTypes.String):
                        StringAnswer = true;
                        // For strings, the current value is kept as the old answer and the
                        // replacement text becomes the new one.
                        SetToAnswerString = Question.CurrentStringValue;
                        break;
                    case (QuestionTypes.Boolean):
                        ListAnswer = true;
                        CurrAnswerAnswer = Question.CurrentAnswer;
                        string upperOldBooleanAnswer = sNewAnswerSetting.Trim().ToUpper();
                        foreach (Answer oAns in Question.Answers)
                        {
                            if (((oAns.DisplayName.Trim().ToUpper()) == upperOldBooleanAnswer) && (oAns.Visible || ignoreVisibilityOfQandA))
                            {
                                SetToAnswerAnswer = oAns;
                                break;
                            }
                        }
                        if (SetToAnswerAnswer == null)
                        {
                            oRecord.ResultCode = GlobalChangeResult.FailedQuestionBadAnswer;
                            WasSuccessful = false;
                            return;
                        }
                        break;
                    default:
                        // Other question types leave the record without an answer.
                        return; //return from the method
                }

                // Preference fields are only set for list and boolean questions, the only types
                // that set SetToAnswerAnswer.
                if (GlobalChangeInfo.TreatAsPreference && SetToAnswerAnswer != null)
                {//PREFERENCES STUFF
                    Question.PreferredAnswer = SetToAnswerAnswer.DisplayName;
                    Question.PreferredAnswerValue = GlobalChangeInfo.ReplacementAnswerValue;
                }

                if (NumericAnswer)
                {
                    oRecord.SetAnswer(AnswerTypes.Float, CurrAnswerFloat, SetToAnswerFloat);
                }
                else if (StringAnswer)
                {
                    oRecord.SetAnswer(AnswerTypes.String, SetToAnswerString, sNewAnswerSetting);
                }
                else if (ListAnswer)
                {
                    oRecord.SetAnswer(AnswerTypes.AnswerObj, CurrAnswerAnswer, SetToAnswerAnswer);
                }
            }
            catch (Exception err)
            {
                // Any other exception becomes a CouldNotChangeError with its message and stack
                // trace.
                oRecord.ResultCode = GlobalChangeResult.CouldNotChangeError;
                oRecord.QuestionMessage = String.Format(Resources.Strings.ErrorAttemptingToChangeQuestion, err.Message, err.StackTrace);
                WasSuccessful = false;
            }
        }
        #endregion Questions Generics Helpers

        /// <summary>
        /// Carries the window group and configuration into the change-unit step;
        /// PerformChangeWorkflow is passed to BusinessLogicDEC.ChangeUnit as its delegate.
        /// </summary>
        private class GlobalChangesChangeWorkflow
        {
            /// <summary>
            /// Group whose data is synced into the new windowset and whose ChangingUnit flag is
            /// cleared.
            /// </summary>
            private AWindowGroup _windowGroup;
            private ParadigmPlusAppConfig _appConfig;

            public GlobalChangesChangeWorkflow(AWindowGroup windowGroup, ParadigmPlusAppConfig appConfig)
            {
                _windowGroup = windowGroup;
                _appConfig = appConfig;
            }

            public void PerformChangeWorkflow(ref AWindowset newWindowset, AWindowset sourceWindowset)
            {
                // Syncing by call width or height needs AllowSyncingByCallSize, plus support from
                // the group (for width) or its first windowset (for height) under the configured
                // custom dimension names.
                bool syncByCallWidth = _appConfig.AllowSyncingByCallSize && SyncWindowSetObjects.CanSyncByCallWidth(_windowGroup, _appConfig.CustomDimensionNameWidth, false);
                bool syncByCallHeight = _appConfig.AllowSyncingByCallSize && SyncWindowSetObjects.CanSyncByCallHeight(_windowGroup.WindowSets[0], _appConfig.CustomDimensionNameHeight);
                SyncWindowSetObjects.SyncWindowSetData(_windowGroup, sourceWindowset, ref newWindowset, false, _appConfig.CustomDimensionNameWidth, _appConfig.CustomDimensionNameHeight, syncByCallWidth, syncByCallHeight, SynchronizationContext.ChangeWorkflow);
                // ChangingUnit is only cleared after the data sync, so it stays set while the sync
                // runs.
                _windowGroup.ChangingUnit = false;
            }
        }
    }
}

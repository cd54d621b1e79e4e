/*
 * Assigns a filter type to each configurable object of a wrapping or a window: questions,
 * dimensions, their answers, grille apps and grille patterns. It also merges template window sets
 * into a window set and handles logging for the PK cache. Both load methods follow the same steps
 * for each object. They clear ActiveProductGroup, try the scoped product-group key first, and try
 * the general key only while the result is still All. A centralized rule-set lookup then replaces
 * the result when its flag is set. A single ProductGroupKey is overwritten by SetData before every
 * lookup, so each SetData call must come directly before the lookup that reads the key.
 */
using System;
using System.Security;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.Common;

using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using System.Security.Cryptography;
using TraceTool;

using ClientID = System.Guid;
using SiteID = System.Guid;

namespace ZALDETIA.ParadigmPlus.Data
{
	/// <summary>
	/// Internal static helper methods used by the data access layer.
	/// </summary>
	internal partial class DataAccessStatic
	{
        /// <summary>
        /// Walks every question group, question and answer of the wrapping and stores a FilterType
        /// on each. Each question is handled before its own answers, because the answer step reads
        /// the question's stored FilterType.
        /// </summary>
        internal static void LoadWrappingProductGroups(int WindowSetID, int WindowID, AVSAWrapping wrapping, bool bUseProductGroups, LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes, clsProductGroupsHelper ProductGroupHelper, Hashtable ProductGroups, Guid ClientID, string BizSegmentCode, CentralizedProductFilterRuleSet cpfRuleSets)
        {
            // These four flags are worked out once, before the loops. All of them are false when
            // bUseProductGroups is false, whatever UsedProductGroupObjectFilterTypes contains.
            bool USES_WRAPPING_QUESTION = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectWrappingQuestion, UsedProductGroupObjectFilterTypes);
            bool USES_QUESTION = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectQuestion, UsedProductGroupObjectFilterTypes);
            bool USES_WRAPPING_QUESTION_ANSWER = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectWrappingQuestionAnswer, UsedProductGroupObjectFilterTypes);
            bool USES_QUESTION_ANSWER = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectQuestionAnswer, UsedProductGroupObjectFilterTypes);

            // The rule-set flags do not depend on bUseProductGroups. They need a non-null rule set
            // with a Count above zero, and the matching bit in the rule set's own UsedFilterTypes.
            bool USES_ROGUE_QUESTION = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectQuestion, cpfRuleSets.UsedFilterTypes);
            bool USES_ROGUE_QUESTION_ANSWER = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectRogueQuestionAnswer, cpfRuleSets.UsedFilterTypes);

            // The key stays null when neither product groups nor rule sets are in use. Every
            // SetData call below sits behind a flag that implies one of these, so a null key is
            // never used.
            ProductGroupKey oProductGroupKey = null;

            if (bUseProductGroups || USES_ROGUE_QUESTION || USES_ROGUE_QUESTION_ANSWER)
            {
                oProductGroupKey = new ProductGroupKey();
                // The rule hash is built only when it is empty. A rule set that was already
                // prepared by an earlier call is reused as it is.
                if ((USES_ROGUE_QUESTION || USES_ROGUE_QUESTION_ANSWER) && cpfRuleSets.FilterRulesHash.Count == 0)
                {
                    cpfRuleSets.BuildFilterRulesHashTable();
                }
            }

            foreach (QuestionGroup oQuestionGroup in wrapping.QuestionGroups)
            {
                foreach (Question oQuestion in oQuestionGroup.Questions)
                {
                    // All is the starting value and also the "nothing found yet" signal. The
                    // general question lookup below runs only while the value is still All.
                    FilteringTypes eFilterType = FilteringTypes.All;

                    oQuestion.ActiveProductGroup = null;

                    if (USES_WRAPPING_QUESTION)
                    {
                        // The scoped key combines the window set, window, wrap and question IDs. A
                        // product group linked to this exact position is therefore checked before
                        // one linked to the question in general.
                        oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectWrappingQuestion, WindowSetID, WindowID, wrapping.WrapID, oQuestion.QuestionID);
                        eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oQuestion);
                    }

                    // The fallback runs only when the scoped lookup was skipped or returned All.
                    // For example, if the scoped lookup returns anything other than All, the
                    // general key is never tried.
                    if (USES_QUESTION && eFilterType == FilteringTypes.All)
                    {
                        oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectQuestion, oQuestion.QuestionID);
                        eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oQuestion);
                    }

                    // The rule-set result replaces whatever the product-group lookups produced. It
                    // is not gated on eFilterType.
                    if (USES_ROGUE_QUESTION)
                    {
                        // This five-argument overload fills the key with only the question ID and
                        // null for the other slots. It uses the same object type as the general
                        // lookup.
                        oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectQuestion, oQuestion.QuestionID, null, null, null);
                        eFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                    }

                    // The question's FilterType must be stored here, before its answers are
                    // processed. The rule-set gate for the answers reads it.
                    oQuestion.FilterType = eFilterType;

                    foreach (Answer oAnswer in oQuestion.Answers)
                    {
                        // The value is reset for each answer, so one answer's result cannot carry
                        // over into the next answer's fallback check.
                        eFilterType = FilteringTypes.All;
                        oAnswer.ActiveProductGroup = null;

                        if (USES_WRAPPING_QUESTION_ANSWER)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectWrappingQuestionAnswer, WindowSetID, WindowID, wrapping.WrapID, oQuestion.QuestionID, oAnswer.ID);
                            eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oAnswer);
                        }

                        if (USES_QUESTION_ANSWER && eFilterType == FilteringTypes.All)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectQuestionAnswer, oAnswer.ID);
                            eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oAnswer);
                        }

                        // The answer rule lookup runs only when the parent question ended as All
                        // or Rogue. For any other question result, the answer keeps its
                        // product-group value.
                        if ((oQuestion.FilterType == FilteringTypes.All || oQuestion.FilterType == FilteringTypes.Rogue) && USES_ROGUE_QUESTION_ANSWER)
                        {
                            // The key pairs the question ID with the answer ID, so the rules are
                            // matched per question and answer combination.
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectRogueQuestionAnswer, oQuestion.QuestionID, oAnswer.ID, null, null);
                            eFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                        }

                        oAnswer.FilterType = eFilterType;
                    }
                }
            }
        }

        /// <summary>
        /// Sets FilterType on the window's dimensions, general questions, grille apps and grille
        /// patterns, and on the answers of dimensions and questions. Questions under grille apps
        /// and patterns are passed to LoadGrilleQuestionProductGroups. The caller supplies the key;
        /// this method does not create it.
        /// </summary>
        internal static void LoadWindowProductGroups(AWindow window, int WSID, bool bUseProductGroups, ProductGroupKey oProductGroupKey, LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes, clsProductGroupsHelper ProductGroupHelper, Hashtable ProductGroups, Guid ClientID, string BizSegmentCode, int currentBrandID, CentralizedProductFilterRuleSet cpfRuleSets)
        {
            bool USES_WINDOW_DIMENSION = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectWindowDimension, UsedProductGroupObjectFilterTypes);
            bool USES_DIMENSION = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectDimension, UsedProductGroupObjectFilterTypes);
            bool USES_WINDOW_DIMENSION_ANSWER = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectWindowDimensionAnswer, UsedProductGroupObjectFilterTypes);
            bool USES_DIMENSION_ANSWER = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectDimensionAnswer, UsedProductGroupObjectFilterTypes);
            bool USES_WINDOW_QUESTION = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectWindowQuestion, UsedProductGroupObjectFilterTypes);
            bool USES_QUESTION = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectGeneralQuestion, UsedProductGroupObjectFilterTypes);
            bool USES_WINDOW_QUESTION_ANSWER = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectWindowQuestionAnswer, UsedProductGroupObjectFilterTypes);
            bool USES_QUESTION_ANSWER = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectGeneralAnswer, UsedProductGroupObjectFilterTypes);
            bool USES_WINDOW_GRILLE_APP = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectWindowGrilleApp, UsedProductGroupObjectFilterTypes);
            bool USES_GRILLE_APP = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectGrilleApp, UsedProductGroupObjectFilterTypes);
            bool USES_WINDOW_GRILLE_PATTERN = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectWindowGrillePattern, UsedProductGroupObjectFilterTypes);
            bool USES_GRILLE_PATTERN = bUseProductGroups && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectGrillePattern, UsedProductGroupObjectFilterTypes);

            // As in the wrapping method, these rule-set flags need a non-null, non-empty rule set.
            // They are tested against the rule set's UsedFilterTypes, not against
            // UsedProductGroupObjectFilterTypes.
            bool USES_ROGUE_QUESTION_ANSWER = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectRogueGeneralQuestionAnswer, cpfRuleSets.UsedFilterTypes);
            bool USES_ROGUE_QUESTION = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectGeneralQuestion, cpfRuleSets.UsedFilterTypes);
            bool USES_ROGUE_DIMENSION = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectDimension, cpfRuleSets.UsedFilterTypes);
            bool USES_ROGUE_DIMENSION_ANSWER = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectDimensionAnswer, cpfRuleSets.UsedFilterTypes);
            bool USES_ROGUE_GRILLE_APP = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectRogueGrilleApp, cpfRuleSets.UsedFilterTypes);
            bool USES_ROGUE_GRILLE_APP_ANSWER = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectRogueGrilleAppAnswer, cpfRuleSets.UsedFilterTypes);
            bool USES_ROGUE_GRILLE_PATTERN = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectRogueGrillePattern, cpfRuleSets.UsedFilterTypes);
            bool USES_ROGUE_GRILLE_PATTERN_ANSWER = cpfRuleSets != null && cpfRuleSets.Count > 0 && LinkedObjectsForProductGroupStatic.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.ObjectRogueGrillePatternAnswer, cpfRuleSets.UsedFilterTypes);

            // This is true when any of the eight rule-set flags is set. It decides whether the
            // rule hash is prepared before the loops.
            bool USES_ROUGE_CPFClass = USES_ROGUE_QUESTION_ANSWER || USES_ROGUE_QUESTION || USES_ROGUE_DIMENSION || USES_ROGUE_DIMENSION_ANSWER || USES_ROGUE_GRILLE_APP || USES_ROGUE_GRILLE_APP_ANSWER || 
                                    USES_ROGUE_GRILLE_PATTERN || USES_ROGUE_GRILLE_PATTERN_ANSWER;
            // The value is reassigned right before each use inside the loops, so this initial true
            // is never read.
            bool nOKToCheckPGObject = true;

            FilteringTypes eFilterType;

            // Both arguments are passed by ref, so the call can replace the caller's rule set and
            // key. The replacements are what the loops below use, which is why this call comes
            // before them.
            if (USES_ROUGE_CPFClass)
                BuildProductFilterRulesHash(ref cpfRuleSets, ref oProductGroupKey);

            foreach (Dimension oDimension in window.Dimensions)
            {
                eFilterType = FilteringTypes.All;
                oDimension.ActiveProductGroup = null;

                if (USES_WINDOW_DIMENSION)
                {
                    // The scoped key holds the window set ID, window ID and dimension ID.
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectWindowDimension, WSID, window.WID, oDimension.DimensionID);
                    eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oDimension);
                }

                // The general dimension key is tried only if the scoped lookup was skipped or left
                // the value at All.
                if (USES_DIMENSION && eFilterType == FilteringTypes.All)
                {
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectDimension, oDimension.DimensionID);
                    eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oDimension);
                }

                // When this flag is set, the rule-set result overwrites the product-group result
                // for the dimension.
                if (USES_ROGUE_DIMENSION)
                {
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectDimension, oDimension.DimensionID, null, null, null);
                    eFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                }

                oDimension.FilterType = eFilterType;

                foreach (Answer oAnswer in oDimension.Answers)
                {
                    eFilterType = FilteringTypes.All;
                    oAnswer.ActiveProductGroup = null;

                    if (USES_WINDOW_DIMENSION_ANSWER)
                    {
                        oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectWindowDimensionAnswer, WSID, window.WID, oDimension.DimensionID, oAnswer.ID);
                        eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oAnswer);
                    }

                    if (USES_DIMENSION_ANSWER && eFilterType == FilteringTypes.All)
                    {
                        oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectDimensionAnswer, oAnswer.ID);
                        eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oAnswer);
                    }

                    // Only answers whose dimension ended as All or Rogue are checked against the
                    // rules. Any other dimension result leaves its answers with their
                    // product-group value.
                    nOKToCheckPGObject = oDimension.FilterType == FilteringTypes.All || oDimension.FilterType == FilteringTypes.Rogue;
                    if ((USES_ROGUE_DIMENSION_ANSWER) && nOKToCheckPGObject)
                    {
                        // The key pairs the dimension ID with the answer ID.
                        oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectDimensionAnswer, oDimension.DimensionID, oAnswer.ID, null, null);
                        eFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                    }

                    oAnswer.FilterType = eFilterType;
                }
            }

            foreach (QuestionGroup oQuestionGroup in window.QuestionGroups)
            {
                foreach (Question oQuestion in oQuestionGroup.Questions)
                {
                    eFilterType = FilteringTypes.All;
                    oQuestion.ActiveProductGroup = null;

                    // The scoped key holds the window set ID, window ID and question ID. As with
                    // dimensions, it is tried before the general question key.
                    if (USES_WINDOW_QUESTION)
                    {
                        oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectWindowQuestion, WSID, window.WID, oQuestion.QuestionID);
                        eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oQuestion);
                    }

                    if (USES_QUESTION && eFilterType == FilteringTypes.All)
                    {
                        oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectGeneralQuestion, oQuestion.QuestionID);
                        eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oQuestion);
                    }

                    // The rule lookup always runs when its flag is set, and its result replaces
                    // the product-group result.
                    if (USES_ROGUE_QUESTION)
                    {
                        oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectGeneralQuestion, oQuestion.QuestionID);
                        eFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                    }

                    oQuestion.FilterType = eFilterType;
                    foreach (Answer oAnswer in oQuestion.Answers)
                    {
                        eFilterType = FilteringTypes.All;
                        oAnswer.ActiveProductGroup = null;

                        if (USES_WINDOW_QUESTION_ANSWER)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectWindowQuestionAnswer, WSID, window.WID, oQuestion.QuestionID, oAnswer.ID);
                            eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oAnswer);
                        }

                        if (USES_QUESTION_ANSWER && eFilterType == FilteringTypes.All)
                        {
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectGeneralAnswer, oAnswer.ID);
                            eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oAnswer);
                        }

                        // Answers are checked against the rules only when their question ended as
                        // All or Rogue.
                        nOKToCheckPGObject = oQuestion.FilterType == FilteringTypes.All || oQuestion.FilterType == FilteringTypes.Rogue;
                        if ((USES_ROGUE_QUESTION_ANSWER) && nOKToCheckPGObject)
                        {
                            // The key pairs the question ID with the answer ID under the rogue
                            // general-answer object type.
                            oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectRogueGeneralQuestionAnswer, oQuestion.QuestionID, oAnswer.ID, null, null);
                            eFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                        }

                        oAnswer.FilterType = eFilterType;
                    }
                }
            }

            // Each grille app first gets its own FilterType. Its questions are then handed to
            // LoadGrilleQuestionProductGroups along with that result.
            foreach (AGrilleApp oGrilleApp in window.AllGrilleApps)
            {
                eFilterType = FilteringTypes.All;
                oGrilleApp.ActiveProductGroup = null;

                if (USES_WINDOW_GRILLE_APP)
                {
                    // The scoped key holds the window set ID, window ID and the grille app's GAI.
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectWindowGrilleApp, WSID, window.WID, oGrilleApp.GAI);
                    eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oGrilleApp);
                }

                if (USES_GRILLE_APP && eFilterType == FilteringTypes.All)
                {
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectGrilleApp, oGrilleApp.GAI);
                    eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oGrilleApp);
                }

                if (USES_ROGUE_GRILLE_APP)
                {
                    // Here SetData receives only the object type. Every ID slot is null.
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectRogueGrilleApp, null, null, null, null);
                    eFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                }

                nOKToCheckPGObject = eFilterType == FilteringTypes.All || eFilterType == FilteringTypes.Rogue;
                if (nOKToCheckPGObject && USES_ROGUE_GRILLE_APP_ANSWER)
                {
                    // The GAI goes in the fifth slot, with the other three slots left null.
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectRogueGrilleAppAnswer, null, null, null, oGrilleApp.GAI);
                    eFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                }

                oGrilleApp.FilterType = eFilterType;
                LoadGrilleQuestionProductGroups(oGrilleApp.Questions, window.WID, WSID, oGrilleApp.GAI, 
                    true, bUseProductGroups, oProductGroupKey, ProductGroupHelper, UsedProductGroupObjectFilterTypes, 
                    ProductGroups, ClientID, BizSegmentCode, cpfRuleSets, oGrilleApp.FilterType);

            }

            foreach (AGrillePattern oGrillePattern in window.AllGrillePatterns)
            {
                eFilterType = FilteringTypes.All;
                oGrillePattern.ActiveProductGroup = null;

                if (USES_WINDOW_GRILLE_PATTERN)
                {
                    // The scoped key holds the window set ID, window ID and the pattern's GPI.
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectWindowGrillePattern, WSID, window.WID, oGrillePattern.GPI);
                    eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oGrillePattern);
                }

                if (USES_GRILLE_PATTERN && eFilterType == FilteringTypes.All)
                {
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectGrillePattern, oGrillePattern.GPI);
                    eFilterType = ProductGroupHelper.GetObjectFilterType(ProductGroups, oProductGroupKey, ClientID, BizSegmentCode, oGrillePattern);
                }

                if (USES_ROGUE_GRILLE_PATTERN)
                {
                    // As for grille apps, the key carries only the object type.
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectRogueGrillePattern, null, null, null, null);
                    eFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                }

                // The gate uses the pattern's own current result. All or Rogue allows the pattern
                // answer-type rule lookup.
                nOKToCheckPGObject = eFilterType == FilteringTypes.All || eFilterType == FilteringTypes.Rogue;
                if (nOKToCheckPGObject && USES_ROGUE_GRILLE_PATTERN_ANSWER)
                {
                    // The GPI goes in the fifth slot of the key.
                    oProductGroupKey.SetData(LinkedObjectsForProductGroups.ObjectRogueGrillePatternAnswer, null, null, null, oGrillePattern.GPI);
                    eFilterType = cpfRuleSets.DetermineObjectRuleFilterType(oProductGroupKey);
                }

                oGrillePattern.FilterType = eFilterType;
                LoadGrilleQuestionProductGroups(oGrillePattern.Questions, window.WID, WSID, oGrillePattern.GPI, false,
                    bUseProductGroups, oProductGroupKey, ProductGroupHelper, UsedProductGroupObjectFilterTypes,
                    ProductGroups, ClientID, BizSegmentCode, null, FilteringTypes.All);
            }
        }

        /// <summary>
        /// Folds the layout questions, dimensions and system settings of matching template window
        /// sets into the given window set, then adjusts its flanker call-size availability.
        /// Templates are found by SeriesID, product type, shape, base product type and product
        /// configuration.
        /// </summary>
        internal static void MergeWithTemplateWindowSets(IDbConnection Connection, bool Remote, AWindowset windowset, int WSID, DBSchemaVersions SchemaVersion, GetWindowSet GetWindowSetDelegate)
        {
            // Only objects of type WindowSet are merged, and only when the schema is Version6 or
            // later. Anything else returns without changes.
            if (windowset.ObjectType == WindowObjectTypes.WindowSet && SchemaVersion >= DBSchemaVersions.Version6)
            {
                // At least one matching attribute must be set. When all five are zero or None, no
                // template lookup happens.
                if (windowset.SeriesID != 0 || windowset.ProductType != ProductTypes.None || windowset.BaseProductType != ProductTypes.None ||
                    windowset.Shape != WindowTypes.None || windowset.ProductConfiguration != ProductConfigurations.None)
                {
                    bool flankerAvailConditional = false;
                    bool flankerAvailUnAvail = false;

                    WindowTemplateCombo combo = new WindowTemplateCombo(windowset.SeriesID, windowset.ProductType, windowset.Shape, windowset.BaseProductType, windowset.ProductConfiguration);
                    // FillWindowTemplateCombo loads the matching window set IDs into
                    // combo.WindowSetIDs from the given connection.
                    FillWindowTemplateCombo(combo, Connection, Remote);

                    foreach (int WindowSetID in combo.WindowSetIDs)
                    {
                        // The window set's own ID is skipped, so it is never merged into itself.
                        if (WindowSetID != WSID)
                        {
                            // The delegate is called with false for each template ID. Templates it
                            // returns as null are skipped.
                            AWindowset templateWindowset = (AWindowset)GetWindowSetDelegate(WindowSetID, false);
                            if (templateWindowset != null)
                            {
                                windowset.LayoutQuestions.Merge(templateWindowset.LayoutQuestions);
                                windowset.Dimensions.Merge(templateWindowset.Dimensions);

                                if (templateWindowset.SystemSettings != null)
                                {
                                    // The settings list is created only when a template has
                                    // settings to add and the target list is still null.
                                    if (windowset.SystemSettings == null)
                                    {
                                        windowset.SystemSettings = new SystemSettingList();
                                    }

                                    // Settings are appended with AddRange and no duplicate check,
                                    // so each template adds its own entries.
                                    windowset.SystemSettings.AddRange(templateWindowset.SystemSettings);
                                }

                                // Each template may set one of the two local flags. Available is
                                // checked first, so a template counts as Available or Conditional,
                                // never both.
                                if (templateWindowset.FlankerCallSizeAvailability == FlankerCallSizeAvailability.Available)
                                {
                                    flankerAvailUnAvail = true;
                                }
                                else if (templateWindowset.FlankerCallSizeAvailability == FlankerCallSizeAvailability.Conditional)
                                {
                                    flankerAvailConditional = true;
                                }
                            }
                        }
                    }

                    // Available from any template wins over Conditional. For example, templates
                    // with Conditional and Available give Available.
                    if (flankerAvailUnAvail == true)
                    {
                        windowset.FlankerCallSizeAvailability = FlankerCallSizeAvailability.Available;

                    }
                    else if (windowset.FlankerCallSizeAvailability != FlankerCallSizeAvailability.Available && flankerAvailConditional == true)
                    {
                        windowset.FlankerCallSizeAvailability = FlankerCallSizeAvailability.Conditional;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the error's message, source and stack trace as one newline-joined text to
        /// TTrace.Error, titled with the DLL's base name. It does this only when a config is given
        /// and LogPKCacheLoadingErrors is on; otherwise the method does nothing.
        /// </summary>
        internal static void WritePKCacheError(PKDLLInfoByVersion pkData, Exception error, ParadigmPlusAppConfig configs) {
            
            if (configs != null && configs.LogPKCacheLoadingErrors)
            {
                TTrace.Error.Send(pkData.BaseDLLName,
                                        error.Message + System.Environment.NewLine +
                                        error.Source + System.Environment.NewLine +
                                        error.StackTrace);
            }
        }

        // This is here so we can pass the available brand id to the internal LogPKCacheHitOrMiss method.
        internal static void LogPKCacheHitOrMiss(PKDLLTypes dllType, string dllID, bool cacheHit, object cachedObj, ParadigmPlusAppConfig config, bool creatingPKCache, int brandID, List<PKDLLTypes> pkCacheExclusions)
        {
            // Every argument is passed through unchanged to the overload, with -1 added as the
            // final argument.
            LogPKCacheHitOrMiss(dllType, dllID, cacheHit, cachedObj, config, creatingPKCache, brandID, pkCacheExclusions, -1);
        }
    }
}

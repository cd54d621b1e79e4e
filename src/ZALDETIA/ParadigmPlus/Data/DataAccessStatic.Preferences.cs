using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml;

using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// Static Methods used by all PPlus DataAccess Layers.  Does not have
    /// any settings or instance information, so it is fully sharable.
    /// </summary>
    internal partial class DataAccessStatic
    {
        #region Static Security Methods

        /// <summary>
        /// Reads the security XML and produces three outputs: tag pairs to hide, a comma list of
        /// tree IDs to hide, and a comma list of quoted tree names for SQL use. All outputs start
        /// empty, so an empty or null XML hides nothing.
        /// </summary>
        static private void GetHiddenTreeInformation(string sSecurityXML, out TreeTagList HiddenNodes, out string HiddenTreeIDs, out string HiddenTreeNames, bool RemoteMode, DBSchemaVersions DBSchemaVersion)
        {
            HiddenNodes = new TreeTagList();
            HiddenTreeIDs = string.Empty;
            HiddenTreeNames = string.Empty;

            // Populate the list of hidden nodes if there is a security XML
            if (!string.IsNullOrEmpty(sSecurityXML))
            {
                XmlDocument SecXML = new XmlDocument();
                // Malformed XML throws here and is not caught.
                SecXML.LoadXml(sSecurityXML);

                // Populate a list of all trees that the person should be seeing
                XmlNode ndCfgItems = SecXML.DocumentElement.SelectSingleNode("Configurators");
                if (ndCfgItems != null)
                {
                    StringBuilder sbTreeIDs = new StringBuilder();                //List of TreeIDs to NOT show due to security
                    StringBuilder sbTreeNames = new StringBuilder();              //List of TreeNames to SHOW due to security => Translated BackendNames (sent to RTP Tree Function)
                    bool usedTreeID = false;
                    bool usedTreeName = false;
                    foreach (XmlNode ndCfgItem in ndCfgItems.ChildNodes)
                    {                       
                        //If this is PP4 Data show the requested items..
                        if (GetAttrValue(ndCfgItem, 0) == "ParadigmPlus" )
                        {
                            XmlNode ndTrees = ndCfgItem.SelectSingleNode("Tree");

                            //Tags - Combine all the Hidden tags in a list
                            if (ndTrees != null)
                            {
                                XmlNode ndTags = null;
                                foreach (XmlNode ndTree in ndTrees.ChildNodes)
                                {
                                    //Handle all Tags seperately..add them to the arraylist, don't localize.
                                    if (ndTree.Name == "TreeTags")
                                    {
                                        // Only the last TreeTags child is kept if several appear.
                                        ndTags = ndTree;
                                    }
                                    // not a normalized grouping, so we must be at the trees..
                                    else
                                    {
                                        // Every other child of Tree is treated as a tree name.
                                        // Example result: 'Casement','Awning', or
                                        // N'Casement',N'Awning' in remote mode.
                                        if (usedTreeName)
                                            sbTreeNames.Append(",");
                                        else
                                            usedTreeName = true;

                                        //This Translates the TreeName to TreeID for RTP...
                                        // in remote, we have unicode backends...
                                        if (RemoteMode && (int)DBSchemaVersion >= (int)DBSchemaVersions.Version_102)
                                            sbTreeNames.Append("N");

                                        sbTreeNames.Append("'");
                                        // Quotes inside the name are escaped through the SQL
                                        // helper before it is wrapped in single quotes.
                                        sbTreeNames.Append(SQLHelper.MakeSQLStatementSafeQuotesAllowed(GetAttrValue(ndTree, 0)));
                                        sbTreeNames.Append("'");
                                    }
                                }

                                //Tags added by add in name/value pairs from xml..
                                if (ndTags != null)
                                {
                                    foreach (XmlNode ndTagVal in ndTags.ChildNodes)
                                    {
                                        TreeTag oTag = new TreeTag();
                                        // A tag child without a Name or Value node throws a null
                                        // reference here.
                                        oTag.Name = ndTagVal.SelectSingleNode("Name").InnerText;
                                        oTag.Value = ndTagVal.SelectSingleNode("Value").InnerText;
                                        HiddenNodes.Add(oTag);
                                    }
                                }

                            }

                            //Tree ID's to ignore
                            ndTrees = ndCfgItem.SelectSingleNode("TreeID");
                            if (ndTrees != null)
                            {
                                foreach (XmlNode ndTreeID in ndTrees.ChildNodes)
                                {
                                    try
                                    {
                                        int treeID = 0;
                                        // Tree IDs that do not parse as integers are skipped
                                        // silently, as is any exception while reading them.
                                        if (int.TryParse(GetAttrValue(ndTreeID, 0), out treeID))
                                        {
                                            if (usedTreeID)
                                                sbTreeIDs.Append(",");
                                            else
                                                usedTreeID = true;

                                            sbTreeIDs.Append(treeID.ToString());
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }
                            } 
                        }                      
                    }
                    // Both lists are comma separated with no trailing comma, as the used flags add
                    // a separator only before the second and later items.
                    HiddenTreeIDs = sbTreeIDs.ToString();
                    HiddenTreeNames = sbTreeNames.ToString();
                }
            }
        }

        /// <summary>
        /// Hide a tree node if its tag matches any of the list of tags that need to be hidden
        /// </summary>
        /// <param name="alHiddenTags">List of hidden tags</param>
        /// <param name="treeTag">Tag of the tree that is being evaluated</param>
        /// <returns>true if the tree node should be hidden</returns>
        private static bool HideThisTagNode(TreeTagList alHiddenTags, string treeTag)
        {
            // A node is hidden when any of its tags equals any hidden tag on both name and value;
            // matching is exact and case sensitive.
            bool result = false;

            TreeTagList alTreeTags = new TreeTagList();
            alTreeTags.LoadSerialization(treeTag);
            
            foreach (TreeTag objHiddenTag in alHiddenTags)
            {
                foreach (TreeTag objTreeTag in alTreeTags)
                {
                    if (objTreeTag.Name == objHiddenTag.Name && objTreeTag.Value == objHiddenTag.Value)
                    {
                        result = true;
                        break;
                    }

                }
                if (result)
                    break;
            }
            return result;

        }

        /// <summary>
        /// Gets the attribute value based on the count. 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="Count"></param>
        /// <returns></returns>
        private static string GetAttrValue(System.Xml.XmlNode node, int Count)
        {
            System.Xml.XmlNamedNodeMap NamedNodeMap;
            NamedNodeMap = node.Attributes;
            if (NamedNodeMap != null)
                return NamedNodeMap.Item(Count).Value;
            return "";
        }

        #endregion

        /// <summary>
        /// Sorts the children of the specified tree node.
        /// </summary>
        static private void SortTreeChildren(NormalTreeNode TreeNode, TreeNodeComparer TreeNodeComparer)
        {
            if (TreeNode.Children != null)
            {
                // Children are sorted before recursing, so every level ends up ordered by the same
                // comparer.
                TreeNode.Children.Sort(TreeNodeComparer);
                foreach (TreeNode tn in TreeNode.Children)
                    SortTreeChildren((NormalTreeNode)tn, TreeNodeComparer);
            }
        }

        /// <summary>
        /// Removes the specified tree node and its children from the node dictionary.  This Should Prevent
        /// horrible errors.
        /// </summary>
        /// <param name="TreeNode">TreeNode Being Removed.</param>
        /// <param name="AllTreeNodes">Tree Node Dictionary</param>
        static private void RemoveTreeNodeAndChildren(NormalTreeNode TreeNode, Dictionary<int, TreeNodeWithParent> AllTreeNodes)
        {            
            // The node is removed before its children so a cycle back to it cannot be revisited
            // through the dictionary; missing keys are ignored by Remove.
            AllTreeNodes.Remove(TreeNode.ID);

            if (TreeNode.Children != null)
            {
                foreach (TreeNode tn in TreeNode.Children)
                    RemoveTreeNodeAndChildren((NormalTreeNode)tn, AllTreeNodes);
            }
        }

                         

        /// <summary>
        /// Applies the Window and Grille Preferences
        /// </summary>
        /// <param name="preferences">List of Preferences</param>
        /// <param name="windowOrWindowGroup">The Root Window/WindowGroup to Load Preferences On.</param>
        /// <param name="WindowPrefsUsed">Count of Window Preferences Used</param>
        /// <param name="GrillePrefsUsed">Count of Grille Preferences Used</param>
        /// <param name="UserType">UserType used for Grille Support</param>
        /// <param name="GrilleQuestionGroupOrder">GrilleQuestionGroupOrder, Used to not evaluate grilles in the QA Phase</param>
        /// <param name="IsRemote">Remote Mode is Used to Determine Grille Behavior..</param>
        /// <param name="setPreferenceForStacking">Take the quote's preferences when none are given</param>
        static internal void ApplyWindowAndGrillePreference(clsPreferencesList preferences, object windowOrWindowGroup,
                                                            ref int WindowPrefsUsed, ref int GrillePrefsUsed, ManufacturerMeasurementTypes UserType,
                                                            int GrilleQuestionGroupOrder, 
                                                            bool IsRemote,
                                                            bool setPreferenceForStacking)
        {
            // Objects that are neither windows nor window groups are ignored.
            if ((windowOrWindowGroup is AWindow))
            {
                DataAccessStatic.ApplyWindowAndGrillePreference(preferences, (AWindow)windowOrWindowGroup,
                                                                ref WindowPrefsUsed, ref GrillePrefsUsed, UserType, GrilleQuestionGroupOrder,
                                                                IsRemote,
                                                                setPreferenceForStacking);
            }
            else if ((windowOrWindowGroup is AWindowGroup))
            {
                DataAccessStatic.ApplyWindowAndGrillePreference(preferences, (AWindowGroup)windowOrWindowGroup,
                                                                ref WindowPrefsUsed, ref GrillePrefsUsed, UserType, GrilleQuestionGroupOrder,
                                                                IsRemote,
                                                                setPreferenceForStacking);
            }
        }

        static internal void ApplyWindowAndGrillePreference(clsPreferencesList preferences, AWindowGroup windowGroup,
                                                            ref int WindowPrefsUsed, ref int GrillePrefsUsed, ManufacturerMeasurementTypes UserType,
                                                            int GrilleQuestionGroupOrder, 
                                                            bool IsRemote,
                                                            bool setPreferenceForStacking)
        {
            //This logic gets the preferences list for the WindowSet level questions..List should be a list of preferences for all WindowSets, WE apply them Windowset by Windowset
            //as we pass them..
            clsPreferencesList oPrefs = preferences.GetByHeaderName("WindowSet Dimension");

            Answer oA = null;
            string sAV = null;
            float fAV = 0f;
            if (oPrefs != null)
            {
                foreach (Dimension  WindowGroupDimension in windowGroup.Dimensions)
                {
                    foreach (clsPreferences  oP in oPrefs)
                    {
                        // Hidden dimensions are never given a preference. Every matching
                        // preference is applied in turn with no break, so when several share a
                        // name the last one that yields an answer wins.
                        if (WindowGroupDimension.Visible && WindowGroupDimension.DisplayName.Trim().ToUpper() == oP.Name.Trim().ToUpper())
                        {
                            WindowGroupDimension.PreferredAnswer = oP.AnswerName;
                            WindowGroupDimension.PreferredAnswerValue = oP.AnswerValue;

                            if (WindowGroupDimension.GetPreferredAnswer(ref oA, ref sAV, ref fAV))
                            {
                                switch (WindowGroupDimension.QuestionType)
                                {
                                    case QuestionTypes.Numeric:
                                    case QuestionTypes.OpeningSize:
                                        windowGroup.TrackDimensionChange(WindowGroupDimension,(double)fAV, AnsweredBy.PreferenceSystem);
                                        WindowPrefsUsed++;
                                        break;
                                    case QuestionTypes.RibList:
                                    case QuestionTypes.GlazingList:
                                        windowGroup.TrackDimensionChange(WindowGroupDimension, oA, AnsweredBy.PreferenceSystem);
                                        WindowPrefsUsed++;
                                        break;
                                }
                                // AnsweredBy is set even for question types outside the switch,
                                // where no change is tracked and the counter is not raised.
                                WindowGroupDimension.AnsweredBy = AnsweredBy.PreferenceSystem;
                            }
                        }
                    }
                }
            }

            //Now that all Windows Sets "Questions" (not DLL questions since those will apply on Window Change 
            //which happens later)
            //Cycle over all Windowsets, building list and applying their windows.
            Answer oPrefAnswerTemp = null;
            string sPrefAnswerValueTemp = null;
            float fPrefAnswerValueTemp = 0f;
            foreach (AWindowset oWindowset in windowGroup.WindowSets)
            {
                if (oPrefs != null)
                {
                    foreach (Dimension WindowsetDimension in oWindowset.Dimensions)
                    {
                        foreach (clsPreferences oP in oPrefs)
                        {
                            if (WindowsetDimension.Visible && WindowsetDimension.DisplayName.Trim().ToUpper() == oP.Name.Trim().ToUpper())
                            {
                                WindowsetDimension.PreferredAnswer = oP.AnswerName;
                                WindowsetDimension.PreferredAnswerValue = oP.AnswerValue;

                                if (WindowsetDimension.GetPreferredAnswer(ref oPrefAnswerTemp, ref sPrefAnswerValueTemp, ref fPrefAnswerValueTemp))
                                {
                                    switch (WindowsetDimension.QuestionType)
                                    {
                                        case QuestionTypes.Numeric:
                                        case QuestionTypes.OpeningSize:
                                            oWindowset.TrackDimensionChange(WindowsetDimension,(double) fPrefAnswerValueTemp, AnsweredBy.PreferenceSystem);
                                            WindowPrefsUsed++;
                                            break;
                                        case QuestionTypes.RibList:
                                        case QuestionTypes.GlazingList:
                                            oWindowset.TrackDimensionChange(WindowsetDimension, oPrefAnswerTemp, AnsweredBy.PreferenceSystem);
                                            WindowPrefsUsed++;
                                            break;
                                    }
                                    WindowsetDimension.AnsweredBy = AnsweredBy.PreferenceSystem;
                                }
                            }
                        }
                    }
                }


                foreach (AWindow oWindow in oWindowset.Windows)
                {
                    // Each window is drawn before its preferences are applied; window set
                    // dimensions set just above are applied first so the window sees them.
                    oWindow.DrawMe();
                    ApplyWindowAndGrillePreference(preferences, oWindow, ref WindowPrefsUsed, 
                                                   ref GrillePrefsUsed, UserType, GrilleQuestionGroupOrder,
                                                   IsRemote, setPreferenceForStacking);
                }
            }
        }

        internal static void ApplyWindowAndGrillePreference(clsPreferencesList preferences, AWindow oWindow,
                                                            ref int WindowPrefsUsed, ref int GrillePrefsUsed, ManufacturerMeasurementTypes UserType,
                                                            int GrilleQuestionGroupOrder, 
                                                            bool IsRemote,
                                                            bool setPreferenceForStacking)
        {
            // Zero means no grille question group order was given; int.MaxValue puts every window
            // question group in the first pass, so the second pass below applies nothing.
            if (GrilleQuestionGroupOrder == 0)
                GrilleQuestionGroupOrder = int.MaxValue;

            //Window and WindowGroup Dimension Preferences Applied 
            DataAccessStatic.ApplyPreferencesHelper(preferences, oWindow, ref WindowPrefsUsed, int.MinValue, GrilleQuestionGroupOrder, setPreferenceForStacking);

            // Grilles are applied between the two passes so later question groups see the grille
            // state the preferences produced.
            DataAccessStatic.ApplyGrillePreferences(preferences, oWindow, ref GrillePrefsUsed, IsRemote, UserType);

            DataAccessStatic.ApplyPreferencesHelper(preferences, oWindow, ref WindowPrefsUsed, GrilleQuestionGroupOrder, int.MaxValue, setPreferenceForStacking);
        }

        /// <summary>
        /// Iterates the preferences and applies the  window level preferences and windowgroup level preferences
        /// </summary>
        /// <param name="preferences">List of Preferences as List Item objects</param>
        /// <param name="window"></param>
        /// <param name="WindowPrefsUsed">Count of preferences used for window level</param>
        /// <param name="iGreaterThanValue">Minimum Group Number to Apply Prefs For</param>
        /// <param name="iLessThanValue">Maximum Group Number to Apply Prefs For</param>
        private static void ApplyPreferencesHelper(clsPreferencesList preferences, AWindow window, 
                                                   ref int WindowPrefsUsed, int iGreaterThanValue, int iLessThanValue, bool setPreferenceForStacking)
        {
            //if this is an option window, take the structural preferences from the parent
            if (((preferences == null) || (preferences.Count == 0)) && (setPreferenceForStacking) && (window.ParentWindowset != null) && (window.ParentWindowset.ParentWindowGroup != null)) 
            {
               ZALDETIA.CommonLibrary.Quotation.clsQuotation parentQuote = window.ParentWindowset.ParentWindowGroup.Quote;
               if (parentQuote != null) {
                  preferences = parentQuote.ConfiguratorPreferences;
               }
            }

            if (((preferences != null) && (preferences.Count > 0)) && (window.ParentWindowset != null))
            {
                //We only apply to just the groups who's Group Number is < iLessThanValue and > iGreaterThanValue...
                foreach (QuestionGroup oQGroup in window.QuestionGroups)
                {
                    // Both bounds are exclusive, so int.MinValue and int.MaxValue as bounds admit
                    // every order except those two values themselves.
                    if (oQGroup.GroupOrder > iGreaterThanValue && oQGroup.GroupOrder < iLessThanValue) {
                        foreach (Question WindowQuestion in oQGroup.Questions)//window questions are all layout questions so that doesn't need to be filtered
                        {
                            foreach (clsPreferences oP in preferences)
                            {
                                if (oP.GroupNameMatches(window.ParentWindowset.GroupName) && WindowQuestion.DisplayName.Trim().ToUpper() == oP.Name.Trim().ToUpper())
                                {
                                    WindowQuestion.PreferredAnswer = oP.AnswerName;
                                    WindowQuestion.PreferredAnswerValue = oP.AnswerValue;

                                    Answer oA;
                                    string sV;
                                    float fV;
                                    if (WindowQuestion.GetPreferredAnswer(out oA, out sV, out fV))
                                    {
                                        switch (WindowQuestion.QuestionType)
                                        {
                                            case QuestionTypes.Numeric:
                                                window.TrackQuestionChange(WindowQuestion, fV, AnsweredBy.PreferenceSystem);
                                                WindowPrefsUsed++;
                                                break;
                                            case QuestionTypes.OpeningSize:
                                                window.TrackQuestionChange(WindowQuestion, sV, AnsweredBy.PreferenceSystem);
                                                WindowPrefsUsed++;
                                                break;
                                            case QuestionTypes.RibList:
                                            case QuestionTypes.GlazingList:
                                                window.TrackQuestionChange(WindowQuestion, oA, AnsweredBy.PreferenceSystem);
                                                WindowPrefsUsed++;
                                                break;
                                        }
                                        WindowQuestion.AnsweredBy = AnsweredBy.PreferenceSystem;
                                        // Only the first matching preference that yields an answer
                                        // is used for a question; later matches are ignored.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Sub units are passed as object, so the dispatcher sends windows and window groups
            // down the matching overload and skips anything else.
            foreach (object objTree in window.SubUnits)
                DataAccessStatic.ApplyPreferencesHelper(preferences, objTree, ref WindowPrefsUsed, iGreaterThanValue, iLessThanValue, setPreferenceForStacking);           

        }

        /// <summary>
        /// Iterates the preferences and applies the  window level preferences and windowgroup level preferences
        /// </summary>
        /// <param name="preferences">List of Preferences as List Item objects</param>
        /// <param name="windowGroup"></param>
        /// <param name="WindowPrefsUsed">Count of preferences used for window level</param>
        /// <param name="iGreaterThanValue">Minimum Group Number to Apply Prefs For</param>
        /// <param name="iLessThanValue">Maximum Group Number to Apply Prefs For</param>
        private static void ApplyPreferencesHelper(clsPreferencesList preferences, AWindowGroup windowGroup, 
                                                   ref int WindowPrefsUsed, int iGreaterThanValue, int iLessThanValue, bool setPreferenceForStacking)
        {
            // This list holds preferences for every window set; each dimension is matched by its
            // display name, trimmed and compared case-insensitively.
            clsPreferencesList oPrefs = preferences.GetByHeaderName("WindowSet Dimension");
            if ((oPrefs != null) && (oPrefs.Count > 0))
            {
                //Now that all Windows Sets "Questions" (not DLL questions since those will apply on Window Change 
                //which happens later)
                //Cycle over all Windowsets, building list and applying their windows.

                // the DLL questions on the window group are not processed here..
                Answer oPrefAnswerTemp = null;
                string sPrefAnswerValueTemp = null;
                float fPrefAnswerValueTemp = 0f;
                foreach (Dimension WindowGroupDimension in windowGroup.Dimensions)
                {   
                    foreach (clsPreferences oP in oPrefs)
                    {
                        if (WindowGroupDimension.Visible && WindowGroupDimension.DisplayName.Trim().ToUpper() == oP.Name.Trim().ToUpper())
                        {
                            WindowGroupDimension.PreferredAnswer = oP.AnswerName;
                            WindowGroupDimension.PreferredAnswerValue = oP.AnswerValue;

                            if (WindowGroupDimension.GetPreferredAnswer(ref oPrefAnswerTemp, ref sPrefAnswerValueTemp, ref fPrefAnswerValueTemp))
                            {
                                switch (WindowGroupDimension.QuestionType)
                                {
                                    case QuestionTypes.Numeric:
                                    case QuestionTypes.OpeningSize:
                                        windowGroup.TrackDimensionChange(WindowGroupDimension, (double) fPrefAnswerValueTemp, AnsweredBy.PreferenceSystem);
                                        WindowPrefsUsed++;
                                        break;
                                    case QuestionTypes.RibList:
                                    case QuestionTypes.GlazingList:
                                        windowGroup.TrackDimensionChange(WindowGroupDimension, oPrefAnswerTemp, AnsweredBy.PreferenceSystem);
                                        WindowPrefsUsed++;
                                        break;
                                }
                                WindowGroupDimension.AnsweredBy = AnsweredBy.PreferenceSystem;
                            }
                        }
                    }
                }
            }
                            
            // The same header is fetched again; window set dimensions are only processed when that
            // header is present, while windows under this group are always visited.
            oPrefs = preferences.GetByHeaderName("WindowSet Dimension");
            if (preferences != null)
            {
                Answer oPrefAnswerTemp = null;
                string sPrefAnswerValueTemp = null;
                float fPrefAnswerValueTemp = 0f;
                //Cycle over all Windowsets, building list and applying their windows.
                foreach (AWindowset oWindowset in windowGroup.WindowSets)
                {
                    if (oPrefs != null)
                    foreach (Dimension WindowsetDimension in oWindowset.Dimensions)
                    {
                        foreach (clsPreferences oP in oPrefs)
                        {
                            if (WindowsetDimension.Visible && WindowsetDimension.DisplayName.Trim().ToUpper() == oP.Name.Trim().ToUpper())
                            {
                                WindowsetDimension.PreferredAnswer = oP.AnswerName;
                                WindowsetDimension.PreferredAnswerValue = oP.AnswerValue;

                                if (WindowsetDimension.GetPreferredAnswer(ref oPrefAnswerTemp, ref sPrefAnswerValueTemp, ref fPrefAnswerValueTemp))
                                {
                                    switch (WindowsetDimension.QuestionType)
                                    {
                                        case QuestionTypes.Numeric:
                                        case QuestionTypes.OpeningSize:
                                            oWindowset.TrackDimensionChange(WindowsetDimension,(double) fPrefAnswerValueTemp, AnsweredBy.PreferenceSystem);
                                            WindowPrefsUsed++;
                                            break;
                                        case QuestionTypes.RibList:
                                        case QuestionTypes.GlazingList:
                                            oWindowset.TrackDimensionChange(WindowsetDimension, oPrefAnswerTemp, AnsweredBy.PreferenceSystem);
                                            WindowPrefsUsed++;
                                            break;
                                    }
                                    WindowsetDimension.AnsweredBy = AnsweredBy.PreferenceSystem;
                                }
                            }
                        }
                    }
                    

                    // cycle over all the windows and set preferences on the wrappinng questions
                    foreach (AWindow oWindow in oWindowset.Windows)
                    {
                        // The window is drawn before its preferences are applied, in the same
                        // order as the grille path above.
                        oWindow.DrawMe();
                        ApplyPreferencesHelper(preferences, oWindow, ref WindowPrefsUsed, iGreaterThanValue, iLessThanValue, setPreferenceForStacking);
                    }
                }
            }
        }

        internal static void ApplyPreferencesHelper(clsPreferencesList preferences, object windowOrWindowGroup,
                                                    ref int WindowPrefsUsed, int iGreaterThanValue, int iLessThanValue, bool setPreferenceForStacking) 
        {
            if ((windowOrWindowGroup is AWindow))
            {
                DataAccessStatic.ApplyPreferencesHelper(preferences, (AWindow)windowOrWindowGroup, 
                                                        ref WindowPrefsUsed, iGreaterThanValue, iLessThanValue, setPreferenceForStacking);
            }
            else if ((windowOrWindowGroup is AWindowGroup))
            {
                DataAccessStatic.ApplyPreferencesHelper(preferences, (AWindowGroup)windowOrWindowGroup, 
                                                        ref WindowPrefsUsed, iGreaterThanValue, iLessThanValue, setPreferenceForStacking);
            }
        }

        internal static void ApplyGrillePreferences(clsPreferencesList preferences, AWindow oW, 
                                                    ref int GrillePrefsUsed, bool IsRemote,
                                                    ManufacturerMeasurementTypes UserType)
        {
            // Nothing is done without preferences or without a parent window set, since every
            // match needs its group name.
            if ((preferences != null) && (oW.ParentWindowset != null))
            {
                // In local mode a window with no grille app has its grille steps built first, so
                // the grille app list can be matched.
                if (!IsRemote && oW.Grilleapp == null)
                {
                    oW.GrilleEngine.SetupSteps();
                    oW.GrilleEngine.ApplyGrilles();
                }

                // Try applying toplevel grilles
                foreach (clsPreferences oP in preferences)
                {
                    // With translation on, names are compared against the untranslated text;
                    // otherwise an exact match on "Grille Type" is needed.
                    if ((QuotingPreferences.CheckForTranslation ? oP.NameMatchesUntranslated("Grille Type") : oP.Name == "Grille Type") &&
                        oP.GroupNameMatches(oW.ParentWindowset.GroupName))
                    {
                        foreach (AGrilleApp gApp in oW.AllGrilleApps)
                        {
                            // Every grille app whose name matches either answer name or answer
                            // value is applied and counted, with no break; the last applied one
                            // remains.
                            if (gApp.DisplayName.Trim().ToUpper() == oP.AnswerName.Trim().ToUpper() || gApp.DisplayName.Trim().ToUpper() == oP.AnswerValue.Trim().ToUpper())
                            {                                
                                oW.GrilleEngine.ApplyGrilleAppToWindow(oW, gApp);
                                GrillePrefsUsed++;
                            }
                        }
                    }
                }

                // Try applying grille questions
                if (oW.Grilleapp != null && oW.Grilleapp.DisplayName != "None")
                {
                    foreach (clsPreferences oP in preferences)
                    {
                        if (oP.GroupNameMatches(oW.ParentWindowset.GroupName))
                        {
                            for (int GrilleAppQIndex = 0; GrilleAppQIndex < oW.Grilleapp.Questions.Count; GrilleAppQIndex++)
                            {
                                Question gAppQ = oW.Grilleapp.Questions[GrilleAppQIndex];
                                // Question names are compared exactly here, unlike the trimmed,
                                // case-insensitive match used for window questions.
                                if (oP.Name == gAppQ.DisplayName)
                                {
                                    gAppQ.PreferredAnswer = oP.AnswerName;
                                    gAppQ.PreferredAnswerValue = oP.AnswerValue;

                                    oW.SetGrilleQuestionToAnswer(gAppQ,oP.AnswerName,true,true,AnsweredBy.PreferenceSystem);

                                    //we found our answer, stop setting values...
                                    break;
                                }
                            }
                        }
                    }
                }

                // Try applying toplevel grille pattern ONLY if it has not already been applied from a cut sheet
                if (oW.Grilleapp != null && oW.Grilleapp.DisplayName != "None")
                {
                    foreach (clsPreferences oP in preferences)
                    {
                        if ((QuotingPreferences.CheckForTranslation ? oP.NameMatchesUntranslated("Grille Pattern") : oP.Name == "Grille Pattern") &&
                            oP.GroupNameMatches(oW.ParentWindowset.GroupName))
                        {
                            foreach (AGrillePattern gPattern in oW.AllGrillePatterns)
                            {
                                if (gPattern.DisplayName == oP.AnswerName || gPattern.DisplayName == oP.AnswerValue)
                                {
                                    oW.GrilleEngine.ApplyGrillePatternToWindow(oW, gPattern);
                                    oW.GrillePatternAnsweredBy = AnsweredBy.PreferenceSystem;
                                    break;
                                }
                            }
                            // Only the first "Grille Pattern" preference for the group is used,
                            // whether or not a pattern matched.
                            break;
                        }
                    }
                }

                // Try applying grille pattern questions..check if == "None" In the System State..
                if (oW.Grilleapp != null && oW.Grillepattern != null && (oW.Grilleapp.DisplayName != "None" && oW.Grillepattern.DisplayName != "None"))
                {
                    foreach (clsPreferences oP in preferences)
                    {
                        if (oP.GroupNameMatches(oW.ParentWindowset.GroupName))
                        {
                            for (int GrillePatternQIndex = 0; GrillePatternQIndex < oW.Grillepattern.Questions.Count; GrillePatternQIndex++)
                            {
                                Question gPatternQ = oW.Grillepattern.Questions[GrillePatternQIndex];
                                if (oP.Name == gPatternQ.DisplayName)
                                {
                                    gPatternQ.PreferredAnswer = oP.AnswerName;
                                    gPatternQ.PreferredAnswerValue = oP.AnswerValue;

                                    // The layout is re-applied only when the answer was set.
                                    if (oW.SetGrilleQuestionToAnswer(gPatternQ, oP.AnswerName, false, true, AnsweredBy.PreferenceSystem))
                                    {
                                        oW.Grillepattern.ApplyLayout();
                                    }

                                    //we found our answer, stop settting values...
                                    break;
                                }
                            }
                        }
                    }
                }

                //counteract any degenerate key actions
                if (oW.GrilleEngine != null)
                {
                    // Grille steps are rebuilt and reapplied at the end so the window reflects all
                    // grille answers set above.
                    oW.GrilleEngine.SetupSteps();
                    oW.GrilleEngine.ApplyGrilles();
                }
            }
        }

        /// <summary>
        /// Applies the wrap preferences that were specified in the preference file
        /// </summary>
        /// <param name="preferences"></param>
        /// <param name="oMWG"></param>
        /// <param name="WrapPrefsUsed"></param>
        internal static void ApplyWrapPreferences(clsPreferencesList preferences, AMullWindowGroup oMWG, 
                                                  ref int WrapPrefsUsed)
        {
            if (preferences != null && preferences.Count > 0)
            {
                foreach (QuestionGroup oQuestionGroup in oMWG.WrappingDLL.QuestionGroups)
                {
                    foreach (Question wrapping in oQuestionGroup.Questions)
                    {
                        foreach (clsPreferences oP in preferences)
                        {
                            if (oP.GroupNameMatches(oMWG.CommonDLL.GroupName) &&
                                wrapping.DisplayName.Trim().ToUpper() == oP.Name.Trim().ToUpper())
                            {
                                wrapping.PreferredAnswer = oP.AnswerName;
                                wrapping.PreferredAnswerValue = oP.AnswerValue;

                                Answer oA;
                                string sV;
                                float fV;

                                if (wrapping.GetPreferredAnswer(out oA, out sV, out fV))
                                {
                                    switch (wrapping.QuestionType)
                                    {
                                        case QuestionTypes.Numeric:
                                            oMWG.WrappingDLL.TrackQuestionChange(wrapping, fV, AnsweredBy.PreferenceSystem);
                                            WrapPrefsUsed++;
                                            break;
                                        case QuestionTypes.OpeningSize:
                                            oMWG.WrappingDLL.TrackQuestionChange(wrapping, sV, AnsweredBy.PreferenceSystem);
                                            WrapPrefsUsed++;
                                            break;
                                        case QuestionTypes.RibList:
                                        case QuestionTypes.GlazingList:
                                            oMWG.WrappingDLL.TrackQuestionChange(wrapping, oA, AnsweredBy.PreferenceSystem);
                                            WrapPrefsUsed++;
                                            break;
                                    }
                                }

                                // The first preference whose group and name match ends the search
                                // for this question, even if it gave no answer.
                                break;
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Updates the preference of the given group and question, or adds a new one when none exists.
        /// </summary>
        /// <param name="preferences"></param>
        /// <param name="BrandID"></param>
        /// <param name="GroupBackendName"></param>
        /// <param name="GroupName"></param>
        /// <param name="HeaderName"></param>
        /// <param name="QuestionName"></param>
        /// <param name="AnswerName"></param>
        /// <param name="AnswerValue"></param>
        static internal void UpdatePreference(ZALDETIA.CommonLibrary.Preferences.clsPreferencesList preferences, 
                                              int BrandID, string GroupBackendName, string GroupName,
                                              string HeaderName, string QuestionName, 
                                              string AnswerName, string AnswerValue)
        {
            // Matches on group display name and question name only, exact and case sensitive;
            // brand and header are used only when a new entry is added.
            bool sentinal = false;
            foreach (clsPreferences updatePref in preferences)
            {
                if (updatePref.GroupName.Equals(GroupName) && updatePref.Name.Equals(QuestionName))
                {
                    updatePref.AnswerName = AnswerName;
                    updatePref.OverrideQuestionAnswerName = AnswerName;
                    updatePref.AnswerValue = AnswerValue;
                    sentinal = true;
                    break;
                }
            }

            if (!sentinal)
            {
                ZALDETIA.CommonLibrary.Preferences.clsPreferences callSitePref = new clsPreferences();
                callSitePref.AnswerName= AnswerName;
                callSitePref.OverrideQuestionAnswerName = AnswerName;
                callSitePref.AnswerValue = AnswerValue;
                callSitePref.BackendGroupName = GroupBackendName;
                callSitePref.HeaderName = HeaderName;
                callSitePref.BrandID = BrandID;
                callSitePref.GroupName = GroupName;
                callSitePref.Name = QuestionName;
                preferences.Add(callSitePref);
            }
        }

        /// <summary>
        /// Loads a windowset's default answers from the injected question set
        /// </summary>
        /// <param name="oWindowset"></param>
        /// <param name="appConfig"></param>
        static internal void LoadWindowsetPKGeneratedQA(AWindowset oWindowset, ParadigmPlusAppConfig appConfig)
        {
            // The resource name is looked up in the assembly that defines the object's runtime
            // type, so each derived class supplies its own Injected.bin.
            Stream fs = ExtractResource("Injected.bin", Assembly.GetAssembly(oWindowset.GetType()));
            if (fs != null)
            {
                WindowSetDataWrapper wsdw = new WindowSetDataWrapper();
                // When the resource exists, loaded data replaces the object's dimensions and
                // questions; when it is missing the object falls back to its database objects
                // instead.
                wsdw.LoadBinarySerialization(fs, null);
                oWindowset.Dimensions = wsdw.Dimensions;
                oWindowset.LayoutQuestions = wsdw.Questions;
                oWindowset.SystemSettings = wsdw.SystemSettings;
                if (oWindowset.SystemSettings == null)
                {
                    oWindowset.SystemSettings = new SystemSettingList();
                }
                // Defaults use the window set's own config; the appConfig argument is not read.
                SetDefaultAnswer(oWindowset.LayoutQuestions, oWindowset.ParadigmPlusAppConfig);
            }
            else
            {
                oWindowset.SystemSettings = new SystemSettingList();
                oWindowset.InitDatabaseObjects();
            }
        }

        /// <summary>
        /// Loads a wrapping's default answers from the injected question set
        /// </summary>
        /// <param name="wrapping"></param>
        /// <param name="appConfig"></param>
        static internal void LoadWrappingPKGeneratedQA(AVSAWrapping wrapping, ParadigmPlusAppConfig appConfig)
        {
            Stream fs = ExtractResource("Injected.bin", Assembly.GetAssembly(wrapping.GetType()));
            if (fs != null)
            {
                WrappingDataWrapper wdw = new WrappingDataWrapper();
                wdw.LoadBinarySerialization(fs, null);
                
                // A resource with no question groups still leaves an empty list so later loops do
                // not meet null.
                wrapping.QuestionGroups = wdw.Questions;
                if (wrapping.QuestionGroups == null)
                {
                    wrapping.QuestionGroups = new QuestionGroupList();
                }
                SetDefaultAnswer(wrapping.QuestionGroups, wrapping.ParadigmPlusAppConfigTyped);
            }
            else
            {
                wrapping.QuestionGroups = new QuestionGroupList();
                wrapping.InitDatabaseObjects();
            }
        }

        /// <summary>
        /// Loads a windowgroups's default answers from the injected question set
        /// </summary>
        /// <param name="windowGroup"></param>
        static internal void LoadWindowGroupPKGeneratedQA(AWindowGroup windowGroup)
        {
            Stream fs = ExtractResource("Injected.bin", Assembly.GetAssembly(windowGroup.GetType()));
            if (fs != null)
            {
                WindowGroupDataWrapper wgdw = new WindowGroupDataWrapper();
                wgdw.LoadBinarySerialization(fs, null);
                windowGroup.Dimensions = wgdw.Dimensions;
            }
            else
            {
                windowGroup.InitDatabaseObjects();
            }
        }

        /// <summary>
        /// Loads a window's default answers from the injected question set
        /// </summary>
        /// <param name="window"></param>
        /// <param name="appConfig"></param>
        static internal void LoadWindowPKGeneratedQA(AWindow window, ParadigmPlusAppConfig appConfig)
        {
            Stream fs = ExtractResource("Injected.bin", Assembly.GetAssembly(window.GetType()));
            if (fs != null)
            {
                WindowDataWrapper wdw = new WindowDataWrapper();
                wdw.LoadBinarySerialization(fs, null);

                window.Dimensions = wdw.Dimensions;
                window.QuestionGroups = wdw.Questions;
                window.ObjectType = wdw.ObjectType;
                window.WrapID = wdw.WrapID;
                window.SystemSettings = wdw.SystemSettings;
                window.DetachedAnswers = wdw.DetachedAnswers;

                window.WrappingQAGroup = wdw.WrappingQAGroup;
                if (window.SystemSettings == null)
                {
                    window.SystemSettings = new SystemSettingList();
                }
                SetDefaultAnswer(window.QuestionGroups, window.ParadigmPlusAppConfig);
            }
            else
            {
                window.SystemSettings = new SystemSettingList();
                window.InitDatabaseObjects();
            }
        }

        /// <summary>
        /// This function takes a filename and returns a stream that can be read into binary serialization.
        /// It also takes an assembly reference so that the reference to exacting the resources works properly.
        /// It is really annoying that EmbeddedResource can only be extracted from the assemlby thats referrenced.
        /// </summary>
        /// <param name="filename">Filename of Object in the Resources</param>
        /// <param name="assembly">Assembly holding the resource</param>
        /// <returns>Stream Object that can be deserialized reliably.</returns>
        static internal Stream ExtractResource(string filename, Assembly assembly)
        {
            // Returns null when the assembly has no resource of that name; callers treat null as
            // the cue to load from the database.
            return assembly.GetManifestResourceStream(filename);
        }

    }
}

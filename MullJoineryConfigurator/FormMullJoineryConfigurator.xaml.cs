using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CustomUIFramework.Modularity;
using ZALDETIA.Controls.RenderControl;
using ZALDETIA.Controls.RenderControl.Primes;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.DECGraphic.CustomUI;
using ZALDETIA.ParadigmPlus.DECGraphic.CustomUIEvents;
using GalvaBex.MullJoineryConfigurator.Resources;

namespace GalvaBex.MullJoineryConfigurator
{
    /// <summary>
    /// Form to configure mull joinery of a window group.
    /// </summary>
    public partial class FormMullJoineryConfigurator : WPFWindowWrapper
    {
        #region Constructors

        public FormMullJoineryConfigurator()
        {
            // This must run before the other constructor touches renderControl or the buttons,
            // which XAML creates.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="customMullParameters">Parameters required by this module to work from the configurator.</param>
        /// <param name="customModule">This module which will be needed in order to refresh the configurator drawing.</param>
        public FormMullJoineryConfigurator(CustomMullRegionParameters customMullParameters, IModule customModule) : this()
        {
            if (customMullParameters != null)
            {
                oMullRegionParameters = customMullParameters;

                // Set the icon
                base.SetIconFromWinFormsIcon(customMullParameters.Configuration.FormIcon);
                if (customMullParameters.ParentForm != null)
                {
                    base.Title = customMullParameters.ParentForm.Title;
                }                

                WindowGroup = customMullParameters.WindowGroup;
                CustomModule = customModule;
            }

            // Wire up the selection event before subscribing to the backgorund redraw event
            renderControl.OnSelectedImages += renderControl_OnSelectedImages;
            // The drawing colours come from the configurator's app config, so customMullParameters
            // is dereferenced here even outside the null check above.
            renderControl.HotColor = customMullParameters.ConfigAppObject.AppConfig.NonConfiguratorDrawingHighlightColor;
            renderControl.WindowFillInnerColor = customMullParameters.ConfigAppObject.AppConfig.DrawingWindowFillInnerColor;
            renderControl.WindowFillOuterColor = customMullParameters.ConfigAppObject.AppConfig.DrawingWindowFillOuterColor;
            renderControl.WindowFillOption = customMullParameters.ConfigAppObject.AppConfig.DrawingWindowFillOption;
            renderControl.FallbackBackgroundColor = customMullParameters.ConfigAppObject.AppConfig.DrawingBackgroundColor;
            renderControl.LineColorInsteadOfWhite = customMullParameters.ConfigAppObject.AppConfig.DrawingLineColorInsteadOfWhite;
            renderControl.SkipDuplicateCustomBackgroundSettings = true;

            // Turn off buttons as needed
            btnJoin.IsEnabled = false;

            // Set rendering styles
            SetStyles();
        }

        private void SetStyles()
        {
            //Labels
            lblSelectLoc.Style = UIHelper.GetStyle(StyleTarget.Label, "Label", oMullRegionParameters.ParentStyles);

            //Buttons
            btnFinish.Style = UIHelper.GetStyle(StyleTarget.Button, "Finish", oMullRegionParameters.ParentStyles);
            btnJoin.Style = UIHelper.GetStyle(StyleTarget.Button, "Finish", oMullRegionParameters.ParentStyles);
        }

        #endregion

        #region Properties

        /// <summary>
        /// List of mulling sites. It is basically a cached copy of mulling sites.
        /// </summary>
        private MullingSiteList MullingSites
        {
            get
            {
                // This is created lazily so that a selection lookup before the first redraw
                // searches an empty list rather than a null one.
                if (m_lSites == null)
                {
                    m_lSites = new MullingSiteList();
                }
                return m_lSites;
            }
            set { m_lSites = value; }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Constant containing the name of the question under "__FlangedMulls" option
        /// that tracks the intersections at which a mulling exists.
        /// </summary>
        private const string JOIN_AT_INTERSECTION_QUESTION_NAME = "Join at Intersections";

        /// <summary>
        /// Delimiter between the intersection's position and its orientation within an intersection ID
        /// </summary>
        private const string INTERSECTION_ID_DELIMITER = "::";

        /// <summary>
        /// Delimiter between intersection ids
        /// </summary>
        private const string INTERSECTION_DELIMITER = "||";

        /// <summary>
        /// Set to true if we're loaded.  Used to prevent multiple draws.
        /// </summary>
        private bool m_LoadedOnce = false;

        /// <summary>
        /// Private member containing the list of mulling sites shown on the sill
        /// </summary>
        private MullingSiteList m_lSites = null;

        /// <summary>
        /// Indicates if multiple joins are allowed in the selection.
        /// </summary>
        private bool m_bAllowMultipleJoins = true;

        /// <summary>
        /// Article on which the custom mull config is being rendered.
        /// </summary>
        private AWindowGroup WindowGroup;

        /// <summary>
        /// The current custom module that's being acted upon. Needed to properly fire the custom module refresh event
        /// after saving so we can see the present and updated joined mulls.
        /// </summary>
        private IModule CustomModule;

        /// <summary>
        /// Current parameter set that we're working with.
        /// </summary>
        private CustomMullRegionParameters oMullRegionParameters;

        #endregion

        #region Intialization

        /// <summary>
        /// Draws all of the windows, mulls and mullingsites on the render control.
        /// </summary>
        public void Redraw()
        {
            // Populate the render control
            PrimeContainerList lDrawing;
            // The sites are rebuilt on every redraw, so old selection IDs no longer match; they
            // are cleared just below.
            GetDrawingDetails(out lDrawing);

            // Set up the container for the render control
            renderControl.SelectedImageIDs.Clear();
            renderControl.HideDimensions = true;
            renderControl.PrimeContainers = lDrawing;

            // And do the redraw now
            renderControl.Redraw();

            // Refresh the control to make it repaint
            renderControl.Refresh();
        }

        /// <summary>
        /// This function creates a drawing of the window group to draw on the renderControl.
        /// </summary>
        /// <param name="lDrawing">Output list, containing primes of the required drawing.</param>
        private void GetDrawingDetails(out PrimeContainerList lDrawing)
        {
            lDrawing = new PrimeContainerList();

            // Build the mulling sites of the window group.
            MullingSites = BuildMullSites();

            // The sites are added before the windows and mulls. Those are added as non-selectable
            // clones, so only the sites can be picked.
            lDrawing.AddRange(MullingSites.GetPrimeContainers(false, oMullRegionParameters.ConfigAppObject.AppConfig));

            // Add all the windows.
            foreach (AWindowset oWindowset in WindowGroup.WindowSets)
            {
                foreach (AWindow oWindow in oWindowset.Windows)
                {
                    // Add the attached primecontainer set...
                    foreach (PrimeContainer oPrime in oWindow.GetPrimeContainers())
                    {
                        // Clone it off...
                        PrimeContainer oClonedClosePrime = oPrime.SmartClone();
                        // This changes the clone so that the window's own prime keeps its
                        // Selectable flag.
                        oClonedClosePrime.Selectable = false;
                        lDrawing.Add(oClonedClosePrime);
                    }
                }
            }

            // Add all the mulls.
            foreach (Mull oMull in WindowGroup.mulls)
            {
                // Clone it off...
                PrimeContainer oClonedPrime = oMull.oPC.SmartClone();
                oClonedPrime.Selectable = false;
                lDrawing.Add(oClonedPrime);
            }
        }

        /// <summary>
        /// Builds the mulling sites.
        /// </summary>
        /// <returns>Returns the mulling site list.</returns>
        private MullingSiteList BuildMullSites()
        {
            // One site is created per mull, so the capacity is the mull count.
            MullingSiteList lSites = new MullingSiteList(WindowGroup.mulls.Count);

            // Build our parameters to get back the correct mull site geometry.
            GenerateMullingSitesParameters parameters = new GenerateMullingSitesParameters(WindowGroup);
            // This fills parameters, including SiteThickness, which sizes every site below.
            WindowGroup.LibraryObject.GetMullingSiteSettings(parameters);

            MullIntersectionList lMullIntersections = GetMullIntersections();

            // Now loop through all the mulls.
            foreach (Mull oMull in WindowGroup.mulls)
            {
                float rectLeft = 0f;
                float rectTop = 0f;
                float rectWidth = 0f;
                float rectHeight = 0f;
                float startAdjustment = 0f;
                float endAdjustment = 0f;
                bool bStartsAtIntersection = false;
                bool bEndsAtIntersection = false;

                // Does our mull either start or end at an intersection?
                DoesMullStartEndAtIntersection(oMull, lMullIntersections, out bStartsAtIntersection, out bEndsAtIntersection, out startAdjustment, out endAdjustment);

                switch (oMull.MullOrientation)
                {
                    case MullOrientations.Vertical:
                        // We want to add the site thickness width-wise to the site, because we want to always be contained within
                        // this container.
                        rectWidth = parameters.SiteThickness;
                        rectHeight = oMull.Height;
                        // This centres the site across the mull. For example, with StartX 100,
                        // Value 4 and thickness 10, the site spans 97 to 107, centred on 102.
                        rectLeft = oMull.StartX + (oMull.Value / 2) - (rectWidth / 2);
                        rectTop = oMull.StartY;

                        // Check our end points for joined mull intersections if present modify our top and height accordingly
                        if (bEndsAtIntersection)
                        {
                            // The bottom end moves by half the crossing thickness less half the
                            // site thickness. With endAdjustment 6 and thickness 10, the height
                            // changes by 3 - 5 = -2.
                            rectHeight = rectHeight + (endAdjustment / 2) - (parameters.SiteThickness / 2);
                        }
                        if (bStartsAtIntersection)
                        {
                            // The top and the height change by equal and opposite amounts, so the
                            // bottom edge stays put. With top 200, adjustment 6 and thickness 10,
                            // the top becomes 202 and the height loses 2.
                            rectTop = rectTop - (startAdjustment / 2) + (parameters.SiteThickness / 2);
                            rectHeight = rectHeight + (startAdjustment / 2) - (parameters.SiteThickness / 2);
                        }
                        break;
                    case MullOrientations.Horizontal:
                        // We want to add the site thickness to the height-wise to the site for the same reason as above.
                        rectWidth = oMull.Width;
                        rectHeight = parameters.SiteThickness;
                        rectLeft = oMull.StartX;
                        rectTop = oMull.StartY + (oMull.Value / 2) - (rectHeight / 2);

                        // Check our end points for joined mull intersections if present modify our left and width accordingly
                        if (bEndsAtIntersection)
                        {
                            // This is the same end rule as the vertical case, applied along X.
                            rectWidth = rectWidth + (endAdjustment / 2) - (parameters.SiteThickness / 2);
                        }
                        if (bStartsAtIntersection)
                        {
                            // Left and width shift together so that the right edge stays fixed.
                            rectLeft = rectLeft - (startAdjustment / 2) + (parameters.SiteThickness / 2);
                            rectWidth = rectWidth + (startAdjustment / 2) - (parameters.SiteThickness / 2);
                        }
                        break;
                }

                ZALDETIARectangleF oRect = new ZALDETIARectangleF(rectLeft, rectTop, rectWidth, rectHeight);
                // Horizontal mulls get the Bottom side and vertical mulls get Left. No windowset
                // is passed because the site belongs to a mull, not to a window.
                MullJoinerySite oSite = new MullJoinerySite(oMull.MullOrientation == MullOrientations.Horizontal ? MullingSides.Bottom : MullingSides.Left, null, oRect);
                // Selection lookup uses this link to map a picked site back to its mull.
                oSite.SourceMull = oMull;
                lSites.Add(oSite);
            }

            return lSites;
        }

        #endregion

        #region Selection Logic


        /// <summary>
        /// This function determines the MullingSites and Mulls within the window group that correspond to 
        /// the primes selected on the renderControl.
        /// </summary>
        /// <param name="lSelectedSites">List of MullingSites selected.</param>
        /// <param name="lSelectedMulls">List of Mulls selected.</param>
        /// <param name="sourceRenderControl">ZALDETIA.Controls.RenderControl.RenderControl to get the primeContainers selected from.</param>
        private bool FindSelectedMullSites(out MullingSiteList lSelectedSites, out MullList lSelectedMulls, RenderControl sourceRenderControl)
        {
            List<Guid> SelectedImageIDs = sourceRenderControl.SelectedImageIDs;
            bool result = false;

            lSelectedMulls = new MullList(SelectedImageIDs.Count);
            lSelectedSites = new MullingSiteList(SelectedImageIDs.Count);

            // Loop through the IDs of the selectedPrimes
            foreach (Guid selectedID in SelectedImageIDs)
            {
                // The cast holds because BuildMullSites only adds MullJoinerySite items. IDs that
                // match no site, such as non-selectable primes, are skipped.
                MullJoinerySite oSite = (MullJoinerySite)this.MullingSites.FindByID(selectedID);
                if (oSite != null)
                {
                    // Add to the collection of selected window sites
                    lSelectedSites.Add(oSite);
                    // Loop through window set's lSelectedMulled windows;
                    foreach (Mull oMull in WindowGroup.mulls)
                    {
                        // Matching is by reference, so it only succeeds while the sites were built
                        // from the current WindowGroup.mulls.
                        if (oSite.SourceMull == oMull)
                        {
                            // The method returns true if at least one selected site maps to a
                            // mull.
                            result = true;
                            lSelectedMulls.Add(oMull);
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Validates mulls for being continuous based on their orientation. 
        /// </summary>
        /// <param name="lSelectedMulls"></param>
        /// <param name="sErrorMessage"></param>
        /// <returns></returns>
        private StackingValidation ValidateMullSelection(MullList lSelectedMulls, out string sErrorMessage)
        {
            StackingValidation oValid = StackingValidation.Valid;
            sErrorMessage = "";

            // If there is only one mull selected, we have nothing to do.
            if (lSelectedMulls.Count <= 1)
            {
                // This also covers an empty selection: fewer than two segments can never be
                // joined.
                sErrorMessage = Strings.OnlyOneSegmentSelectedErrorMessage;
                oValid = StackingValidation.Invalid;
            }
            else
            {
                MullIntersectionList intersections = GetMullIntersections();

                #region continuous mulls validation

                // Mulls are grouped by the key "position::orientation", so collinear segments
                // share a group. For example, a horizontal mull at StartY 120 gets the key
                // "120::Horizontal".
                Dictionary<string, List<MullToIntersections>> mullToIntersectionsGroups = new Dictionary<string, List<MullToIntersections>>(1);

                // Validate that mulls being joined are orthogonal to each other and are within
                // in a straight line without other mulls intersecting them
                foreach (Mull mull in lSelectedMulls)
                {
                    float mullPosition = 0;
                    float otherMullPosition = 0;

                    string mullPositionkey;
                    string zKey;
                    bool keyNotFound;
                    
                    switch (mull.MullOrientation)
                    {
                        case MullOrientations.Horizontal:
                            mullPosition = mull.StartY;
                            break;
                        case MullOrientations.Vertical:
                            mullPosition = mull.StartX;
                            break;
                    }                        

                    mullPositionkey = string.Format("{0}{1}{2}", mullPosition, INTERSECTION_ID_DELIMITER, mull.MullOrientation.ToString());
                    keyNotFound = true;

                    foreach (var key in mullToIntersectionsGroups.Keys)
                    {
                        // The key is split back into its position and orientation so that
                        // positions can be compared as numbers.
                        string[] values = key.Split(new[] { INTERSECTION_ID_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);
                        if (values != null && values.Length > 1)
                        {
                            zKey = values[1];

                            if (zKey == mull.MullOrientation.ToString() && 
                                float.TryParse(values[0], out otherMullPosition))
                            {
                                // Only an exact position match counts as the same line.
                                if (Math.Abs(otherMullPosition - mullPosition) <= 0)
                                {
                                    keyNotFound = false;
                                }
                            }
                        }
                    }

                    var mullIntersections = FindMullIntersectionsForMull(mull, intersections);

                    // When a match is found, the group is looked up by this mull's own key string,
                    // so both keys must format to the same text.
                    if (keyNotFound)
                    {
                        // Wasn't in the collection so add it now.
                        mullToIntersectionsGroups.Add(mullPositionkey, new List<MullToIntersections>() 
                        { 
                            new MullToIntersections(mull, mullIntersections) 
                        });
                    }
                    else
                    {
                        // Add our new mull to our group
                        mullToIntersectionsGroups[mullPositionkey].Add(new MullToIntersections(mull, mullIntersections));
                    }

                    // With multiple joins allowed, which is the default, several separate lines
                    // can be joined in one pass. Otherwise a second line fails at once.
                    if (!m_bAllowMultipleJoins && mullToIntersectionsGroups.Count > 1)
                    {
                        sErrorMessage = Strings.NonContinuousSegmentsErrorMessage;
                        oValid = StackingValidation.Invalid;
                        break;
                    }
                }

                // Now go through all the mulls in the intersection mullToIntersectionsGroupsList in pairs and determines if they are indeed connected along
                // the mullToIntersectionsGroupslist key axis. If an intersection mull is not found between them we have a problem.
                if (oValid == StackingValidation.Valid && mullToIntersectionsGroups.Count > 0)
                {
                    bool mullSectionsNotContinuous;
                    MullList mullSectionList;
                    MullList mullIntersectionList;
                    MullList validMulls;

                    foreach (string key in mullToIntersectionsGroups.Keys)
                    {
                        mullSectionsNotContinuous = false;
                        mullSectionList = new MullList();
                        mullIntersectionList = new MullList();
                        validMulls = null;

                        // First populate the mullSectionList with all mulls of a given key
                        foreach (MullToIntersections mullGroup in mullToIntersectionsGroups[key])
                        {
                            mullSectionList.Add(mullGroup.SourceMull);
                        }

                        foreach (MullToIntersections mullGroup in mullToIntersectionsGroups[key])
                        {
                            foreach (MullIntersection intersection in mullGroup.SourceMullIntersctions)
                            {
                                // Only selected mulls of this line are tested, so a count of 2
                                // means the selected segments on both sides of the intersection
                                // meet there.
                                validMulls = FindSelectedMullsAttachedToIntersection(mullSectionList, intersection);
                                
                                // Intersections must have 2 mulls joined to it. The rulekeeper
                                // will ensure only one mull can be at the end point the intersection.
                                if (validMulls != null && validMulls.Count == 2)
                                {
                                    // Add the valid mulls (hopefully ones that actually created the intersection) 
                                    // into a collection used to determine if the sections are valid.
                                    mullIntersectionList.AddRangeUnique(validMulls);
                                }
                            }
                        }

                        // At this point we should have the main mull and at least one other attached to it.
                        if (mullIntersectionList.Count > 0)
                        {
                            foreach (Mull mull in mullSectionList)
                            {
                                // If a main mull was not found in the intersection collection
                                // we must have a section breakdown in the mulling.
                                if (!mullIntersectionList.Contains(mull))
                                {
                                    mullSectionsNotContinuous = true;
                                }
                            }
                        }

                        // No two selected segments on this line share an intersection.
                        if (mullIntersectionList.Count == 0)
                        {
                            // Only one mull chain found
                            mullSectionsNotContinuous = true;
                        }

                        if (mullSectionsNotContinuous)
                        {
                            sErrorMessage = Strings.NonContinuousSegmentsErrorMessage;
                            oValid = StackingValidation.Invalid;
                            break;
                        }
                    }                     
                }

                #endregion
            }

            return oValid;
        }       

        /// <summary>
        /// Finds and returns the mulls that are attached to the intersection amongst the selected mulls.
        /// </summary>
        /// <param name="selectedMulls">List that contains selected mulls during the current selection.</param>
        /// <param name="mullIntersection">Instance of which mulls connect with.</param>
        /// <returns>List containing the mulls that intersect at the given mullIntersection object and were selected.</returns>
        private MullList FindSelectedMullsAttachedToIntersection(MullList selectedMulls, MullIntersection mullIntersection)
        {
            // The result holds the mulls of either orientation that are in the list and attached
            // to the intersection.
            MullList mulls = new MullList(2);
            MullList lMullsByOrientation = null;
            MullList oppositeMulls = null;

            if (mullIntersection != null)
            {
                lMullsByOrientation = mullIntersection.FindMullsByOrientation(MullOrientations.Vertical);
                oppositeMulls = mullIntersection.FindMullsByOrientation(MullOrientations.Horizontal);

                foreach (Mull mull in selectedMulls)
                {
                    if (mull.MullOrientation == MullOrientations.Vertical && lMullsByOrientation.Contains(mull))
                    {
                        mulls.Add(mull);
                    }

                    if (mull.MullOrientation == MullOrientations.Horizontal && oppositeMulls.Contains(mull))
                    {
                        mulls.Add(mull);
                    }
                }
            }

            return mulls;
        }

        #endregion

        #region Join logic

        /// <summary>
        /// Updates the collection of joined mulls based on the selection.
        /// </summary>
        /// <param name="lSelectedMulls">Mulls selected.</param>
        /// <returns>Indicates if mulls were actually joined.</returns>
        private bool UpdateJoinedMulls(MullList lSelectedMulls)
        {
            bool bMullsJoined = false;

            // Intersections are recomputed so that IDs and row and column positions match the
            // current group.
            MullIntersectionList intersections = GetMullIntersections();
            MullList lSelectedMullsByOrientation = null;

            MullList verticalMulls = WindowGroup.mulls.FilterByOrientation(MullOrientations.Vertical);
            MullList horizontalMulls = WindowGroup.mulls.FilterByOrientation(MullOrientations.Horizontal);

            if (lSelectedMulls != null && lSelectedMulls.Count > 0)
            {
                if (intersections != null && intersections.Count > 0)
                {
                    var verticalSelectedMulls = lSelectedMulls.FilterByOrientation(MullOrientations.Vertical);
                    var horizontalSelectedMulls = lSelectedMulls.FilterByOrientation(MullOrientations.Horizontal);

                    // Where exactly two selected collinear segments meet, the intersection is
                    // recorded on both of them and removed from every mull of the crossing
                    // orientation, so each intersection is joined in only one direction.
                    foreach (MullIntersection intersection in intersections)
                    {
                        if (verticalSelectedMulls != null)
                        {
                            lSelectedMullsByOrientation = FindSelectedMullsAttachedToIntersection(verticalSelectedMulls, intersection);

                            if (lSelectedMullsByOrientation.Count == 2)
                            {
                                // Since we used the orientation filters to determine the mulls against our selected mulls,
                                // we need to do the opposite here to figure out which mulls to query.
                                bMullsJoined = UpdateIntersectionToMullQuestion(lSelectedMullsByOrientation, horizontalMulls, intersection) || bMullsJoined;
                            }
                        }

                        if (horizontalSelectedMulls != null)
                        {
                            lSelectedMullsByOrientation = FindSelectedMullsAttachedToIntersection(horizontalSelectedMulls, intersection);

                            if (lSelectedMullsByOrientation.Count == 2)
                            {
                                // Since we used the orientation filters to determine the mulls against our selected mulls,
                                // we need to do the opposite here to figure out which mulls to query.
                                bMullsJoined = UpdateIntersectionToMullQuestion(lSelectedMullsByOrientation, verticalMulls, intersection) || bMullsJoined;
                            }
                        }
                    }
                }
            }

            return bMullsJoined;
        }

        /// <summary>
        /// Updates the "__FlangedMulls" options' question (if it exists) for a given mull.
        /// </summary>
        /// <param name="alFoundMulls">Mulls attached to the passed intersection.</param>
        /// <param name="mullIntersection">Intersection that causes the mulls passed as parameters to be attached.</param>
        /// <returns>Indicates if any "__FlangedMulls" options question was updated.</returns>
        private bool UpdateIntersectionToMullQuestion(MullList alFoundMulls, MullList oppositeMulls, MullIntersection mullIntersection)
        {
            ExtensibleMullQuestion question = null;
            bool bUpdated = false;

            // Now add the intersection Id to both of the "__FlangedMulls" options' question
            foreach (Mull oMull in alFoundMulls)
            {
                question = oMull.QuestionsForSelectedOption[JOIN_AT_INTERSECTION_QUESTION_NAME];
                // The substring check keeps the same ID from being appended twice.
                if (question != null && !(question.CurrentStringValue).Contains(mullIntersection.IntersectionID))
                {
                    // IDs are appended with the delimiter. For example, "" becomes "A", and "A"
                    // becomes "A||B".
                    question.CurrentStringValue = string.Format("{0}{1}{2}", question.CurrentStringValue, (question.CurrentStringValue.Trim().Length == 0 ? "" : INTERSECTION_DELIMITER), mullIntersection.IntersectionID);
                    bUpdated = true;
                }
            }

            foreach (Mull oMull in oppositeMulls)
            {
                question = oMull.QuestionsForSelectedOption[JOIN_AT_INTERSECTION_QUESTION_NAME];
                if (question != null)
                {
                    // The ID is removed and the doubled delimiter collapsed. For example, removing
                    // B from "A||B||C" gives "A||||C" and then "A||C".
                    question.CurrentStringValue = question.CurrentStringValue.Replace(mullIntersection.IntersectionID, string.Empty);
                    question.CurrentStringValue = question.CurrentStringValue.Replace(INTERSECTION_DELIMITER + INTERSECTION_DELIMITER, INTERSECTION_DELIMITER);
                }
            }

            return bUpdated;
        }

        #endregion

        #region Mull Intersection

        /// <summary>
        /// Returns a collection of all mull intersections and sets row/column positions on them.
        /// </summary>
        /// <returns>Collection of mull intersections.</returns>
        private MullIntersectionList GetMullIntersections()
        {
            // Zero tolerance means positions must match exactly. The keys come from the same
            // StartX and StartY values they are compared against.
            const float rodEpsilon = 0.0F;
            MullIntersectionList lMullIntersections = null;

            // Keep track of unique row and column "coordinates" of the mulls in a given window group and create sorted dictionaries
            // based on the mulls positions. This way we can create intersection coordinates (row,column) for vertical and horizontal mulls.
            SortedDictionary<float, int> sortedColumns = new SortedDictionary<float, int>();
            SortedDictionary<float, int> sortedRows = new SortedDictionary<float, int>();

            foreach (Mull mull in WindowGroup.mulls)
            {
                switch (mull.MullOrientation)
                {
                    case MullOrientations.Vertical:
                        // We'll use the mull's start x for vertical mulls...since y will be the same for all vertical mulls
                        if (!sortedColumns.ContainsKey(mull.StartX))
                        {
                            // A dictionary insert 
                            sortedColumns.Add(mull.StartX, 0);
                        }
                        break;
                    case MullOrientations.Horizontal:
                        // We'll use the mull's start y for horizontal mulls...since x will be the same for all horizontal mulls
                        if (!sortedRows.ContainsKey(mull.StartY))
                        {
                            // A dictionary insert
                            sortedRows.Add(mull.StartY, 0);
                        }
                        break;
                    default:
                        break;
                }
            }

            // Now set the values of the appropriate rows and columns by sorted key
            int rowPosition=0;
            int columnPosition=0;

            // Ranks are 1-based in ascending position, so rows at Y 50, 120 and 300 become 1, 2
            // and 3. ToList is needed because the values are changed while the keys are iterated.
            foreach (float k in sortedRows.Keys.ToList())
            {
                rowPosition++;
                sortedRows[k] = rowPosition;
            }

            foreach (float k in sortedColumns.Keys.ToList())
            {
                columnPosition++;
                sortedColumns[k] = columnPosition;
            }

            // Now we're ready to find the intersections
            lMullIntersections = MullHelperFunctions.GetAllIntersections(WindowGroup);
            
            // Now assign each mull intersection a row and a column based on the orientation of its mulls
            if (lMullIntersections != null)
            {
                foreach (MullIntersection intersection in lMullIntersections)
                {
                    // The delimiter is set on each intersection before any of its IDs are read.
                    intersection.IntersectionIDDelimiter = INTERSECTION_ID_DELIMITER;
                    Mull vMull = null;
                    Mull hMull = null;

                    // Get lower mull - a v-mull
                    if (intersection.LowerVMull != null)
                    {
                        vMull = intersection.LowerVMull;
                    }
                    else if (intersection.UpperVMull != null)
                    {
                        vMull = intersection.UpperVMull;
                    }

                    // Get right mull - a h-mull
                    if (intersection.LeftHMull != null)
                    {
                        hMull = intersection.LeftHMull;
                    }
                    else if (intersection.RightHMull != null)
                    {
                        hMull = intersection.RightHMull;
                    }

                    // Now find the coordinates from the sorted columns/rows corresponding to the picked mulls
                    // We can use the first mull option listed above rely on the startX of the lowerMull and the startY of the rightMull.
                    // Since we know that starts and ends of intersections are maintained by the RuleKeeper
                    if (vMull != null)
                    {
                        foreach (float kvp in sortedColumns.Keys)
                        {
                            if (Math.Abs(kvp - vMull.StartX) <= rodEpsilon)
                            {
                                intersection.ColumnPosition = sortedColumns[kvp];
                            }
                        }
                    }

                    if (hMull != null)
                    {
                        foreach (float kvp in sortedRows.Keys)
                        {
                            if (Math.Abs(kvp - hMull.StartY) <= rodEpsilon)
                            {
                                intersection.RowPosition = sortedRows[kvp];
                            }
                        }
                    }
                }
            }           

            return lMullIntersections;
        }        

        /// <summary>
        /// Given a mull looks in a collection of intersections and figures out the corresponding intersections to the given mull.
        /// </summary>
        /// <param name="currentMull">Mull to find the intersect mulls of.</param>
        /// <param name="mullIntersections">Collection of intersections.</param>
        /// <returns>A collection of intersection objects that correspond to the mull passed as argument.</returns>
        private MullIntersectionList FindMullIntersectionsForMull(Mull currentMull, MullIntersectionList mullIntersections)
        {
            MullIntersectionList intersections = new MullIntersectionList();

            if (currentMull != null && mullIntersections != null)
            {
                foreach (MullIntersection mullIntersection in mullIntersections)
                {
                    MullList intersectingMulls = mullIntersection.FindMullsByOrientation(currentMull.MullOrientation);
                    if (intersectingMulls.Contains(currentMull))
                    {
                        intersections.Add(mullIntersection);
                    }
                }
            }

            return intersections;
        }

        /// <summary>
        /// Determines if a mull's start and/or end point lies at an intersection point.
        /// </summary>
        /// <param name="currentMull">Mull being queried as to whether it lies at an intersection point.</param>
        /// <param name="mullIntersections">The collection of the mull intersections to interrogate.</param>
        /// <param name="startsAtIntersection">Indicates if the mull's start point lies at an intersection point.</param>
        /// <param name="endsAtIntersection">Indicates if the mull's end point lies at an intersection point.</param>
        /// <param name="oppositeMullThicknessStart">Thickness of the opposing mull at the intersection point of the opposing mull if the start of the queried mull lies at an intersection.</param>
        /// <param name="oppositeMullThicknessEnd">Thickness of the opposing mull at the intersection point of the opposing mull if the end of the queried mull lies at an intersection.</param>
        private void DoesMullStartEndAtIntersection(Mull currentMull, MullIntersectionList mullIntersections, out bool startsAtIntersection, out bool endsAtIntersection, out float oppositeMullThicknessStart, out float oppositeMullThicknessEnd)
        {
            startsAtIntersection = false;
            endsAtIntersection = false;
            oppositeMullThicknessStart = 0;
            oppositeMullThicknessEnd = 0;

            if (currentMull != null && mullIntersections != null)
            {
                // Get all the intersects that this mull is a part of
                MullIntersectionList intersectionsForMull = FindMullIntersectionsForMull(currentMull, mullIntersections);

                foreach (MullIntersection mi in intersectionsForMull)
                {
                    switch (currentMull.MullOrientation)
                    {
                        case MullOrientations.Vertical:
                            // The site is adjusted only where this mull stops at the intersection
                            // instead of passing through it.
                            if (!mi.VMullContinues())
                            {
                                // There is an end mull therefore we don't need to go any further. There would be no
                                // need to extend the mull site because the mull would already be extended from the 
                                // geometry builder.
                                ZALDETIARectangleF oRect = mi.GetOuterRectangle();
                                if (oRect != null)
                                {
                                    // The start or end is matched to the intersection's outer
                                    // rectangle by exact float equality. The rectangle's height is
                                    // then used as the crossing thickness.
                                    if (currentMull.StartY == oRect.EndY)
                                    {
                                        startsAtIntersection = true;
                                        oppositeMullThicknessStart = oRect.Height;
                                    }
                                    else if (currentMull.EndY == oRect.StartY)
                                    {
                                        endsAtIntersection = true;
                                        oppositeMullThicknessEnd = oRect.Height;
                                    }
                                }
                            }
                            break;
                        case MullOrientations.Horizontal:
                            if (!mi.HMullContinues())
                            {
                                // There is an end mull therefore we don't need to go any further. There would be no
                                // need to extend the mull site because the mull would already be extended from the 
                                // geometry builder.
                                ZALDETIARectangleF oRect = mi.GetOuterRectangle();
                                if (oRect != null)
                                {
                                    // This mirrors the vertical case along X, using the
                                    // rectangle's width.
                                    if (currentMull.StartX == oRect.EndX)
                                    {
                                        startsAtIntersection = true;
                                        oppositeMullThicknessStart = oRect.Width;
                                    }
                                    else if (currentMull.EndX == oRect.StartX)
                                    {
                                        endsAtIntersection = true;
                                        oppositeMullThicknessEnd = oRect.Width;
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion

        #region UI Event handler

        /// <summary>
        /// Event handler to fire when the layout is completely loaded.
        /// </summary>
        /// <param name="sender">Control that fired this event.</param>
        /// <param name="e">Event arguments.</param>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, and the flag keeps the group from being drawn again.
            if (!m_LoadedOnce)
            {
                m_LoadedOnce = true;

                // Draw the window group
                Redraw();
            }
        }

        /// <summary>
        /// Event handler to fire when new selections are made.
        /// </summary>
        /// <param name="Ids">List of selected object ids.</param>
        /// <param name="LatestSelection">Id of the object that was selected last.</param>
        private void renderControl_OnSelectedImages(System.Collections.Generic.List<Guid> Ids, Guid LatestSelection)
        {         
            // Enable the join button based on whether they've selected anything in the client area
            MullingSiteList foundMullSites = null;
            MullList foundMulls = null;

            FindSelectedMullSites(out foundMullSites, out foundMulls, renderControl);

            // At least two mulls are needed before a join is possible.
            if (foundMulls != null && foundMulls.Count > 1)
            {
                btnJoin.IsEnabled = true;
            }
            else
            {
                btnJoin.IsEnabled = false;
            }
        } // renderControl_OnSelectedImages

        /// <summary>
        /// Close button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            // Set the dialog result to true so that the parent code knows to refresh them.
            this.DialogResult = true;
        } // btnFinish_Click

        /// <summary>
        /// Join button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnJoin_Click(object sender, RoutedEventArgs e)
        {
            MullingSiteList foundMullSites = null;
            MullList foundMulls = null;
            string errorMessage = "";
            bool bMullsJoined = false;

            // First find the mullSites and mulls selected
            FindSelectedMullSites(out foundMullSites, out foundMulls, renderControl);

            switch (ValidateMullSelection(foundMulls, out errorMessage))
            {
                case StackingValidation.SelectionWarning:
                    // Show the warning and carry on with the join
                    System.Windows.Forms.MessageBox.Show(errorMessage, Title);
                    // A warning still joins, because execution continues into the default branch.
                    goto default;
                case StackingValidation.Invalid:
                    // We want to display the error message via a separate messagebox, because
                    // the CurrentSelectionInvalidMessageBox puts you into a weird state.
                    System.Windows.Forms.MessageBox.Show(errorMessage, Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case StackingValidation.Valid:
                default:
                    // Update the junction collection on each mull and assuming that we have
                    // at least two mulls selected validate the mull intersection logic
                    if (foundMulls.Count >= 2)
                    {
                        bMullsJoined = UpdateJoinedMulls(foundMulls);
                    }

                    // Should refresh on join or detach as well so that we can access the custom mull regions.
                    if (bMullsJoined)
                    {
                        // This will force all modules in the configurator to recalculate their states based on the new values
                        RefreshConfigurator();
                    }

                    // Redraw the joineries
                    if (bMullsJoined)
                    {
                        // Redrawing rebuilds the sites so that they show the new join extents.
                        Redraw();
                    }
                    
                    // Clear off the selected images
                    renderControl.SelectedImageIDs.Clear();

                    // Refresh the control to make it repaint
                    renderControl.Refresh();

                    // Disable the buttons because we don't have anything selected any more
                    btnJoin.IsEnabled = false;

                    break;
            }
        }

        /// <summary>
        /// Fires the refresh event to reset the configurator
        /// </summary>
        private void RefreshConfigurator()
        {
            // Without CustomModule the answers still change, but the configurator is not
            // refreshed.
            if (CustomModule != null)
            {
                // Accounting for new primecontainer's being created that have not been allocated a start x or y. It is
                // Calculated on the configurator flag needs to be reset to true to reflect positions change.
                oMullRegionParameters.WindowGroup.ForceCalculateStartYs = true;

                // Since we've made a change, we need to redraw the entire configurator to reflect the joined mulls
                CustomModule.RegionEventAggregator.GetEvent<CustomConfiguratorRefreshEvent>().Publish(oMullRegionParameters);
            }       
        }

        #endregion
    }

    /// <summary>
    /// Mull joinery site list.
    /// </summary>
    public class MullJoinerySiteList : MullingSiteList
    {
        public MullJoinerySiteList()
            : base()
        {

        }

        /// <summary>
        /// Constructor with capacity.
        /// </summary>
        /// <param name="capacity">Items required.</param>
        public MullJoinerySiteList(int capacity)
            : base(capacity)
        {

        }
    }

    /// <summary>
    /// Mull joinery site - Site to which mulls are swiched onto.
    /// </summary>
    public class MullJoinerySite : MullingSite
    {
        /// <summary>
        /// Source mull object. This is a reference to a mull within the current WindowGroup.
        /// </summary>
        public Mull SourceMull;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="side">Side on which the mull resides.</param>
        /// <param name="wS">Windowset.</param>
        /// <param name="rectangle">Site rectangle (geometry).</param>
        public MullJoinerySite(MullingSides side, AWindowset wS, ZALDETIARectangleF rectangle)
            : base(side, wS, rectangle)
        { }
    }
}

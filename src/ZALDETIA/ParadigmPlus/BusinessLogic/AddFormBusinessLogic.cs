// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Business logic of the add-line form: product tree images, mulling and stacking.</summary>
    public partial class AddFormBusinessLogic
    {
        public AddFormBusinessLogic(MultiBrandDataAccess AllDataAccess, ConfiguratorAppObject AppObject, bool p2)
        {
            this.AllDataAccess = AllDataAccess;
            this.ConfiguratorAppObject = AppObject;
        }
        public MultiBrandDataAccess AllDataAccess { get; set; }
        public ConfiguratorAppObject ConfiguratorAppObject { get; set; }

        /// <summary>The window set of the brand's catalogue, made for the group (null when the brand or window set is unknown).</summary>
        public AWindowset RetrieveChosenWindowsetObject(int WSID, int BrandID, AWindowGroup WindowGroup, bool GatherWindowSetIDOnly, bool FilterByNeighboringWindowset)
        {
            IAppDataAccess oDataAccess;
            if (AllDataAccess == null || AllDataAccess.All == null || !AllDataAccess.All.TryGetValue(BrandID, out oDataAccess))
            {
                return null;
            }
            AWindowset oWindowSet = oDataAccess.GetWindowSet(WSID) as AWindowset;
            if (oWindowSet != null)
            {
                oWindowSet.ParentWindowGroup = WindowGroup;
            }
            return oWindowSet;
        }

        public AWindowset RetrieveChosenWindowsetObject(int WSID, int BrandID, AWindowGroup WindowGroup)
        {
            return RetrieveChosenWindowsetObject(WSID, BrandID, WindowGroup, false, false);
        }

        public AWindowset RetrieveChosenWindowsetObject(WindowSetImages Image, AWindowGroup WindowGroup, bool GatherWindowSetIDOnly, bool FilterByNeighboringWindowset)
        {
            return RetrieveChosenWindowsetObject(Image.WindowSetID, Image.BrandID, WindowGroup, GatherWindowSetIDOnly, FilterByNeighboringWindowset);
        }

        /// <summary>A new, empty window group of the brand that keeps the line data of the existing group.</summary>
        public static AWindowGroup GetNewWindowGroupFromExistingGroup(IAppDataAccess DataAccess, AWindowGroup ExistingGroup)
        {
            AWindowGroup oGroup = (AWindowGroup)DataAccess.GetWindowGroup();
            oGroup.CopyLineItemInfoOnBrandChange(ExistingGroup);
            return oGroup;
        }

        /// <summary>
        /// Adds the window set to the group (a new group of the window set's brand when there is none),
        /// builds its units and tells whether the group then breaks a limitation.
        /// </summary>
        public void RunLogicForWindowSetAdd(out bool LimitationFound, ref AWindowGroup WindowGroup, AWindowset WindowSet, EUnitType UnitType, object p4, Guid p5, AWindowGroup SourceWindowGroup)
        {
            if (WindowGroup == null)
            {
                WindowGroup = (AWindowGroup)WindowSet.DataAccess.GetWindowGroup();
                if (SourceWindowGroup != null)
                {
                    WindowGroup.CopyLineItemInfoOnBrandChange(SourceWindowGroup);
                }
            }
            if (WindowGroup.WindowSets == null)
            {
                WindowGroup.WindowSets = new WindowSetList();
            }
            WindowGroup.WindowSets.Add(WindowSet);
            WindowSet.ParentWindowGroup = WindowGroup;
            WindowSet.FillWindowsWrap();
            WindowGroup.CalcMullWindowGroups(false);
            System.Collections.ArrayList lLimitations = WindowGroup.CalcAllLimitations(false, false);
            LimitationFound = lLimitations != null && lLimitations.Count > 0;
        }

        /// <summary>Works out the group's mulls again after a unit was added.</summary>
        public void PerformMullValidation(AWindowGroup WindowGroup, AWindowset WindowSet)
        {
            WindowGroup.CalcMullWindowGroups(true);
        }

        /// <summary>Takes the unit added for a side-by-side stack out of the group again.</summary>
        public void PerformUserCanceledSideBySideStack(SideBySideStackingParams Parameters)
        {
            if (Parameters.WindowGroup != null && Parameters.NewWindowset != null)
            {
                Parameters.WindowGroup.WindowSets.Remove(Parameters.NewWindowset);
                Parameters.WindowGroup.CalcMullWindowGroups(false);
            }
        }

        /// <summary>
        /// The images shown under a product tree node and its siblings: the window sets of each node, then
        /// the quick codes placed on it.
        /// </summary>
        public IEnumerable<IProductTreeImage> GetProductTreeImagesForTreeNode(TreeNodeData TreeNodeData, bool DisplaySideBySideMulls, bool DisplayMullAnswers,
            MullingSiteList MullingSites, AWindowset SelectedWindowSet, List<QuickCode> QuickCodes)
        {
            List<TreeNodeData> lNodes = new List<TreeNodeData> { TreeNodeData };
            if (TreeNodeData.Siblings != null)
            {
                lNodes.AddRange(TreeNodeData.Siblings);
            }
            foreach (TreeNodeData oNode in lNodes)
            {
                IAppDataAccess oDataAccess;
                if (AllDataAccess != null && AllDataAccess.All != null && AllDataAccess.All.TryGetValue(oNode.BrandID, out oDataAccess))
                {
                    WindowSetImagesList lImages = oDataAccess.GetWindowSetImages(oNode.ID);
                    if (lImages != null)
                    {
                        foreach (WindowSetImages oImage in lImages)
                        {
                            yield return oImage;
                        }
                    }
                }
                if (QuickCodes != null)
                {
                    foreach (QuickCode oQuickCode in QuickCodes)
                    {
                        if (oQuickCode.TreeID == oNode.ID && oQuickCode.BrandID == oNode.BrandID)
                        {
                            yield return new QuickCodeInTree(oQuickCode);
                        }
                    }
                }
            }
        }

        /// <summary>Sets what the stacking rules are shown for, and whether a custom alignment may be chosen.</summary>
        public void PerformSideBySideInitialLogic(SideBySideStackingParams Parameters)
        {
            bool bHasSites = Parameters.MullingSites != null && Parameters.MullingSites.Count > 0;
            Parameters.BeforeStackingRulesDisplayed = new BeforeStackingRulesDisplayedParameters
            {
                Mode = Parameters.CopiedWindowset != null ? BeforeStackingRulesDisplayedParameters.StackingRulesMode.Copying
                    : bHasSites ? BeforeStackingRulesDisplayedParameters.StackingRulesMode.MullingUnit
                    : BeforeStackingRulesDisplayedParameters.StackingRulesMode.Normal
            };
            Parameters.AllowCustomAlignmentAnswer = bHasSites;
            Parameters.DidCustomAlignment = false;
        }

        /// <summary>Puts the unit to be stacked in the group (PerformUserCanceledSideBySideStack takes it out again).</summary>
        public void PerformBeforeSideBySideStackStart(SideBySideStackingParams Parameters)
        {
            if (Parameters.WindowGroup == null || Parameters.NewWindowset == null || Parameters.WindowGroup.WindowSets.Contains(Parameters.NewWindowset))
            {
                return;
            }
            Parameters.WindowGroup.WindowSets.Add(Parameters.NewWindowset);
            Parameters.NewWindowset.ParentWindowGroup = Parameters.WindowGroup;
            Parameters.WindowGroup.CalcMullWindowGroups(false);
        }
    }
}

// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A window group of a PK library.</summary>
    public abstract class AWindowGroup
    {
        public DimensionList Dimensions { get; set; }
        public WindowSetList WindowSets { get; set; }
        public ZALDETIA.ParadigmPlus.Data.IAppDataAccess DataAccess { get; set; }
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        public object DebugMode { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object PropertyBag { get; set; }
        public object MarkupDate { get; set; }
        public AVSALibrary LibraryObject { get; set; }
        public PricingVersions PricingVersion { get; set; }
        public ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote { get; set; }
        public WebConfiguratorContext WebContext { get; set; }
        public object CommentRoomField { get; set; }
        public int CalculateStartYsVersion { get; set; }
        public object AvailableDiscountInfos { get; set; }
        public object AvailablePromotions { get; set; }
        public object WarrantiesAvailable { get; set; }
        public abstract void TrackDimensionChange(Dimension Dimension, double Value, AnsweredBy AnsweredBy);
        public abstract void TrackDimensionChange(Dimension Dimension, Answer Answer, AnsweredBy AnsweredBy);
        public abstract void InitDatabaseObjects();
        public AGrilleEngine GrilleEngine { get; set; }
        public MullWindowGroupList mullWindowGroups { get; set; }
        public bool ChangingUnit { get; set; }
        public bool DrawMeUpdatesStartYs { get; set; }
        public object Context { get; set; }
        public int Quantity { get; set; }
        public bool GrowSize { get; set; }
        public MullingWorkflows MullingWorkflow { get; set; }
        public object aMullWindowGroups { get; set; }

        /// <summary>The number of windows of all window sets of the group.</summary>
        public virtual int WindowCount()
        {
            int iCount = 0;
            if (WindowSets != null)
            {
                foreach (AWindowset oWS in WindowSets)
                {
                    iCount += oWS.Windows == null ? 0 : oWS.Windows.Count;
                }
            }
            return iCount;
        }

        /// <summary>The windows of all window sets of the group.</summary>
        public virtual WindowList GetAllWindows()
        {
            WindowList lWindows = new WindowList();
            if (WindowSets != null)
            {
                foreach (AWindowset oWS in WindowSets)
                {
                    if (oWS.Windows != null)
                    {
                        lWindows.AddRange(oWS.Windows);
                    }
                }
            }
            return lWindows;
        }

        /// <summary>The mulled window groups (the PK works them out in CalcMullWindowGroups).</summary>
        public virtual MullWindowGroupList GetMullWindowGroups(bool Recalculate)
        {
            if (Recalculate)
            {
                CalcMullWindowGroups(false);
            }
            MullWindowGroupList lResult = new MullWindowGroupList();
            if (mullWindowGroups != null)
            {
                lResult.AddRange(mullWindowGroups);
            }
            return lResult;
        }

        /// <summary>PK library logic: draws the group.</summary>
        public abstract void DrawMe();

        /// <summary>PK library logic: places the units vertically.</summary>
        public abstract void CalculateStartYs();

        /// <summary>PK library logic: groups the units by their mulls.</summary>
        public abstract void CalcMullWindowGroups(bool p0);

        /// <summary>PK library logic: loads the grille truncations of the units.</summary>
        public abstract void LoadGrillesTruncations(bool p0);

        /// <summary>PK library logic: the limitations the group's answers break.</summary>
        public abstract System.Collections.ArrayList CalcAllLimitations(bool p0, bool p1, bool p2, bool p3);

        public System.Collections.ArrayList CalcAllLimitations(bool p0, bool p1)
        {
            return CalcAllLimitations(p0, p1, false, false);
        }

        public System.Collections.ArrayList CalcAllLimitations(bool p0, bool p1, bool p2)
        {
            return CalcAllLimitations(p0, p1, p2, false);
        }

        /// <summary>Empties the group of its units and dimensions.</summary>
        public virtual void ClearAllData()
        {
            if (WindowSets != null)
            {
                WindowSets.Clear();
            }
            if (Dimensions != null)
            {
                Dimensions.Clear();
            }
            if (mullWindowGroups != null)
            {
                mullWindowGroups.Clear();
            }
        }

        /// <summary>A copy of the group working through DataAccess.</summary>
        public virtual AWindowGroup Clone(int p0, object DataAccess)
        {
            AWindowGroup oCopy = (AWindowGroup)MemberwiseClone();
            oCopy.DataAccess = (ZALDETIA.ParadigmPlus.Data.IAppDataAccess)DataAccess;
            oCopy.WindowSets = WindowSets == null ? null : new WindowSetList(WindowSets);
            return oCopy;
        }

        /// <summary>Takes over the line item data of the group it replaces when the brand changes.</summary>
        public virtual void CopyLineItemInfoOnBrandChange(AWindowGroup Source)
        {
            if (Source == null)
            {
                return;
            }
            Quote = Source.Quote;
            MarkupDate = Source.MarkupDate;
            PricingVersion = Source.PricingVersion;
            CommentRoomField = Source.CommentRoomField;
        }
    }
}

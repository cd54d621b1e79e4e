// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A PK library object.</summary>
    public abstract class AVSALibrary
    {
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        public object DebugMode { get; set; }
        public bool RemoteMode { get; set; }
        public object clientInfo { get; set; }
        public object DataAccess { get; set; }
        public ZALDETIA.User.clsUser UserObject { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object PropertyBag { get; set; }
        public ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote { get; set; }
        public object InSunRoomConfigurator { get; set; }
        public abstract ALook<ABaseLook, IStandardSizeRecommendation, IStandardSizeRecommendationAward, IStandardSizeRecommendationCollection> ConstructLook(ConstructLookParameters Parameters);
        public abstract ABaseLook ConstructBaseLook(ConstructBaseLookParameters Parameters);
        public abstract void Dispose();

        /// <summary>Hook of the PK library: changes how product matches are shown (the base leaves them as they are).</summary>
        public virtual void GetProductMatchDisplayProperties(GetProductMatchDisplayPropertiesParams Parameters)
        {
        }

        /// <summary>Hook of the PK library: the window sets of the list that have images, the rest are taken out (the base keeps them all).</summary>
        public virtual ZALDETIA.ParadigmPlus.Data.WindowSetImagesList ModifyWindowSetImagesList(ZALDETIA.ParadigmPlus.Data.WindowSetImagesList Images, int LowerWSID)
        {
            return Images;
        }

        /// <summary>Hook of the PK library: changes the product tree (the base returns it as it is).</summary>
        public virtual ZALDETIA.ParadigmPlus.Data.TreeNodeList ModifyProductTree(ZALDETIA.ParadigmPlus.Data.TreeNodeList Tree, int LowerWSID)
        {
            return Tree;
        }

        /// <summary>Hook of the PK library: overrides how a tree node answer is shown (the base changes nothing).</summary>
        public virtual void OverrideAnswerDisplayPropertiesTreeNodeAnswer(OverrideAnswerDisplayPropertiesTreeNodeAnswerParam Parameters)
        {
        }

        /// <summary>Hooks of the PK library that override how answers are shown (the base changes nothing).</summary>
        public virtual void OverrideAnswerDisplayPropertiesWindowAnswer(OverrideAnswerDisplayPropertiesWindowAnswerParam Parameters)
        {
        }

        public virtual void OverrideAnswerDisplayPropertiesWrappingAnswer(OverrideAnswerDisplayPropertiesWrappingAnswerParam Parameters)
        {
        }

        public virtual void OverrideAnswerDisplayPropertiesGrilleAppAnswer(OverrideAnswerDisplayPropertiesGrilleAppAnswerParam Parameters)
        {
        }

        public virtual void OverrideAnswerDisplayPropertiesGrilleAppPattern(OverrideAnswerDisplayPropertiesGrilleAppPatternParam Parameters)
        {
        }

        /// <summary>Hooks of the PK library for product list selections and take-off data (the base changes nothing).</summary>
        public virtual void FromProductListSelectionsBeforeLayoutQuestions(FromProductListSelectionsParameters Parameters)
        {
        }

        public virtual void FromProductListSelectionsAfterProductSelection(FromProductListSelectionsParameters Parameters)
        {
        }

        public virtual void FromTakeoffBeforeLayoutQuestions(FromTakeoffBeforeLayoutQuestionsParameters Parameters)
        {
        }

        public virtual void FromTakeoffAfterProductSelection(FromTakeoffAfterProductSelectionParameters Parameters)
        {
        }

        /// <summary>Hook of the PK library: its own rules for an answer the user picked (the base has none).</summary>
        public virtual void AnswerSelected(AnswerSelectedParameters Parameters)
        {
        }

        /// <summary>Hooks of the PK library around mulling a copy of a windowset or window (the base adds nothing to the copy).</summary>
        public virtual void MullCopyWindowsetSetup(MullCopyWindowsetParameters Parameters)
        {
        }

        public virtual void MullCopyWindowSetup(MullCopyWindowParameters Parameters)
        {
        }

        /// <summary>Hook of the PK library: the windowset a copied window is mulled as (the base takes the window's own windowset).</summary>
        public virtual void GetWindowsetIDForCopyAndMullSingleUnit(GetWindowsetIDForCopyAndMullSingleUnitParams Parameters)
        {
            if (Parameters.SelectedWindow != null && Parameters.SelectedWindow.ParentWindowset != null)
            {
                Parameters.WindowsetIDToUse = Parameters.SelectedWindow.ParentWindowset.WSID;
            }
        }

        /// <summary>Hook of the PK library: picks the nomenclature questions of the class (the base takes them all).</summary>
        public virtual void ClassifyNomenclatureQuestions(ClassifyNomenclatureQuestionsParams Parameters)
        {
            if (Parameters.Questions != null)
            {
                Parameters.MatchingQuestions.AddRange(Parameters.Questions);
            }
        }

        /// <summary>Hook of the PK library: sets the geometry of the window group's mulling sites (the base makes them one unit thick).</summary>
        public virtual void GetMullingSiteSettings(GenerateMullingSitesParameters Parameters)
        {
            Parameters.SiteThickness = 1f;
        }

        /// <summary>Hook of the PK library: updates the dimensions the nomenclature could not apply (the base leaves them).</summary>
        public virtual void UpdateNomenclatureDimensions(UpdateNomenclatureDimensionsParameters Parameters)
        {
        }

        /// <summary>Applies the nomenclature's dimension values to the window group's dimensions of the same backend name; those it has not are returned as failed.</summary>
        public virtual void ApplyNomenclatureDimensions(ApplyNomenclatureDimensionsParameters Parameters)
        {
            foreach (Dimension oSource in Parameters.Dimensions)
            {
                Dimension oTarget = null;
                if (Parameters.WindowGroup != null && Parameters.WindowGroup.Dimensions != null)
                {
                    oTarget = Parameters.WindowGroup.Dimensions.Find(d => string.Equals(d.BackendName, oSource.BackendName, StringComparison.OrdinalIgnoreCase));
                }
                if (oTarget == null)
                {
                    Parameters.FailedDimensions.Add(oSource);
                }
                else
                {
                    oTarget.SetValueAndAnsweredBy(oSource.CurrentFloatValue, AnsweredBy.NomenclatureMatch);
                }
            }
        }
    }
}

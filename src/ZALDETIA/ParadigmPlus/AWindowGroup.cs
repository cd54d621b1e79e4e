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
        public List<AWindowset> WindowSets { get; set; }
        public object DataAccess { get; set; }
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        public object DebugMode { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object PropertyBag { get; set; }
        public object MarkupDate { get; set; }
        public object LibraryObject { get; set; }
        public PricingVersions PricingVersion { get; set; }
        public ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote { get; set; }
        public object WebContext { get; set; }
        public object CommentRoomField { get; set; }
        public int CalculateStartYsVersion { get; set; }
        public object AvailableDiscountInfos { get; set; }
        public object AvailablePromotions { get; set; }
        public object WarrantiesAvailable { get; set; }
        public abstract void TrackDimensionChange(Dimension Dimension, double Value, AnsweredBy AnsweredBy);
        public abstract void TrackDimensionChange(Dimension Dimension, Answer Answer, AnsweredBy AnsweredBy);
        public abstract void InitDatabaseObjects();
    }
}

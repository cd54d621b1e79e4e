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
    /// <summary>What a question shown to the user stands for.</summary>
    public enum QuestionClass
    {
        ApplyLineDefaults,
        CenterStacked,
        CommonGrillePattern,
        CommonGrilleType,
        CommonGrilleTypeQuestion,
        CommonQuestion,
        IsSpecialOrder,
        LayoutQuestion,
        MullExtensibleQuestion,
        MullMirror,
        MullOption,
        MullType,
        MullValue,
        MyFavorite,
        NonemclatureBrandFilter,
        NotSet,
        ProductMatches,
        StackingType,
        WindowAppliedImage,
        WindowFacing,
        WindowGrilleConnectionPoints,
        WindowGrillePattern,
        WindowGrilleType,
        WindowGrilleTypeQuestion,
        WindowGroupSizing,
        WindowGroupTipToTipMeasurementEntryType,
        WindowQuestion,
        WindowSetDimension,
        WindowSetFacing,
        WindowSetSizing,
        WindowSetStartXOverride,
        WindowSetStartYOverride,
        WindowSetTipToTipMeasurementEntryType,
        WindowTreeNode,
        WrappingQuestion,
        // named by the WPF configurator controls (016)
        AK_Call_Dimensions,
        BrandType,
        ModelNumber,
        Nomenclature_Brand,
        ProductSeries,
        ProductType,
        QC_Window_Dimensions_Call,
        WindowGroupDimension,
        WindowGroupGapDimension,
        // named by the WPF configurator controls (016)
        MullingSiteSelector
    }
}

// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic.SavedState
{
    /// <summary>What a recorded change did.</summary>
    public enum RecordedActions
    {
        ApplyMultichoiceAnswer,
        ApplyNewProductListTile,
        ApplyTextAnswer,
        ChangeQty,
        ChangeUnitSelection,
        ConvertFavoriteToWindowGroup,
        CopyAndMullUnit,
        Custom,
        DeleteUnit,
        FinishAndCopy,
        FinishAndNew,
        FinishAndNext,
        FinishMullingSubsession,
        SetQuestionBreakoutMode,
        StartProductSelectionForMullUnit,
        TryInitiateSessionFromWindowSetID
    }
}

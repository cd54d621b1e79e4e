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
    /// <summary>Where the configurator is in its workflow.</summary>
    public enum CurrentConfiguratorState
    {
        DEC,
        NomenclatureSelection,
        ProductSelectionForChange,
        ProductSelectionForMulledUnit,
        ProductSelectionForNewLine,
        // states the WPF configurator controls (016) name
        ProductSelection,
        AdditionalQAs,
        BrowsingInitialQuestions,
        ChangeLine,
        DisplayingCurrentConfig,
        EditForm,
        MullQAs,
        MullingWithoutNewSize,
        Nomenclature,
        NomenclatureMode,
        PRQAs,
        ViewingProductSelectionQuestions
    }
}

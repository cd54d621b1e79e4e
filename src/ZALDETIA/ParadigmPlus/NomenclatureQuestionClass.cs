// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Which nomenclature questions are meant.</summary>
    public enum NomenclatureQuestionClass
    {
        Applied,
        NotIdentified,
        Product,
        ProductSearchApplied,
        ProductSelectionDefault,
        ReverseMapped,
        // named by the WPF configurator controls (016)
        ManualEntry
    }
}

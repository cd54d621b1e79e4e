// Missing type of the catalogue data layer (part 014), written from its callers: the generic VSACommon
// the data layer makes when the PK supplies no class of its own. It adds no behaviour to the base.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class VSACommon : AVSACommon
    {


        public override string GetVisualIndicator()
        {
            return string.Empty;
        }
    }
}

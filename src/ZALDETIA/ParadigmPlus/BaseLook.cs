// Missing type of the catalogue data layer (part 014), written from its callers: the generic BaseLook
// the data layer makes when the PK supplies no class of its own. It adds no behaviour to the base.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class BaseLook : ABaseLook
    {
        public BaseLook(ConstructBaseLookParameters Parameters)
        {
            this.Parameters = Parameters;
        }

        /// <summary>What the look was built from.</summary>
        public ConstructBaseLookParameters Parameters { get; private set; }
    }
}

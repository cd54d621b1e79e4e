// Missing type of the catalogue data layer (part 014), written from its callers: the generic Parametric
// the data layer makes when the PK supplies no class of its own. It adds no behaviour to the base.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class Parametric : AParametric
    {
        public override object Clone()
        {
            return MemberwiseClone();
        }

        public override AParametric Clone(object LibraryObject)
        {
            return (AParametric)MemberwiseClone();
        }
    }
}

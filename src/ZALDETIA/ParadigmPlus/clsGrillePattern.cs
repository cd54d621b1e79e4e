// Missing type of the catalogue data layer (part 014), written from its callers: the generic GrillePattern
// the data layer makes when the PK supplies no class of its own. It adds no behaviour to the base.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class clsGrillePattern : AGrillePattern
    {
        public override void InitDatabaseObjects(object WID)
        {
        }

        public override object Clone()
        {
            return MemberwiseClone();
        }

        public override void ApplyLayout()
        {
        }

        public override AGrillePattern Clone(ZALDETIA.ParadigmPlus.Data.IDataAccess DataAccess)
        {
            return (AGrillePattern)MemberwiseClone();
        }
    }
}

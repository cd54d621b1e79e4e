// Missing type of the catalogue data layer (part 014), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A keyed cache of catalogue objects (window sets, windows, parametrics).</summary>
    [Serializable]
    public class ZALDETIACache : ZALDETIACacheGeneric<object, object>
    {
        public ZALDETIACache()
        {
        }

        public ZALDETIACache(ZALDETIACache Source)
            : base(Source)
        {
        }
    }
}

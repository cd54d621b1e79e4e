// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Nomenclature mapping rules.</summary>
    [Serializable]
    public class NomenclatureMappingRuleList : List<NomenclatureMappingRule>
    {
        /// <summary>The rules that name the window set or its series (a rule naming neither holds for all).</summary>
        public NomenclatureMappingRuleList GetRulesForWindowSet(int WSID, int SeriesID)
        {
            NomenclatureMappingRuleList lRules = new NomenclatureMappingRuleList();
            foreach (NomenclatureMappingRule oRule in this)
            {
                bool bNoWS = oRule.WindowSetIDs == null || oRule.WindowSetIDs.Count == 0;
                bool bNoSeries = oRule.SeriesIDs == null || oRule.SeriesIDs.Count == 0;
                if ((bNoWS && bNoSeries) || (!bNoWS && oRule.WindowSetIDs.Contains(WSID)) || (!bNoSeries && oRule.SeriesIDs.Contains(SeriesID)))
                {
                    lRules.Add(oRule);
                }
            }
            return lRules;
        }

        public NomenclatureApplicationSettings BuildNomenclatureApplicationSettings(AWindowset WindowSet)
        {
            return new NomenclatureApplicationSettings(GetRulesForWindowSet(WindowSet.WSID, WindowSet.SeriesID));
        }

        public NomenclatureMappingRuleList()
        {
        }

        public NomenclatureMappingRuleList(int Capacity) : base(Capacity)
        {
        }
    }
}

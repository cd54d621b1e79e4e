// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A nomenclature mapping rule.</summary>
    [Serializable]
    public class NomenclatureMappingRule
    {
        public int ID { get; set; }
        public QAPair NomenclatureAnswer { get; set; }
        public List<int> WindowSetIDs { get; set; }
        public List<int> SeriesIDs { get; set; }
        public QAPairList WindowAnswers { get; set; }
        public QAPairList WrappingAnswers { get; set; }
        public QAPairList LayoutAnswers { get; set; }
        public int GrillePatternAnswer { get; set; }
        public int GrilleAppAnswer { get; set; }
    }
}

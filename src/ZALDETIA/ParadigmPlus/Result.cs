// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A configurator result.</summary>
    [Serializable]
    public class Result
    {
        public System.Guid ID { get; set; }
        public float DPNegative { get; set; }
        public float DPPositive { get; set; }
        public int ReportID { get; set; }
        public object WindowQuestions { get; set; }
        public object WindowsetQuestions { get; set; }
        public object WindowDimensions { get; set; }
        public object WindowsetDimensions { get; set; }
    }
}

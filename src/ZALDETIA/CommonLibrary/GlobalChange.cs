// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A change to apply to many lines.</summary>
    public class GlobalChange
    {

        public string GroupBackendName { get; set; }
        public bool TriedToApplyGlobalChange { get; set; }
        public string Name { get; set; }
        public string ReplacementValue { get; set; }
        public List<string> MatchValues { get; set; }
        public bool TreatAsPreference { get; set; }
        public string ReplacementAnswerValue { get; set; }
        public bool MatchUnanswered { get; set; }
        public bool IsProductSelection { get; set; }
        public int BrandID { get; set; }
        public string Tag { get; set; }
    }
}

// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Parameters of turning a line item master into a window group.</summary>
    public class ConvertLIMToWGParams
    {
        public ZALDETIA.ParadigmPlus.Data.IDataAccess DataAccess { get; set; }
        public ConfiguratorTypes ParentConfiguratorType { get; set; }
        public bool ScreensRequired { get; set; }
        /// <summary>What the converted window group is opened for.</summary>
        public WindowGroupContexts Context { get; set; }
        /// <summary>Work the whole group out again (start Ys, mulls, drawing, grilles, limitations) after the conversion.</summary>
        public bool UpdateTheWorld { get; set; }
        /// <summary>Which assessment of a touch-quote line is loaded with it.</summary>
        public TQWinAssessmentTypes LoadAssessmentConfiguration { get; set; }
        /// <summary>Check the line against the newest catalogue; its messages come back in PKUpdateMessages.</summary>
        public bool CheckPKUpdate { get; set; }
        public string PKUpdateMessages { get; set; }
        /// <summary>Preferences applied to answers the update lost (null: none).</summary>
        public ZALDETIA.CommonLibrary.Preferences.clsPreferencesList Preferences { get; set; }
        public bool ResetIDs { get; set; }
        public bool ForCopy { get; set; }
        public List<Guid> TopLevelMullWindowGroupIDsToTrack { get; set; }
        public List<Guid> NewTopLevelMullWindowGroupIDs { get; set; }
    }
}

// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>The configurator's application state shared by the business logic.</summary>
    public class ConfiguratorAppObject
    {

        public bool UpdateConfigurationPreferences { get; set; }
        /// <summary>The settings of the configurator session.</summary>
        public ParadigmPlusAppConfig AppConfig { get; set; }
        /// <summary>The catalogue folder, relative to the program folder.</summary>
        public string AppPath { get; set; }
        /// <summary>Performance records are written for the session's operations.</summary>
        public bool RecordPerformanceData { get; set; }
        /// <summary>The customer-pricing programming point's cache, kept for the configurator session.</summary>
        public object CustomerPricingPPTCache { get; set; }
        public Guid ConfiguratorSessionID { get; set; } = Guid.NewGuid();
    }
}

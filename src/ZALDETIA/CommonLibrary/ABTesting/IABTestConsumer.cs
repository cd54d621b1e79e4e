// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.CommonLibrary.ABTesting
{
    /// <summary>A part that uses A/B tests.</summary>
    public interface IABTestConsumer
    {
        /// <summary>The A/B test codes (with their control or treatment group) of the order the part works on.</summary>
        ABTestCodeCollection ABTestCodes { get; set; }
    }
}

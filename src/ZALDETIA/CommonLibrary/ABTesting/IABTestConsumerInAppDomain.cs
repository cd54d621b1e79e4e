// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.CommonLibrary.ABTesting
{
    /// <summary>A part that uses A/B tests inside its own application domain.</summary>
    public interface IABTestConsumerInAppDomain
    {

    }
}

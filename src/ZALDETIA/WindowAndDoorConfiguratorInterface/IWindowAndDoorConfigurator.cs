// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.WindowAndDoorConfiguratorInterface
{
    /// <summary>The window and door configurator's own calls.</summary>
    public interface IWindowAndDoorConfigurator
    {

    }
}

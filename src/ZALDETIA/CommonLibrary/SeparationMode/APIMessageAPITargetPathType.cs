// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.SeparationMode
{
    /// <summary>Which API target a queued message goes to; stored as numbers.</summary>
    public enum APIMessageAPITargetPathType
    {
        BaseTarget,
        ExtendedTarget
    }
}

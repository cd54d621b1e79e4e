// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Errors the server data layer collected for its caller.</summary>
    public class OutputErrorList : List<string>
    {
    }
}

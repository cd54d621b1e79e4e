// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A PK test case.</summary>
    public class PKTest
    {
        /// <summary>The case's name ("Quote: number ..." for a case made from a quote).</summary>
        public string Name { get; set; }
    }
}

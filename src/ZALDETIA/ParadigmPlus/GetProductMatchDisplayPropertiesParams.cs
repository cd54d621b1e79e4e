// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
// Parameters of a hook of the PK library (AVSALibrary); the library reads and sets them.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A window group whose product match display the library may set.</summary>
    public class GetProductMatchDisplayPropertiesParams
    {
        public GetProductMatchDisplayPropertiesParams(AWindowGroup WindowGroup, ProductMatchDisplayProperties ProductMatchDisplayProperties)
        {
            this.WindowGroup = WindowGroup;
            this.ProductMatchDisplayProperties = ProductMatchDisplayProperties;
        }

        public AWindowGroup WindowGroup { get; set; }
        public int WSID { get; set; }
        public ProductMatchDisplayProperties ProductMatchDisplayProperties { get; set; }
    }
}

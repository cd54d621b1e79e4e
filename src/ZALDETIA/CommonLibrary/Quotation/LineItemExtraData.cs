using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The extra fields a configurator writes on a line (name and value each).
    /// </summary>
    public class LineItemExtraData
    {
        public ZALDETIA.CommonLibrary.NameValue.clsNameValueList ExtraFields { get; set; } = new ZALDETIA.CommonLibrary.NameValue.clsNameValueList();
        /// <summary>The configurator's long description of the line (shown by the line-item list).</summary>
        public string LongDescription { get; set; }
    }
}

using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The extra fields a configurator writes on a line (name and value each).
    /// </summary>
    public class LineItemExtraData
    {
        public List<ZALDETIA.CommonLibrary.NameValue.clsNameValue> ExtraFields { get; set; } = new List<ZALDETIA.CommonLibrary.NameValue.clsNameValue>();
    }
}

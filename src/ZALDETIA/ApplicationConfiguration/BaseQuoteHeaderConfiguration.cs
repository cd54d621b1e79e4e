using System.Collections.Generic;

namespace ZALDETIA.ApplicationConfiguration
{
    /// <summary>
    /// The configured quote header fields by name (e.g. "Discount").
    /// </summary>
    public class BaseQuoteHeaderConfiguration
    {
        public Dictionary<string, BaseQuoteHeaderField> ConfigValues { get; set; } = new Dictionary<string, BaseQuoteHeaderField>();
    }
}

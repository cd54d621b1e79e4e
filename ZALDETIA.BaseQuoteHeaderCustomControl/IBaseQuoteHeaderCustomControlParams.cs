using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.BaseQuoteHeaderCustomControl
{
    /// <summary>
    /// What the quote header hands its custom control when it loads or refreshes the header.
    /// </summary>
    public interface IBaseQuoteHeaderCustomControlParams
    {
        /// <summary>The custom control's stored XML; empty to use the quote's header XML.</summary>
        string CustomXML { get; }
        QuoteStatus QuoteStatus { get; }
    }
}

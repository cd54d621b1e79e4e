// Missing type of the attribute display (read by 034's attribute display form), written from its callers.
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Opens the configurator on the quote's line item master at the given index.</summary>
    public delegate void LaunchConfigurator(int LineItemMasterIndex, clsQuotation Quote);
}

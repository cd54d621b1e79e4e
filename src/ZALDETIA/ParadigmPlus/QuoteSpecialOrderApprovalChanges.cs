// Missing type of the configurator engine (part 011), written from its callers.
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>How a line changes the quote's special-order approval.</summary>
    public enum QuoteSpecialOrderApprovalChanges
    {
        NoChange,
    }
}

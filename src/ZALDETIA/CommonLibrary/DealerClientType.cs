// Missing type written from its callers (the quote header field visibility, part 036).
namespace ZALDETIA.CommonLibrary
{
    /// <summary>The clients a quote header field is shown for.</summary>
    public enum DealerClientType
    {
        All
    }
}

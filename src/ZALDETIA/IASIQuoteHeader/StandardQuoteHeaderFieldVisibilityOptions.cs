// Missing type written from its callers (the quote header custom control, part 036).
namespace ZALDETIA.IASIQuoteHeader
{
    /// <summary>How a quote header field's visibility is decided.</summary>
    public enum StandardQuoteHeaderFieldVisibilityOptions
    {
        /// <summary>Shown whenever its settings say so, whatever the client type.</summary>
        MustBeVisibleVALDENOR
    }
}

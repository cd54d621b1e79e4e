// Missing type written from its callers (quote header validation: parts 022, 036, 041).
namespace ZALDETIA.CommonLibrary
{
    /// <summary>The kind of a quote header error.</summary>
    public enum ErrorTypes
    {
        Error,
        Warning,
        SetupCharge
    }
}

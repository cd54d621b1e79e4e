// Missing type written from its callers (quote header validation: parts 022, 036, 041).
namespace ZALDETIA.CommonLibrary
{
    /// <summary>A message the quote header shows when a quote cannot be saved or submitted as it is.</summary>
    public class QuoteHeaderError
    {
        public string ErrorMessage { get; set; }
        public ErrorTypes ErrorType { get; set; }
    }
}

// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A question and answer picked in a product list.</summary>
    public class ProductListSelectedAnswer
    {
        public string QuestionBackendName { get; set; }
        public string AnswerBackendName { get; set; }
    }
}

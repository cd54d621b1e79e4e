// Missing type of the server data layer (part 048), written from its callers.
namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>The sales opportunity a quote belongs to.</summary>
    public class Opportunity
    {
        public string ID { get; set; }
    }
}

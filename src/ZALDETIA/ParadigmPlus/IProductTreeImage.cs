// Missing type of the configurator business logic (part 012), written from its callers: an image shown
// for a product tree node (a window set or a quick code).
namespace ZALDETIA.ParadigmPlus
{
    public interface IProductTreeImage
    {
        ZALDETIA.ParadigmPlus.Data.ProductTreeImageType Type { get; }
        string DisplayName { get; set; }
    }
}

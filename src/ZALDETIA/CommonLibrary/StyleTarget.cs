// Missing type of the common library, written from its callers (UIHelper.GetStyle in 016 and 029).
namespace ZALDETIA.CommonLibrary
{
    /// <summary>The kind of element a themed style is looked up for.</summary>
    public enum StyleTarget
    {
        Label,
        Button,
        Answer,
        /// <summary>A style class shared by different kinds of element.</summary>
        eClass
    }
}

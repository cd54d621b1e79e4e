// Missing type of the configurator engine (part 011), written from its callers.
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>How the first product of a line was chosen.</summary>
    public enum InitialConfigurationMethods
    {
        None,
        NotSpecified,
        Unknown,
        UserSelected,
        Guided,
        GuidedWithNodeID,
        GuidedProductSelectionQA,
        GuidedProductSelectionLeafNode,
    }
}

// Missing type, written from its callers in the WPF configurator controls (part 016).
namespace ZALDETIA.CommonLibrary
{
    /// <summary>What a product-kit update changed in a converted line (favourite or part kit notes).</summary>
    public enum PKConversionErrorsType
    {
        NotSet,
        UndefinedNotes,
        UpdatedNotes
    }
}

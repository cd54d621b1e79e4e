// Missing type, written from its callers in the WPF configurator controls (part 016).
namespace ZALDETIA.CommonLibrary
{
    /// <summary>One message of a product-kit update of a converted line.</summary>
    public class PKConversionErrors
    {
        public PKConversionErrorsType PKConversionError { get; set; }
        public string ErrorMessage { get; set; }
    }
}

// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.WebCommon
{
    /// <summary>
    /// Base of the binary-serializable classes the web services share; it writes and reads
    /// the same way as AWTSBinarySerialization.
    /// </summary>
    public abstract class AWTSWebServicesCommonBinarySerialization : AWTSBinarySerialization
    {
    }
}

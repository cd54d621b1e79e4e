// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using ZALDETIA.CommonLibrary.Brands;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Copies info links onto the product tree's answers.</summary>
    public static class InfoLinkEntityExtensions
    {
        /// <summary>Takes over the brand's info link (address, icon and tool tip).</summary>
        public static void CopyFrom(this IInfoLinkEntity Target, Brand Source)
        {
            Target.InfoLinkURL = Source.InfoLinkURL;
            Target.InfoLinkIconURL = Source.InfoLinkIconURL;
            Target.InfoLinkToolTipMessage = Source.InfoLinkToolTipMessage;
        }
    }
}

// Missing type of the catalogue data layer (part 014), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// The info link (help URL, its icon and tooltip) a product-tree node shows for its question or
    /// its answer. Tree nodes always carry one, filled from the Tree row's InfoLink columns
    /// (DataAccessStatic.AddInfoLinks) or copied from a brand (ItemBusinessLogic).
    /// </summary>
    [Serializable]
    public class InfoLink : IInfoLinkEntity
    {
        public string InfoLinkURL { get; set; }
        public string InfoLinkToolTipMessage { get; set; }
        public string InfoLinkIconURL { get; set; }

        /// <summary>Takes the three values of Source (nothing when Source is null).</summary>
        public void CopyFrom(IInfoLinkEntity Source)
        {
            if (Source == null)
            {
                return;
            }
            InfoLinkURL = Source.InfoLinkURL;
            InfoLinkToolTipMessage = Source.InfoLinkToolTipMessage;
            InfoLinkIconURL = Source.InfoLinkIconURL;
        }
    }
}

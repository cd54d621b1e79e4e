// Missing type of the configurator business logic (part 012), written from its callers: a quick code
// shown as an answer under its product tree node.
using System;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class QuickCodeInTree : IProductTreeImage, IInfoLinkEntity
    {
        public QuickCodeInTree(QuickCode QuickCode)
        {
            this.QuickCode = QuickCode;
            this.DisplayName = string.IsNullOrEmpty(QuickCode.ProductTreeDisplayName) ? QuickCode.Code : QuickCode.ProductTreeDisplayName;
        }

        public QuickCode QuickCode { get; set; }
        public ZALDETIA.ParadigmPlus.Data.ProductTreeImageType Type { get { return ZALDETIA.ParadigmPlus.Data.ProductTreeImageType.QuickcodeImage; } }
        public string DisplayName { get; set; }
        public string InfoLinkURL { get; set; }
        public string InfoLinkToolTipMessage { get; set; }
        public string InfoLinkIconURL { get; set; }
    }
}

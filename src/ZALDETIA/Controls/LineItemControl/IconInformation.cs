using System;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// What a clicked icon of a row stands for: its kind, the line it belongs to and, for brand
    /// icons, the brand and PK version of the line master.
    /// </summary>
    public class IconInformation
    {
        public IconInformation(IconTypes iconType, Guid lineItemMasterID, Guid lineItemID)
        {
            IconType = iconType;
            LineItemMasterID = lineItemMasterID;
            LineItemID = lineItemID;
        }

        public IconInformation(IconTypes iconType, Guid lineItemMasterID, Guid lineItemID, int brandID, int productKnowledgeVer)
            : this(iconType, lineItemMasterID, lineItemID)
        {
            BrandID = brandID;
            ProductKnowledgeVer = productKnowledgeVer;
        }

        public IconTypes IconType { get; private set; }
        public Guid LineItemMasterID { get; private set; }
        public Guid LineItemID { get; private set; }
        public int BrandID { get; private set; }
        public int ProductKnowledgeVer { get; private set; }
    }
}

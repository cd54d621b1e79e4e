// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A favorite product.</summary>
    [Serializable]
    public class Favorite
    {
        /// <summary>
        /// Because the class is [Serializable], the formatter can serialize a Favorite only when
        /// the line item master and every other property type are serializable too.
        /// </summary>
        public clsLineItemMaster LineItemMaster { get; set; }
        public int FavoriteID { get; set; }
        public int BrandID { get; set; }
        public FavoriteActions UserAction { get; set; }
        public Guid UserID { get; set; }
        public System.Guid ClientID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime LastUpdatedDate { get; set; }
        /// <summary>
        /// The configuration hash and its check digit are kept as a pair, and the drawing has its
        /// own pair below.
        /// </summary>
        public string UnitConfigHashCode { get; set; }
        public int UnitConfigHashCheckDigit { get; set; }
        public string UnitDrawingHashCode { get; set; }
        public int UnitDrawingHashCheckDigit { get; set; }
        public string ClientName { get; set; }
    }
}

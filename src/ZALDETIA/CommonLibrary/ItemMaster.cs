/*
 * Holds one item's codes, category, units of measure and costs, and can copy itself field by
 * field.
 */
using System;

namespace ZALDETIA.CommonLibrary
{

    public class ItemMaster
    {
        #region Properties
        public Guid ID { get; set; }
        public string Code { get; set; }
        public string ProductCode { get; set; }
        public string Category { get; set; }
        public string UOM { get; set; }
        public float Cost { get; set; }
        public string PurchaseUOM { get; set; }
        public float PurchaseCost { get; set; }
        public string Description { get; set; }
        public float BaseCost { get; set; }
        #endregion


        #region Constructors
        public ItemMaster() { Initialize(); }

        /// <summary>
        /// Copies all ten properties into a new instance; strings are immutable and the rest are
        /// value types, so reassigning a copy's property leaves the original unchanged.
        /// </summary>
        public ItemMaster Clone()
        {
            return (new ItemMaster(){
                BaseCost = BaseCost,
                Category = Category,
                Code = Code,
                Cost = Cost,
                Description = Description,
                ID = ID,
                ProductCode = ProductCode,
                PurchaseCost = PurchaseCost,
                PurchaseUOM = PurchaseUOM,
                UOM = UOM
                }); ;
        }

        #endregion Constructors

        #region Functions
        /// <summary>
        /// Empty, so new instances keep type defaults, such as null strings and zero costs.
        /// </summary>
        private void Initialize()  { }

        #endregion Functions
    }


}

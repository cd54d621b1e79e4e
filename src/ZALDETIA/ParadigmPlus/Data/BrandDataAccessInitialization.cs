// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Initialization of a reference brand's data access.</summary>
    [Serializable]
    public class BrandDataAccessInitialization
    {
        /// <summary>
        /// Every property is a plain auto-property with no checks, so zero, null or empty values
        /// are stored as given.
        /// </summary>
        public int BrandID { get; set; }
        public string WorkingPath { get; set; }
        public string PPDatabaseString { get; set; }
        /// <summary>
        /// Because the class is Serializable, the types of its members, including these preference,
        /// quotation and list objects, must be serializable for the object to be serialized.
        /// </summary>
        public ZALDETIA.CommonLibrary.Preferences.clsPreferencesList Preferences { get; set; }
        public string CPDatabaseString { get; set; }
        public int PKVersion { get; set; }
        public ClientInfo Client { get; set; }
        /// <summary>
        /// Carries the PK data method alongside PKVersion, with the PK file locations given in
        /// PKPath and PKMDBPath.
        /// </summary>
        public ZALDETIA.ParadigmPlus.Data.PKDataMethods PKDataMethod { get; set; }
        public ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote { get; set; }
        public DiscountInfoList Discounts { get; set; }
        public PromotionList Promotions { get; set; }
        public AppliedPromotionList AppliedPromotions { get; set; }
        public WarrantyList Warranties { get; set; }
        public string PKPath { get; set; }
        public string PKMDBPath { get; set; }
        /// <summary>
        /// Folder path for the brand's configurator images.
        /// </summary>
        public string ConfiguratorImagesPath { get; set; }
    }
}

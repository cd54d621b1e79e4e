namespace ZALDETIA.ApplicationConfiguration
{
    /// <summary>
    /// Texts a customer may replace, read from the same settings file; empty keeps the program's
    /// own text.
    /// </summary>
    public class clsTranslationConfiguration
    {
        public clsTranslationConfiguration(string SettingsFile)
        {
            clsApplicationConfiguration.LoadSettings(this, SettingsFile);
        }

        public string CreatingNewQuote { get; set; }
        public string InitializingQuoteDetails { get; set; }
    

        #region Used by the quote helpers (part 022)
        public string ManufacturerPrice { get; set; }

        public string CustomerPriceNamePriceSuffix { get; set; }
        #endregion
    }
}

namespace ZALDETIA.User
{
    /// <summary>
    /// The user's own choices about the program's workflow.
    /// </summary>
    public class ApplicationPreferences
    {
        /// <summary>The new quote workflow does not offer the contact's preferences.</summary>
        public bool NoContactPrefsInWorkflow { get; set; }

        /// <summary>The new quote workflow does not show the quote preferences form.</summary>
        public bool NoQuotePrefsInWorkflow { get; set; }
    

        #region Used by the quote helpers (part 022)
        public bool HideDealerPricing { get; set; }

        public bool HideListPrice { get; set; }

        public bool HideManufacturerPricing { get; set; }
        #endregion
    }
}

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

        #region Used by the line-item list (026)
        /// <summary>The column widths of the full view.</summary>
        public LineItemControlColumnList LineItemControlColumnsFull { get; set; } = new LineItemControlColumnList();

        /// <summary>The column widths of the lite view.</summary>
        public LineItemControlColumnList LineItemControlColumnsLite { get; set; } = new LineItemControlColumnList();

        /// <summary>The size of the enlarged picture a line's tooltip shows.</summary>
        public int ImageToolTipSize { get; set; } = 300;
        #endregion

        /// <summary>The configurator (its ID) a new line of the quote screen (009) opens; Guid.Empty: the first installed.</summary>
        public System.Guid DefaultConfiguratorChoice { get; set; }
    }
}

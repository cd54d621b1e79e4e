namespace QuaneniaSoftware.Controls {
    /// <summary>
    /// Specifies styles for a <see cref="TabStripPanel"/> control.
    /// </summary>
    public enum TabStripPanelStyle {
        /// <summary>
        /// The tabs are displayed in a normal fashion.
        /// </summary>
        Normal,
        /// <summary>
        /// The document list is shown automatically on windows where it fits.
        /// </summary>
        DocumentList,
        /// <summary>
        /// Tab highlighting the tabstrip when hovering over.
        /// </summary>
        Hover,
        /// <summary>
        /// High contrast hover.
        /// </summary>
        HighContrast,
    }
}

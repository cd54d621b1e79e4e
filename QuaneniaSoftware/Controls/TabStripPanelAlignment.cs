namespace QuaneniaSoftware.Controls {
    /// <summary>
    /// Specifies the alignment of a <see cref="TabStripPanel"/> control.
    /// </summary>
    public enum TabStripPanelAlignment {
        /// <summary>
        /// The tabstrip control is aligned at the top of the form.
        /// </summary>
        Top,
        /// <summary>
        /// The tabstrip control is aligned at the bottom of the form.
        /// </summary>
        Bottom,
        /// <summary>
        /// The tabstrip control is aligned at the left of the form.
        /// </summary>
        Left,
        /// <summary>
        /// The tabstrip control is aligned at the right of the form.
        /// </summary>
        Right
    }
}

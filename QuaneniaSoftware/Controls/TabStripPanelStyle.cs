namespace QuaneniaSoftware.Controls
{
	/// <summary>
	/// Specifies the style of a <see cref="TabStripPanel"/> control.
	/// </summary>
	public enum TabStripPanelStyle
	{
		/// <summary>Indicates normal operation of the control.</summary>
		Normal,
		/// <summary>Indicates "document list" style operation of the control.</summary>
		DocumentList,
		/// <summary>Indicates "hover" style operation of the control.</summary>
		Hover,
		/// <summary>Indicates "high contrast" style operation of the control.</summary>
		HighContrast
	}
}

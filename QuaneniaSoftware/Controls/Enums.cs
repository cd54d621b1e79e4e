namespace QuaneniaSoftware.Controls
{
	#region TabStripPanelAlignment Enumeration
	/// <summary>
	/// Specifies the alignment of tabs.
	/// </summary>
	public enum TabStripPanelAlignment
	{
		/// <summary>Indicates that tabs should align at the top.</summary>
		Top,
		/// <summary>Indicates that tabs should align at the bottom.</summary>
		Bottom,
		/// <summary>Indicates that tabs should align to the left.</summary>
		Left,
		/// <summary>Indicates that tabs should align to the right.</summary>
		Right
	}
	#endregion

	#region TabStripPanelButtonState Enumeration

	internal enum TabStripPanelButtonState
	{
		Normal,
		Hover,
		Pressed
	}

	#endregion

	#region TabStripPanelIconType Enumeration

	internal enum TabStripPanelIconType
	{
		X,
		/// <summary>
		/// Values start at 2 for the arrows. Only the names are compared in DrawButton.
		/// </summary>
		LeftArrow = 2,
		LeftArrowFilled = 3,
		RightArrow = 4,
		RightArrowFilled = 5
	}

	#endregion
}
